/*
 * Shows one event and lets the signed-in user subscribe to it. The constructor fills the labels
 * and a subscription record from the event and the user name saved at login; Subscribe sends that
 * record to the database layer and then confirms.
 */
using System;
using EventMgmtApp.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsPage : ContentPage
    {
        /// <summary>
        /// Static: every page shares this record, and each constructor overwrites it.
        /// </summary>
        private static EventSubscription EvntSubs = new EventSubscription();

        public EventsPage(Models.Events obj)
        {
            InitializeComponent();
            Eventname.Text = obj.EventName;
            OrgId.Text = obj.OrganizerMailId;
            Addr.Text = obj.Address;
            State.Text = obj.State;
            Date.Text = obj.Date.ToString();
            EvntSubs.EventName = obj.EventName;
            EvntSubs.EventId = obj.id;
            EvntSubs.UserName = Xamarin.Forms.Application.Current.Properties["LoggedUserName"].ToString();
        }

        private async void SubEvent_Clicked(object sender, EventArgs e)
        {
            await DBAccess.SubscriptionAccess.SubscribeEvent(EvntSubs);
            await DisplayAlert("Subscription", "Event Subscribed Successfully", "OKay");
        }

        private async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }
    }
}
