namespace DSDDInstallShell.Properties {
    using System;
    
    
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DSDDInstallShell.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap close_green {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("close_green")));
            }
        }
        
        internal static System.Drawing.Bitmap min_green {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("min_green")));
            }
        }
        
        internal static System.Drawing.Bitmap setup_banner1 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("setup_banner1")));
            }
        }
    }
}
