#pragma warning disable 1591

namespace SatoriReaderMobile.Droid {
	
	
	/// <summary>
	///  Application-specific Android resource items.
	/// </summary>
	public partial class Resource {
		public partial class Xml {
			
			private Xml() {
			}
		}
	}
}
#pragma warning restore 1591
