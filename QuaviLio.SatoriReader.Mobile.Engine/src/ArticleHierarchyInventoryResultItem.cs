namespace QuaviLio.SatoriReader.Mobile.Engine
{
    public class ArticleHierarchyInventoryResultItem
    {
        public ArticleHierarchyResourceType ItemType { get; set; }

        public string ItemCode { get; set; }

        public string ItemFilename { get; set; }
        /// <summary>
        /// Indicates where the file should be in the hierarchy
        /// e.g.: PCSHR/MyPublicationCode/res/fonts/BookFont/BookFont-2.xxx where BookFont is the directory
        /// </summary>
        public string ItemDirectory { get; set; }

        public string ServerChecksum { get; set; }

        /// <summary>
        /// All four flags default to false, so an unfilled item reads as absent, not required, not
        /// allowed and outdated.
        /// </summary>
        public bool IsPresent { get; set; }

        public bool IsRequired { get; set; }

        public bool IsAllowed { get; set; }

        public bool IsUpToDate { get; set; }

    }
}
