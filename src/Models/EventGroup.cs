/*
 * A list of events plus a Title and SubTitle, holding one group of events that share a State.
 */
using System.Collections.Generic;

namespace EventMgmtApp.Models
{
    public class EventGroup: List<Events>
    {

        public string Title { get; set; }
        public string SubTitle { get; set; }

        public EventGroup(string title, string subtitle)
        {
            Title = title;
            SubTitle = subtitle;
        }
    }
}
