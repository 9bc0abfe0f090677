#pragma warning disable 1591

namespace ValdaDor.Mobile.Droid {
	
	
	public partial class Resource {
		
		public partial class Style {
			
			static Style()
			{
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
