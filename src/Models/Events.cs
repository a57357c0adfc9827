/*
 * An event document stored in and read from the Events collection, with JSON keys matching
 * property names.
 */
using Newtonsoft.Json;
using System;

namespace EventMgmtApp.Models
{
    public class Events
    {
        /// <summary>
        /// A whole number kept as a string; AddEvent sets it one past the highest existing id.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "EventName")]
        public string EventName { get; set; }

        [JsonProperty(PropertyName = "OrganizerMailId")]
        public string OrganizerMailId { get; set; }

        [JsonProperty(PropertyName = "Address")]
        public string Address { get; set; }

        /// <summary>
        /// Events are grouped by this value.
        /// </summary>
        [JsonProperty(PropertyName = "State")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "Date")]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }


      
    }
}
