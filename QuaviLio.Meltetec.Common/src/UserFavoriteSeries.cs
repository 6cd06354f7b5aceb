/*
 * Links a user ID to a series code the user marked as a favorite.
 */
namespace QuaviLio.Meltetec.Common
{
    public class UserFavoriteSeries
    {
        public string UserID { get; set; }

        public string SeriesCode { get; set; }
    }
}
