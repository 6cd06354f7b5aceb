/*
 * Wraps an ArticleSet with display options for one list row: whether to show editions, date and
 * time, and the local date-time to show.
 */
using System;
using System.Linq;
using QuaviLio.Meltetec.Common;


namespace QuaviLio.SatoriReader.Mobile
{
    public class ArticleSetListItemViewModel
    {
        public UserSession CurrentUserSession { get; set; }
        public bool ShowEditions { get; set; }
        public bool ShowDate { get; set; }
        public bool ShowTime { get; set; }
        public DateTimeOffset DateTimeLocal { get; set; }
        public ArticleSet Set { get; set; }

        // Hack.  Note that the DefaultInstance might not even show up in date lists...
        public ArticleInstance DefaultInstance
        {
            // First() throws InvalidOperationException when the set has no instances, so this
            // needs a non-empty Instances list.
            get { return this.Set.Instances.First(); }
        }

        /// <summary>
        /// This constructor shows editions only. DateTimeLocal stays at its default and
        /// CurrentUserSession stays null until they are assigned.
        /// </summary>
        public ArticleSetListItemViewModel(ArticleSet set)
        {
            this.Set = set;
            this.ShowDate = false;
            this.ShowTime = false;
            this.ShowEditions = true;
        }
        public ArticleSetListItemViewModel(ArticleSet set, bool showEditions, bool showDate, bool showTime, DateTimeOffset date)
        {
            this.Set = set;
            this.ShowEditions = showEditions;
            this.ShowDate = showDate;
            this.ShowTime = showTime;
            this.DateTimeLocal = date;
        }
    }
}
