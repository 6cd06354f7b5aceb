/*
 * Records one visited page for navigation history: its identifier, plus a private copy of its
 * parameters. The last vertical scroll position is stored as text in that same parameters
 * dictionary, so it is kept together with the page parameters. Because of the copy, changing this
 * entry never alters the dictionary the page was created from.
 */
using System;
using System.Collections.Generic;

namespace QuaviLio.SatoriReader.Mobile
{
    public class NavigationHistoryItem
    {
        public PageIdentifier PageIdentifier { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// Adds the entry if the name is new and otherwise overwrites it, so calling twice with the
        /// same name keeps only the last value.
        /// </summary>
        public void SetParameter(string name, string value)
        {
            if(!this.Parameters.ContainsKey(name))
            {
                this.Parameters.Add(name, value);
            }
            else
            {
                this.Parameters[name] = value;
            }
        }

        public int MostRecentScrollY
        {
            get
            {
                // A page that has never stored a scroll position reads as 0.
                if(!this.Parameters.ContainsKey(PageParameters.MOST_RECENT_SCROLL_Y))
                {
                    return 0;
                }

                var rawValue = this.Parameters[PageParameters.MOST_RECENT_SCROLL_Y];
                try
                {
                    System.Console.WriteLine("Retrieved scroll-Y for {0} to {1}", this.PageIdentifier.ToString(), rawValue);
                    // For example, "240" gives 240. Text that does not parse, such as "abc", is
                    // caught below and also reads as 0.
                    return int.Parse(rawValue);
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                if (!this.Parameters.ContainsKey(PageParameters.MOST_RECENT_SCROLL_Y))
                {
                    // Stored as text, so the value can live alongside the other string parameters;
                    // 240 is saved as "240".
                    this.Parameters.Add(PageParameters.MOST_RECENT_SCROLL_Y, value.ToString());
                }
                else
                {
                    this.Parameters[PageParameters.MOST_RECENT_SCROLL_Y] = value.ToString();
                }
            }
        }

        public NavigationHistoryItem(PageIdentifier pageIdentifier, Dictionary<string, string> parameters)
        {
            // A null dictionary becomes an empty one, so SetParameter and the scroll property can
            // always use Parameters.
            var parameterCopy = new Dictionary<string, string>();
            if (parameters != null)
            {
                foreach(var key in parameters.Keys)
                {
                    parameterCopy.Add(key, parameters[key]);
                }
            }

            this.PageIdentifier = pageIdentifier;
            this.Parameters = parameterCopy;
        }
    }
}
