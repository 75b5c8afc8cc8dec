using System.Text;
using System.Runtime.InteropServices;

namespace WebUpdateClient
{
    /// <summary>
    /// ini文件的操作类
    /// </summary>
    public class ini
    {
        /// <summary>
        /// Every read and write goes to this file. The kernel32 profile functions look for a path
        /// with no directory in the Windows directory.
        /// </summary>
        public string path;
        /// <summary>
        /// 往ini文件中写入数据的安全函数
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        /// <param name="val">值</param>
        /// <param name="filePath">路径</param>
        /// <returns>0 失败</returns>
        /// <returns>1 成功</returns>
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section,
            string key, string val, string filePath);

        /// <summary>
        /// 读ini文件的读取函数
        /// </summary>
        /// <param name="section">节</param>
        /// <param name="key">键</param>
        /// <param name="def">默认值</param>
        /// <param name="retVal">字符串</param>
        /// <param name="size">大小</param>
        /// <param name="filePath">路径</param>
        /// <returns>返回是否成功</returns>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal,
            int size, string filePath);

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="INIPath">初始化文件的路径</param>
        public ini(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// 写入ini文件
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <param name="Value">值</param>
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // Under the Win32 profile API, a null Value deletes the key and a null Key deletes the
            // whole section.
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// 获取ini文件的值
        /// </summary>
        /// <param name="Section">节</param>
        /// <param name="Key">键</param>
        /// <returns>值</returns>
        public string IniReadValue(string Section, string Key)
        {
            // The buffer holds 255 characters including the terminating null. Longer values come
            // back cut to 254 characters.
            StringBuilder temp = new StringBuilder(255);
            // A missing file, section or key returns the empty default rather than failing.
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();

        }
    }
}
