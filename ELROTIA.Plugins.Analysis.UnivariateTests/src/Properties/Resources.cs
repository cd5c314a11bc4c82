namespace ELROTIA.Plugins.Analysis.Properties {
    /// <summary>
    ///   The plug-in's resources (Resources.resx): the menu icon UnivariateTests.GetIcon shows.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("ELROTIA.Plugins.Analysis.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap statistical_test_16 {
            get {
                object obj = ResourceManager.GetObject("statistical_test_16");
                return new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])obj)); // the resx keeps the image as PNG bytes
            }
        }
    }
}
