/*
 * Collects a new user's details as they are typed and registers them. Each text field's
 * TextChanged handler and the notification switch write straight into one UserInfo, and the
 * Register button passes that object to UserInfoAccess.RegisterUser and then shows a success
 * alert.
 */
using EventMgmtApp.DBAccess;
using EventMgmtApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registration : ContentPage
    {
        /// <summary>
        /// One object for the page's lifetime; repeated Register clicks send it again with the
        /// fields as last edited.
        /// </summary>
        UserInfo Obj = new UserInfo();
        public Registration()
        {
            InitializeComponent();
            
        }
        private async void Register_Clicked(object sender, System.EventArgs e)
        {
            
            await UserInfoAccess.RegisterUser(Obj);
            // Shown only after RegisterUser completes without throwing.
            await DisplayAlert("Registation", "User Registration Successful", "OKay");
            

        }
        private async void Back_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void Switch_Toggled(object sender, Xamarin.Forms.ToggledEventArgs e)
        {
            if (e.Value)
            {
                // NotificationBit stays at its default 0 unless the switch is turned on.
                Obj.NotificationBit = 1;
            }
            else
            {
                Obj.NotificationBit = 0;
            }

        }

        private void Emailid_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Obj.EmailId = e.NewTextValue;

        }

        private void Password_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Obj.Password = e.NewTextValue;
        }

        private void Username_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Obj.UserName = e.NewTextValue;
        }

        private void LastName_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Obj.LastName = e.NewTextValue;
        }

        private void FirstName_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            Obj.FirstName = e.NewTextValue;
        }
    }
}
