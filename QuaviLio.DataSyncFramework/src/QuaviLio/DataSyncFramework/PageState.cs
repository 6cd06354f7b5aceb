/*
 * Tracks a skip offset per named item for paged requests, plus the start time of the request that
 * began the paging. CopyOrCreate hands callers either a deep copy of existing state or a fresh
 * state stamped with the current request's start time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviLio.DataSyncFramework
{
    public class PageState
    {
        public DateTimeOffset InitialRequestMasterWhenStarted { get; set; }

        public List<PageStateItem> Items { get; set; }

        public PageState()
        {
            Items = new List<PageStateItem>();
        }
        
        /// <summary>
        /// Each item is cloned, so changing Skip on the copy leaves the original's items untouched.
        /// </summary>
        public PageState Copy()
        {
            PageState c = new PageState();

            c.InitialRequestMasterWhenStarted = InitialRequestMasterWhenStarted;

            foreach(PageStateItem p in Items)
            {
                c.Items.Add(p.Copy());
            }

            return c;
        }

        /// <summary>
        /// For a non-null original the timestamp argument is ignored and the original start time is
        /// kept.
        /// </summary>
        public static PageState CopyOrCreate(PageState original, DateTimeOffset thisRequestMasterWhenStarted)
        {
            if (original == null) return new PageState()
            {
                InitialRequestMasterWhenStarted = thisRequestMasterWhenStarted
            };
            else return original.Copy();
        }

        public PageStateItem GetOrCreateItem(string name)
        {
            // Only the first item with an equal name is found, so a later duplicate is never
            // returned; a miss appends a new item with Skip 0.
            PageStateItem c = Items.Where(i => i.Name == name).FirstOrDefault();
            if(c == null)
            {
                c = new PageStateItem(name);
                Items.Add(c);
            }
            return c;
        }

        /// <summary>
        /// Overwrites rather than adds: calling with ("a", 20) then ("a", 40) leaves one item "a"
        /// with Skip 40.
        /// </summary>
        public void SetOrCreateItem(string name, int skip)
        {
            GetOrCreateItem(name).Skip = skip;
        }
    }

    public class PageStateItem
    {
        public string Name { get; set; }

        public int Skip { get; set; }

        public PageStateItem()
        {
        }
        public PageStateItem(string name)
        {
            Name = name;
        }

        public PageStateItem Copy()
        {
            return new PageStateItem(Name)
            {
                Skip = Skip
            };
        }
    }
}
