namespace SelsaRo.U8.OrderCenter.Portal.Properties {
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
                    resourceMan = new global::System.Resources.ResourceManager("SelsaRo.U8.OrderCenter.Portal.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap 登录 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("登录")));
            }
        }
        
        internal static System.Drawing.Bitmap title {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("title")));
            }
        }
        
        internal static System.Drawing.Bitmap weight {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("weight")));
            }
        }
        
        internal static System.Drawing.Bitmap weight16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("weight16")));
            }
        }
    }
}
