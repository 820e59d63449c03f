namespace TalmeVel.Properties
{
    /// <summary>
    /// Images of the ribbon buttons, read from Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TalmeVel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap add
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("add"); }
        }

        internal static global::System.Drawing.Bitmap admin
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("admin"); }
        }

        internal static global::System.Drawing.Bitmap delete
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete"); }
        }

        internal static global::System.Drawing.Bitmap disquette
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("disquette"); }
        }

        internal static global::System.Drawing.Bitmap folder
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("folder"); }
        }

        internal static global::System.Drawing.Bitmap pen
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("pen"); }
        }

        internal static global::System.Drawing.Bitmap refresh
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("refresh"); }
        }

        internal static global::System.Drawing.Bitmap th
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("th"); }
        }

        internal static global::System.Drawing.Bitmap th1
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("th1"); }
        }

        internal static global::System.Drawing.Bitmap trombone
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("trombone"); }
        }
    }
}
