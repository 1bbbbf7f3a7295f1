using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace EIPmap.Properties {
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals((object) Resources.resourceMan, (object) null))
                    Resources.resourceMan = new ResourceManager("EIPmap.Properties.Resources", typeof (Resources).Assembly);
                return Resources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture {
            get {
                return Resources.resourceCulture;
            }
            set {
                Resources.resourceCulture = value;
            }
        }

        public static Bitmap edit_clear {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("edit_clear", Resources.resourceCulture);
            }
        }

        public static Bitmap go_down {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("go_down", Resources.resourceCulture);
            }
        }

        public static Bitmap go_next {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("go_next", Resources.resourceCulture);
            }
        }

        public static Bitmap go_up {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("go_up", Resources.resourceCulture);
            }
        }

        public static Icon icon {
            get {
                return (Icon) Resources.ResourceManager.GetObject("icon", Resources.resourceCulture);
            }
        }

        public static Icon icon1 {
            get {
                return (Icon) Resources.ResourceManager.GetObject("icon1", Resources.resourceCulture);
            }
        }

        public static Bitmap list_add {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("list_add", Resources.resourceCulture);
            }
        }

        public static Bitmap list_remove {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("list_remove", Resources.resourceCulture);
            }
        }

        public static Bitmap World_ORG_BLK {
            get {
                return (Bitmap) Resources.ResourceManager.GetObject("World_ORG_BLK", Resources.resourceCulture);
            }
        }
    }
}
