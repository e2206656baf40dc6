namespace Honeywell.EVVOTRO.Tools.Logger.Android {
    
    
    /// <summary>
    ///  Wrapper class for Xamarin.Android.Resource.designer.cs
    /// </summary>
    public partial class Resource {
        /// <summary>
        /// Resources for the Theme/Widget styleable 
        /// </summary>
        public partial class Styleable {
            
            private Styleable() {
            }
        }
        
        /// <summary>
        /// XML resources 
        /// </summary>
        public class Xml {
            
            public static int xamarin_essentials_fileprovider_file_paths = 2131689472;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
