namespace StreamerConfigTool.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (the window icon).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("StreamerConfigTool.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Icon World_ORG_BLK1
        {
            get { return (global::System.Drawing.Icon)ResourceManager.GetObject("World_ORG_BLK1"); }
        }
    }
}
