/*
 * Shows the logged-in user's profile when Populate is pressed. The constructor starts Load, and
 * the button handler awaits that same task before copying fields onto the page.
 */
using System.Linq;
using EventMgmtApp.DBAccess;
using EventMgmtApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        /// <summary>
        /// Static, so every ProfilePage shares it and a later Load overwrites it; it becomes null
        /// when no UserName matches.
        /// </summary>
        static UserInfo Obj = new UserInfo();
        System.Threading.Tasks.Task Loaded;
        public static async System.Threading.Tasks.Task Load()
        {
            // Requires LoggedUserName to have been set in the application properties; otherwise
            // the dictionary indexer throws.
            string username = Application.Current.Properties["LoggedUserName"].ToString();
            await UserInfoAccess.GetUsers(username);
            System.Collections.Generic.List<UserInfo> UserInfoList = UserInfoAccess.UserList();
            
             Obj = UserInfoList.Where(p => p.UserName == username).FirstOrDefault();
         
        
            
        }
        public ProfilePage()
        {
            Loaded = Load();
            InitializeComponent();
        }
        private async void Back_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private async void Populate_Clicked(object sender, System.EventArgs e)
        {
            // Waits for the load begun in the constructor, so an early click still shows the
            // loaded user.
            await Loaded;
            Fname.Text = Obj.FirstName;
            Lname.Text = Obj.LastName;
            EmailId.Text = Obj.EmailId;
            
            if (Obj.NotificationBit == 1)
            {
                Notification.Text = "Set" ;
            }
            else
            {
                Notification.Text = "Not Set";
            }
           

        }
    }
}
