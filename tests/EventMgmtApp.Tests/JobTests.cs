/*
 * Drives the whole app through Phone one typed command at a time and checks both the text screens
 * it returns and the documents that reach the database. The helpers build on one another: Register
 * fills in and sends the registration form, LoginAs registers and then logs in, and AddEvent fills
 * in the event form and reloads the list. Cell picks a row key out of a screen, and Stored reads a
 * collection straight from the database, so assertions see what was written rather than what a
 * page cached. The numbers in the commands are positions in the screen listing, so they follow the
 * page layouts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using EventMgmtApp.Models;
using Microsoft.Azure.Documents.Client;
using PhoneHost;
using Xunit;

// The pages share static state and ids count documents, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EventMgmtApp.Tests
{
    /// <summary>
    /// Each test starts App on the phone stand-in and types and taps as a user does, against the
    /// Cosmos DB stand-in that the README's test command starts empty.
    /// </summary>
    public class JobTests
    {
        readonly Phone phone = new Phone();
        readonly string start;

        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts a new App on a new Phone
        /// and keeps its first screen.
        /// </summary>
        public JobTests()
        {
            start = phone.Start();
        }

        string Do(params string[] lines)
        {
            // Runs the commands in order and joins the screens each one printed, so an assertion
            // can match an alert followed by the page shown after it.
            return string.Concat(lines.Select(phone.Do));
        }

        string Register(string user, bool notify = false)
        {
            // From the first page, button 2 opens registration and entries 1 to 5 take first name,
            // last name, mail, user name and password, each built from user so that every test's
            // user differs.
            Do("tap 2", "type 1 First" + user, "type 2 Last" + user, $"type 3 {user}@mail.test", "type 4 " + user, "type 5 pw-" + user);
            if (notify)
            {
                Do("tap 6");
            }
            // The returned text holds the screens of taps 7 and 8, where the registration test
            // expects the success alert and then the first page.
            return Do("tap 7", "tap 8");
        }

        string LoginAs(string user, bool notify = false)
        {
            Register(user, notify);
            // The password is the one Register typed, so the returned screen ends on the page
            // shown after a successful login.
            return Do("tap 1", "type 1 " + user, "type 2 pw-" + user, "tap 3");
        }

        string AddEvent(string name, string organizer, string state, string address = "1 Main St")
        {
            // Refreshing list 2 last makes the returned screen list the stored events, including
            // the one just added.
            return Do("tap 4", "type 1 " + name, "type 2 " + organizer, "type 3 " + address, "type 4 " + state, "tap 6", "tap 7", "refresh 2");
        }

        static string Cell(string screen, string name)
        {
            // Returns the key of a row whose text starts with name: "  2.3 Gala | ..." gives
            // "2.3", and no match gives an empty string.
            return Regex.Match(screen, @"(2\.\d+) " + name + " ").Groups[1].Value;
        }

        static List<T> Stored<T>(string collection)
        {
            // Uses its own client built from the same environment variables as the app and reads
            // every document of the collection in "AppUseDb".
            var client = new DocumentClient(new Uri(Environment.GetEnvironmentVariable("EVENTDB_ENDPOINT")), Environment.GetEnvironmentVariable("EVENTDB_AUTHKEY"));
            return client.CreateDocumentQuery<T>(UriFactory.CreateDocumentCollectionUri("AppUseDb", collection)).ToList();
        }

        [Fact]
        public void Start_ShowsLoginAndRegister()
        {
            // An exact match, trailing newline included, so any change to the first page breaks
            // it.
            Assert.Equal("== Event Management\n1 button: Login\n2 button: Register\n", start);
        }

        [Fact]
        public void Register_StoresTheUserAndBackReturns()
        {
            string screen = Register("reg");

            Assert.Contains("alert: Registation | User Registration Successful | OKay", screen);
            Assert.EndsWith("== Event Management\n1 button: Login\n2 button: Register\n", screen);
            // Single also fails if two users named "reg" are stored, for example when the database
            // was not empty at the start.
            UserInfo user = Stored<UserInfo>("UserInfo").Single(u => u.UserName == "reg");
            Assert.Equal(("Firstreg", "Lastreg", "reg@mail.test", "pw-reg"), (user.FirstName, user.LastName, user.EmailId, user.Password));
        }

        [Fact]
        public void Login_SavesTheUserNameAndOpensTheEventList()
        {
            // Taps Login and then view 4 of the login page and expects the first page again.
            Assert.EndsWith("== Event Management\n1 button: Login\n2 button: Register\n", Do("tap 1", "tap 4"));

            Assert.Contains("== Events\n1 search: \n2 list", LoginAs("log"));
            // Reads the value the app left in Application.Properties under "LoggedUserName".
            Assert.Equal("log", Xamarin.Forms.Application.Current.Properties["LoggedUserName"]);
        }

        [Fact]
        public void Login_RefusesAWrongPasswordAnUnknownUserAndUntouchedEntries()
        {
            Register("auth");
            // Login keeps the typed entries in static fields, so untouched entries need a fresh start.
            var host = Process.Start(new ProcessStartInfo("dotnet", "PhoneHost.dll") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true });
            host.StandardInput.Write("tap 1\ntap 3\ntype 1 auth\ntype 2 wrong\ntap 3\ntype 1 nobody\ntap 3\n");
            // Closing input makes ReadLine return null, which ends the host's loop and lets
            // ReadToEnd return.
            host.StandardInput.Close();
            string screen = host.StandardOutput.ReadToEnd();
            host.WaitForExit();

            // With both entries untouched, the alert's message part is empty.
            Assert.Contains("> tap 3\nalert: Error Message |  | OK\n== Login", screen);
            Assert.Contains("> tap 3\nalert: Error Message | Wrong Password. | OK\n== Login", screen);
            Assert.Contains("> tap 3\nalert: Error Message | Unknown User Name. | OK\n== Login", screen);
        }

        [Fact]
        public void EventList_GroupsEventsByStateAndRefreshReloads()
        {
            LoginAs("browse");
            AddEvent("Rodeo", "browse@mail.test", "Wyoming");
            string screen = AddEvent("Fest", "browse@mail.test", "Utah");

            // Each state is a group titled with that state and a short name of its first letter,
            // and each row shows the event name and a date in the form "05 Jan 2024".
            Assert.Matches(@"  Wyoming \[W\]\n  2\.\d+ Rodeo \| \d\d \w{3} \d{4}\n", screen);
            Assert.Matches(@"  Utah \[U\]\n  2\.\d+ Fest \| ", screen);
            // An event added with no state is listed under an empty title.
            Assert.Matches(@"\n   \[\]\n  2\.\d+ Stateless \| ", Do("tap 4", "type 1 Stateless", "tap 6", "tap 7", "refresh 2"));
        }

        [Fact]
        public void Search_KeepsTheGroupsWhoseTitleStartsWithTheText()
        {
            LoginAs("search");
            AddEvent("Fair", "search@mail.test", "Vermont");
            AddEvent("Show", "search@mail.test", "Nevada");

            // Typing sets the search text, and only groups whose title starts with "Ve" stay.
            string screen = Do("type 1 Ve");
            Assert.Contains("Vermont [V]", screen);
            Assert.DoesNotContain("Nevada", screen);
            // Typing replaces the whole text, and "ermont" is not the start of "Vermont".
            Assert.DoesNotContain("Vermont", Do("type 1 ermont"));
        }

        [Fact]
        public void AddEvent_StoresTheEventWithTheOrganizersIdAndTheShownDate()
        {
            LoginAs("org");
            Assert.Contains("alert: New Event Addition | Event Added Successfully | OKay", AddEvent("Expo", "org@mail.test", "Iowa"));

            Events stored = Stored<Events>("Events").Single(e => e.EventName == "Expo");
            // The event carries the id of the user whose mail was typed as organizer.
            Assert.Equal(Stored<UserInfo>("UserInfo").Single(u => u.UserName == "org").id, stored.UserId);
            // Only the date part is compared, so the time of day does not matter.
            Assert.Equal(DateTime.Today, stored.Date.Date);

            // A second event keeps nothing that was typed for the first.
            Do("tap 4", "type 1 Solo", "type 2 org@mail.test", "type 4 Iowa", "tap 6", "tap 7");
            Assert.Null(Stored<Events>("Events").Single(e => e.EventName == "Solo").Address);
        }

        [Fact]
        public void AddEvent_GivesUserIdZeroWhenNoUserHasTheOrganizersMail()
        {
            LoginAs("orphan");
            AddEvent("Picnic", "nobody@mail.test", "Idaho");

            // "0" is the user id stored when no user has the organizer's mail.
            Assert.Equal("0", Stored<Events>("Events").Single(e => e.EventName == "Picnic").UserId);
        }

        [Fact]
        public void SelectedEvent_ShowsItsPageAndSubscribeStoresTheUser()
        {
            LoginAs("sub");
            string screen = AddEvent("Gala", "sub@mail.test", "Maine", "5 Elm St");

            // Tapping the row opens the event page, whose labels list name, organizer, address,
            // state and the date in current-culture form.
            Assert.StartsWith("== Event\n1 label: Gala\n2 label: sub@mail.test\n3 label: 5 Elm St\n4 label: Maine\n5 label: " + DateTime.Today, Do("tap " + Cell(screen, "Gala")));
            Assert.Contains("alert: Subscription | Event Subscribed Successfully | OKay", Do("tap 6"));
            // The subscription must link the event's stored id with the logged-in user's name and
            // stored id.
            EventSubscription subscription = Stored<EventSubscription>("EventSubscription").Single(s => s.EventName == "Gala");
            Assert.Equal(Stored<Events>("Events").Single(e => e.EventName == "Gala").id, subscription.EventId);
            Assert.Equal(("sub", Stored<UserInfo>("UserInfo").Single(u => u.UserName == "sub").id), (subscription.UserName, subscription.UserId));
        }

        [Fact]
        public void Profile_ShowsTheLoggedInUser()
        {
            LoginAs("prof", notify: true);

            Do("tap 3");
            // Label 4 reads "Set" because registration tapped view 6 when notify was true.
            Assert.Equal("== Profile\n1 label: Firstprof\n2 label: Lastprof\n3 label: prof@mail.test\n4 label: Set\n5 button: Populate\n6 button: Back\n", Do("tap 5"));
        }

        [Fact]
        public void Remove_DeletesTheEventReloadsTheListAndTheNextIdIsFree()
        {
            LoginAs("rem");
            AddEvent("Old", "rem@mail.test", "Kansas");
            string screen = AddEvent("New", "rem@mail.test", "Kansas");

            // Runs Old's "Remove" context action, and the returned screen shows the reloaded list.
            screen = Do("menu " + Cell(screen, "Old") + " Remove");
            Assert.DoesNotContain("Old", screen);
            Assert.Contains(" New | ", screen);
            AddEvent("Next", "rem@mail.test", "Kansas");
            List<Events> events = Stored<Events>("Events");
            Assert.DoesNotContain(events, e => e.EventName == "Old");
            // Max covers every stored event, Next included, so this holds only when no other event
            // has a larger numeric id than Next, and int.Parse needs every id to be a plain
            // number.
            Assert.Equal(events.Max(e => int.Parse(e.id)).ToString(), events.Single(e => e.EventName == "Next").id);
        }
    }
}
