/*
 * Pairs an article series with its aggregated read status; the constructor sets both, and they are
 * read-only from outside.
 */
using QuaviLio.SatoriReader.Mobile.Engine;
using QuaviLio.Meltetec.Common;

namespace QuaviLio.SatoriReader.Mobile
{
	public class SeriesListItemViewModel
	{
		public ArticleSeries Series { get; private set; }
		public AggregatedArticleReadStatus Status { get; private set; }

		public SeriesListItemViewModel(ArticleSeries series, AggregatedArticleReadStatus status)
		{
			this.Series = series;
			this.Status = status;
		}
	}
}
