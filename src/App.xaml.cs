using Xamarin.Forms;

namespace EventMgmtApp
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

			 // Wrapping in NavigationPage is what lets the pages use Navigation.PushAsync and
			 // PopAsync.
			 MainPage = new NavigationPage(new MainPage());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}
