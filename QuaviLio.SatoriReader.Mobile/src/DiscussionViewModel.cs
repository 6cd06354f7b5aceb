/*
 * Holds the settings for one discussion view. All four values are set once in the constructor and
 * cannot be changed from outside afterwards.
 */
namespace QuaviLio.SatoriReader.Mobile
{
    public class DiscussionViewModel
    {
        public string TopicOrInstanceCode { get; private set; }
        public string HighlightedCommentID { get; private set; }
        public bool ShowLoadButton { get; private set; }
        public bool UseDarkMode { get; private set; }

        public DiscussionViewModel(string topicOrInstanceCode, string highlightedCommentId, bool showLoadButton, bool useDarkMode)
        {
            TopicOrInstanceCode = topicOrInstanceCode;
            HighlightedCommentID = highlightedCommentId;
            ShowLoadButton = showLoadButton;
            UseDarkMode = useDarkMode;
        }
    }
}
