/*
 * Builds the audio playlist for one article series and chooses where playback starts. The
 * constructor resolves the requested series and instance. If either is missing, it falls back to
 * the first series, or to the first instance of the lowest-ordered set. It then turns the
 * instance's set and position into a track index and an edition index, builds the playlist from
 * them, and serializes it to JSON for the web view. InitializeAsync later loads the favorite flag
 * and stops automatic playback when the page is restored from navigation history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;

using QuaviLio.Meltetec.Common;
using QuaviLio.SatoriReader.Mobile.Engine;

namespace QuaviLio.SatoriReader.Mobile
{
	public class SeriesAudioPlayerPageViewModel : WebViewPageViewModel
	{
		private SatoriReaderEngine engine;

		// public properties
		public ArticleSeries Series { get; set; }
		public IEnumerable<AudioPlayerTrack> AudioPlayerTracks { get; set; }
		public string AudioPlayerTracksJson { get; set; }
		public int InitialTrackIndex { get; set; }
		public bool IsFavorite { get; set; }
		public bool ShouldAutomaticallyStartAudio { get; set; }

		public SeriesAudioPlayerPageViewModel(string seriesCode, string initialInstanceCode, SatoriReaderEngine engine)
		{
			this.engine = engine;
			// get the selected series and instance
			var series = engine.ArticleHierarchy.GetArticleSeries(seriesCode);
			if (series == null)
			{
				series = engine.ArticleHierarchy.ArticleSeries.First();
			}

			var instances = series.ArticleSets.SelectMany(s => s.Instances);
			// The requested code is lower-cased before comparison, so it matches only instances
			// whose Code is stored in lower case.
			var instance = instances.Where(i => i.Code == initialInstanceCode.ToLowerInvariant()).FirstOrDefault();
			if (instance == null)
			{
				instance = series.ArticleSets.OrderBy(s => s.Order).First().Instances.OrderBy(i => i.Order).FirstOrDefault();
			}

			// The track index is the position of the instance's set among the sets sorted by
			// Order. Example: with sets of Order 3, 1 and 2 and the instance in the set with Order
			// 2, the index is 1.
			int initialTrackIndex = series.ArticleSets.OrderBy(s => s.Order).ToList().FindIndex(s => s == instance.ArticleSet);
			int initialEditionIndex = instance.ArticleSet.Instances.OrderBy(i => i.Order).ToList().FindIndex(i => i == instance);

			var audioPlayerTracks = series.ToPlaylist(initialEditionIndex, this.Session);
			var serializerSettings = new JsonSerializerSettings();
			var audioPlayerTracksJson = JsonConvert.SerializeObject(audioPlayerTracks, serializerSettings);

			// set public properties
			this.Series = series;
			this.InitialTrackIndex = initialTrackIndex;
			this.AudioPlayerTracks = audioPlayerTracks;
			this.AudioPlayerTracksJson = audioPlayerTracksJson;

			// initial display options
			this.ShouldAutomaticallyStartAudio = true;
			this.ShouldShowAudioSpeedControls = SatoriReaderApplication.Current.Environment.CanUseNativeAudioPlayer &&
											    SatoriReaderApplication.Current.Environment.CanChangeAudioPlaybackSpeedWithNativeAudioPlayer;
		}

		public override async Task InitializeAsync()
		{
			await base.InitializeAsync();

			this.IsFavorite = await this.engine.DataStore.UserSettings.SeriesIsFavoritedAsync(this.engine.UserManager.CurrentUserSession.UserID, this.Series.Code);

			// determine whether we're loading the series for the first time, which will impact how we would want the audio player 
			// to handle the first element
			if (this.PageParameters != null && this.PageParameters.ContainsKey(QuaviLio.SatoriReader.Mobile.PageParameters.IS_NAVIGATION_HISTORY_ITEM))
			{
				this.ShouldAutomaticallyStartAudio = false;
			}
		}
	}
}
