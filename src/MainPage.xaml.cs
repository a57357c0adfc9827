/*
 * Start page whose buttons each push a new Login or Registration page onto the navigation stack,
 * so going back returns here.
 */
using Xamarin.Forms;

namespace EventMgmtApp
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private async void Login_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new Login());
        }

        private async void Register_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new Registration());
        }
    }
}
