/*
 * One user's subscription to one event, holding both ids and names; each JSON key equals its
 * property name, and "id" is the document id key.
 */
using Newtonsoft.Json;

namespace EventMgmtApp.Models
{
    public class EventSubscription
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "UserId")]
        public string UserId { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "EventId")]
        public string EventId { get; set; }

        [JsonProperty(PropertyName = "EventName")]
        public string EventName { get; set; }


       
    
    }
}
