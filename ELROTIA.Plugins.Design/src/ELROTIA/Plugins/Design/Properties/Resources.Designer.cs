namespace ELROTIA.Plugins.Design.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ELROTIA.Plugins.Design.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap createdesign_16 {
            get {
                object obj = ResourceManager.GetObject("createdesign_16");
                return new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])obj)); // the resx keeps the image as PNG bytes
            }
        }
    }
}
