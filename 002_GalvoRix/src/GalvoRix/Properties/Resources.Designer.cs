namespace GalvoRix.Properties
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("GalvoRix.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap gradient_blue2
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("gradient_blue2"))); }
        }

        internal static System.Drawing.Bitmap GarraRexLogo85
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("GarraRexLogo85"))); }
        }
    }
}
