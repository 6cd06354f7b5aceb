/*
 * Exposes one method to page script that sorts an app-protocol URL by kind and invokes whichever
 * host-assigned callbacks match; unmatched URLs and unassigned callbacks are ignored.
 */
using System;
using QuaviLio.SatoriReader.Mobile;
using Android.Webkit;
using Android.Speech.Tts;
using QuaviLio.SatoriReader;
using Android.Content;
using Android.Media;
using Plugin.InAppBilling;
using Java.Util;
using Android.Runtime;
using Java.Interop;

namespace SatoriReaderMobile.Droid
{
	/// <summary>
	/// Satori reader java script interface.
	/// Notice that in similar cases to SatoriProtocolHandlingWebViewClient,
	/// this is here largely to work around working with plain old web
	/// content.
	/// </summary>
	public class SatoriReaderJavaScriptInterface
		: Java.Lang.Object
	{
		public SatoriReaderJavaScriptInterface()
		  : base()
		{
		}

		public System.Action OnPageLoaded { get; set; }
		public System.Action<string> OnNavigationRequested { get; set; }
		public System.Action<string> OnSimulatedRestCall { get; set; }
		public System.Action OnDismissModalRequested { get; set; }

		public System.Action<string> OnAudioActionRequested { get; set; }

		/// <summary>
		/// Export and JavascriptInterface make this callable from JavaScript; Android runs such
		/// calls on a background thread, not the UI thread.
		/// </summary>
		[Export]
		[JavascriptInterface]
		public void HandleSatoriProtocolCall (string url)
		{
			if (SatoriProtocolHandler.IsPageLoadedCallback (url)) {
				if (OnPageLoaded != null) {
					OnPageLoaded ();
				}
			}
			if (SatoriProtocolHandler.IsNavigationCall (url)) {
				if (OnNavigationRequested != null) {
					OnNavigationRequested (url);
				}
			}
			// The first two checks are independent, but from here they form an else-if chain, so
			// one URL can fire several callbacks, yet at most one of the last three.
			if (SatoriProtocolHandler.IsSimulatedRestCall (url)) {
				if (OnSimulatedRestCall != null) {
					OnSimulatedRestCall (url);
				}
			} else if (SatoriProtocolHandler.IsDismissModalDirective (url)) {
				if (OnDismissModalRequested != null) {
					OnDismissModalRequested ();
				}
			} else if (SatoriProtocolHandler.IsAudioCall (url)) {
				if (OnAudioActionRequested != null) {
					OnAudioActionRequested (url);
				}
			}
		}
	}
}
