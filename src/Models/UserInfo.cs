/*
 * A user record whose JSON keys equal its property names; Registration fills it and ProfilePage
 * displays it.
 */
using Newtonsoft.Json;

namespace EventMgmtApp.Models
{
    public class UserInfo
    {
        [JsonProperty(PropertyName = "id")]
        public string id { get; set; }

        [JsonProperty(PropertyName = "FirstName")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "LastName")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "EmailId")]
        public string EmailId { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// Registration stores 1 when its switch is on and 0 when off; ProfilePage shows "Set" only
        /// for 1.
        /// </summary>
        [JsonProperty(PropertyName = "NotificationBit")]
        public int NotificationBit { get; set; }



        
    }
}
