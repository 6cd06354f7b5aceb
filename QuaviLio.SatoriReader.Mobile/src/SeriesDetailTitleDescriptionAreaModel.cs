/*
 * Carries the code, title, description and favorite state of a series, plus whether the favorite
 * controls should appear, as settable values filled by the constructor.
 */
using NodaTime;

using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
	public class SeriesDetailTitleDescriptionAreaModel
	{
		public string Code { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public bool IsFavorite { get; set; }
		public bool ShouldShowFavoriteUnfavoriteControls { get; set; }

		public SeriesDetailTitleDescriptionAreaModel(string code, string title, string description, bool isFavorite, bool shouldShowFavoriteUnfavoriteControls)
		{	
			this.Code = code;
			this.Title = title;
			this.Description = description;
			this.IsFavorite = isFavorite;
			this.ShouldShowFavoriteUnfavoriteControls = shouldShowFavoriteUnfavoriteControls;
		}
	}
}
