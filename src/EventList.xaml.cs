using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventList : ContentPage
    {
        public EventList()
        {
            InitializeComponent();
            LoadData();
        }
        
        /// <summary>
        /// async void, so the constructor and Refreshing continue before the list is loaded;
        /// ItemsSource is set and a pull to refresh ends only after the fetch completes.
        /// </summary>
        private async void LoadData()
        {
            await DBAccess.EventsAccess.GetAllEventsinEventList();
            LstEvent.ItemsSource = DBAccess.EventsAccess.ReturnEventGroupList();
            LstEvent.EndRefresh();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var groups = DBAccess.EventsAccess.ReturnEventGroupList();
            var searchText = e.NewTextValue;
            // StartsWith is ordinal-sensitive to case and matches only the start of the group
            // Title; an empty search text matches every group.
            LstEvent.ItemsSource = groups.Where(x => x.Title.StartsWith(searchText)).ToList();
        }         

        private async void RemoveEvent_Clicked(object sender, EventArgs e)
        {
            await DBAccess.EventsAccess.RemoveEvent((Models.Events)((MenuItem)sender).CommandParameter);
            LoadData();
        }

        /// <summary>
        /// LoadData ends the refresh once the list is loaded.
        /// </summary>
        private void LstEvent_Refreshing(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// The ListView's ItemSelected handler: opens the selected event's page.
        /// </summary>
        private async void LstEvent_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Models.Events obj = (Models.Events)e.SelectedItem;
            await Navigation.PushAsync(new EventsPage(obj));
        }

        private async void Profile_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new ProfilePage());
        }

        private async void AddNewEvent_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AddEvent());
        }
    }
}
