namespace J2_GetWeight_File_PI.My.Resources
{
    /// <summary>
    /// Strongly typed access to the images in Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager _ResourceManager;
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (_ResourceManager is null)
                    _ResourceManager = new System.Resources.ResourceManager("J2_GetWeight_File_PI.Resources", typeof(Resources).Assembly);
                return _ResourceManager;
            }
        }

        internal static System.Drawing.Bitmap Get_Weight_J2_File
        {
            get
            {
                return (System.Drawing.Bitmap)ResourceManager.GetObject("Get_Weight_J2_File");
            }
        }
    }
}
