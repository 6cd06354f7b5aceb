/*
 * Records that a user bookmarked an article, by code, and when.
 */
using System;

namespace QuaviLio.Meltetec.Common
{
    public class UserArticleInstanceBookmark
    {
        public string UserID { get; set; }

        public string ArticleCode { get; set; }

        public DateTimeOffset WhenBookmarked { get; set; }
    }
}
