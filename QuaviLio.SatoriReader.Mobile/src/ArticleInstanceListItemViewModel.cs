/*
 * Flattens an ArticleInstance and its ArticleSet into display fields for one list row, all
 * captured once in the constructor, and maps the read state to a CSS class name.
 */
using System;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile
{
    public class ArticleInstanceListItemViewModel
    {
        public ArticleInstance Instance { get; private set; }
        public string ImageName { get; private set; }
        public DateTimeOffset WhenLocal { get; private set; }
        public string ArticleCode { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string Difficulty { get; private set; }
        public ArticleReadState ReadState { get; private set; }

        public string ArticleReadStateClass
        {
            get
            {
                // Any state other than Completed, including Started and every unlisted value,
                // yields "started", so the markup only ever gets one of two class names.
                switch(this.ReadState)
                {
                    case ArticleReadState.Started:
                        return "started";
                    case ArticleReadState.Completed:
                        return "completed";
                    default:
                        return "started";
                };
            }
        }

        public ArticleInstanceListItemViewModel(
            ArticleInstance instance,
            DateTimeOffset whenLocal,
            ArticleReadState state
        )
        {
            this.Instance    = instance;
            this.ImageName   = instance.ArticleSet.ImageName;
            this.WhenLocal         = whenLocal;
            this.ArticleCode   = instance.Code;
            this.Title       = instance.ArticleSet.Title;
            this.Description = instance.ArticleSet.Description;
            // Only show difficulty when sets have > 1 instance.  It's just a visual distraction otherwise.
            this.Difficulty  = (instance?.ArticleSet?.Instances.Count > 1 ? instance.Difficulty : null);
            this.ReadState   = state;
        }
    }
}
