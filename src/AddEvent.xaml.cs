using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EventMgmtApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEvent : ContentPage
    {
        public AddEvent()
        {
            InitializeComponent();
            Obj.Date = EventDate.Date;
        }
       

        /// <summary>
        /// The page's own Events instance is filled by the TextChanged and DateSelected handlers and is
        /// what Add Event submits.
        /// </summary>
        private Models.Events Obj = new Models.Events();
        /// <summary>
        /// Submits this page's Obj; fields never typed on it stay empty.
        /// </summary>
        private async void AddEvent_Clicked(object sender, EventArgs e)
        {
            await DBAccess.EventsAccess.AddEvent(Obj);
            await DisplayAlert("New Event Addition", "Event Added Successfully", "OKay");
        }

        private async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        private void EventName_TextChanged(object sender, TextChangedEventArgs e)
        {
            Obj.EventName = e.NewTextValue;
        }

        private void OrgMailId_TextChanged(object sender, TextChangedEventArgs e)
        {
            Obj.OrganizerMailId = e.NewTextValue;
        }

        private void Address_TextChanged(object sender, TextChangedEventArgs e)
        {
            Obj.Address = e.NewTextValue;
        }

        private void State_TextChanged(object sender, TextChangedEventArgs e)
        {
            Obj.State = e.NewTextValue;
        }

        /// <summary>
        /// A date change reaches Obj.Date here; the date the picker opens on is set by the constructor.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            Obj.Date = e.NewDate;
        }
    }
}
