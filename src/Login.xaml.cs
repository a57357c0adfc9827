/*
 * Signs a user in from typed credentials. The TextChanged handlers keep the latest text in static
 * fields; Login sends them to UserInfoAccess.Authenticate and reads the message from
 * GetAuthResult. On the exact success message it saves the user name in the app properties and
 * opens the event list; otherwise it shows the message in an alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EventMgmtApp.Models;


namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so values typed on an earlier Login page remain for later ones.
        /// </summary>
        static string username = null;
        static string password = null;
        async void LoginButton_Clicked(object sender, EventArgs e)
        {
           
            string AuthResult = null;
            // If either field was never typed, authentication is skipped and the else branch runs
            // with a null AuthResult.
            if (username != null && password != null)
            {
                await DBAccess.UserInfoAccess.Authenticate(username, password);

                AuthResult = DBAccess.UserInfoAccess.GetAuthResult();
            }

            if (AuthResult == "Login Successful.")
            {

                Xamarin.Forms.Application.Current.Properties["LoggedUserName"] = username;
                await Xamarin.Forms.Application.Current.SavePropertiesAsync();


                await Navigation.PushAsync(new EventList());
            }
            else
            {
                await DisplayAlert("Error Message", AuthResult, "OK");
            }
        }

        private async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void UserName_Completed(object sender, EventArgs e)
        {

        }

        private void Password_Completed(object sender, EventArgs e)
        {

        }

        private void Username_TextChanged(object sender, TextChangedEventArgs e)
        {
            username = e.NewTextValue;
        }

        private void Password_TextChanged(object sender, TextChangedEventArgs e)
        {
            password = e.NewTextValue;
        }
    }
}
