#pragma warning disable 1591

namespace SatoriReaderMobile.Droid {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.1.111")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f080000
			public const int ic_fastforward = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int ic_pause = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int ic_play = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int ic_rewind = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int ic_skipnext = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int ic_skipprevious = 2131230725;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0b0000
			public const int img_snapshot = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int pnl_splash = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int web_view = 2131427330;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0e0000
			public const int activity_browser = 2131623936;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
	}
}
#pragma warning restore 1591
