/*
 * One view of an article by a user, with its time and read state.
 */
using System;

namespace QuaviLio.Meltetec.Common
{
    public class UserArticleView
    {
        public string UserID { get; set; }

        public DateTimeOffset WhenViewed { get; set; }

        public string Code { get; set; }

        public ArticleReadState ReadState { get; set; }
    }
}
