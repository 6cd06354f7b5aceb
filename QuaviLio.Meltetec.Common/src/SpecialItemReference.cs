namespace QuaviLio.Meltetec.Common
{
    /// <summary>
    /// Parsed from note discussion text; not serialised.
    /// </summary>
    public class SpecialItemReference
    {
        /// <summary>
        /// The ID of the special item being referenced.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The markup text of the placeholder as it appears in the parent text.
        /// </summary>
        public string MarkupPlaceholder { get; set; }
    }
}
