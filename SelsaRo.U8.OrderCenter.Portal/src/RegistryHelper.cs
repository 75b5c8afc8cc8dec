/*
 * Reads and writes local settings in two stores: a UTF-8 ini file beside the executable, and
 * values under the current user's registry key. Settings objects are handled by reflection. Each
 * public property becomes one ini key or registry value named after the property, holding its
 * string form. Reading sets each property back from a string, so the properties are expected to be
 * string-typed. Saving an object rewrites the whole ini file once per property.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 本机设置：程序目录下的 ini 文件（[节] 键=值）与当前用户注册表
    /// </summary>
    internal class RegistryHelper
    {
        private static readonly string IniFile = Path.Combine(Application.StartupPath, "SelsaRo.U8.OrderCenter.Portal.ini");
        private const string RegKey = "HKEY_CURRENT_USER\\Software\\SelsaRo\\OrderCenter\\";

        /// <summary>
        /// 没有该节或键时返回空串
        /// </summary>
        public string GetValueFromIniFile(string section, string key)
        {
            if (!File.Exists(IniFile))
            {
                return "";
            }
            string current = "";
            foreach (string line in File.ReadAllLines(IniFile, Encoding.UTF8))
            {
                string text = line.Trim();
                // A header line switches the current section, and keys are only matched while
                // inside the requested section; the first matching line wins.
                if (text.StartsWith("[") && text.EndsWith("]"))
                {
                    current = text.Substring(1, text.Length - 2);
                }
                else if (current == section && text.StartsWith(key + "="))
                {
                    // Matching is exact and case-sensitive on the trimmed line: 'Name=Tom' returns
                    // 'Tom', while 'Name = Tom' or 'name=Tom' is not found, and neither is a key
                    // that appears before any header.
                    return text.Substring(key.Length + 1);
                }
            }
            return "";
        }

        public void SaveInfoToIniFile(string section, string key, string value)
        {
            List<string> lines = File.Exists(IniFile) ? File.ReadAllLines(IniFile, Encoding.UTF8).ToList() : new List<string>();
            // Finds the section header by trimmed text; if there is none, a new header is appended
            // as the last line.
            int start = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                start = lines.Count - 1;
            }
            // The section ends at the next line starting with '[' or at the end of the file, so
            // the key is searched for and inserted only inside it.
            int end = lines.FindIndex(start + 1, l => l.Trim().StartsWith("["));
            if (end < 0)
            {
                end = lines.Count;
            }
            // The count end - start - 1 covers only the lines between the two headers: with the
            // header at index 2 and the next one at 6, it searches 3 to 5. A new key goes just
            // before the next header, or at the end; an existing one is overwritten in place.
            int at = lines.FindIndex(start + 1, end - start - 1, l => l.Trim().StartsWith(key + "="));
            if (at < 0)
            {
                lines.Insert(end, key + "=" + value);
            }
            else
            {
                lines[at] = key + "=" + value;
            }
            File.WriteAllLines(IniFile, lines, Encoding.UTF8);
        }

        public void SetUserInfoToFile(UserInfo user)
        {
            SaveToFile("UserInfo", user);
        }

        public void GetUserInfoFromFile(UserInfo user)
        {
            GetFromFile("UserInfo", user);
        }

        public void SetUserInfoToReg(UserInfo user)
        {
            foreach (PropertyInfo p in user.GetType().GetProperties())
            {
                // Registry.SetValue creates the key if needed and stores each property as a
                // string; a null property value is stored as an empty string by Convert.ToString.
                Registry.SetValue(RegKey + "UserInfo", p.Name, Convert.ToString(p.GetValue(user)));
            }
        }

        public void GetUserInfoFromReg(UserInfo user)
        {
            GetFromReg("UserInfo", user);
        }

        public void SetWeightOptionToFile(WeightOption option)
        {
            SaveToFile("WeightOption", option);
        }

        public bool GetWeightOptionFromFile(WeightOption option)
        {
            GetFromFile("WeightOption", option);
            // Returns true whether or not the file exists; properties with no saved key are set to
            // an empty string.
            return true;
        }

        public void GetWeightOptionFromReg(WeightOption option)
        {
            GetFromReg("WeightOption", option);
        }

        private void SaveToFile(string section, object obj)
        {
            foreach (PropertyInfo p in obj.GetType().GetProperties())
            {
                SaveInfoToIniFile(section, p.Name, Convert.ToString(p.GetValue(obj)));
            }
        }

        private void GetFromFile(string section, object obj)
        {
            foreach (PropertyInfo p in obj.GetType().GetProperties())
            {
                // Each property costs one full scan of the file, and a key that is absent
                // overwrites the property with an empty string.
                p.SetValue(obj, GetValueFromIniFile(section, p.Name));
            }
        }

        private void GetFromReg(string section, object obj)
        {
            foreach (PropertyInfo p in obj.GetType().GetProperties())
            {
                // Registry.GetValue gives null when the key is missing and the '' default when
                // only the value is missing; both end up as an empty string.
                p.SetValue(obj, Convert.ToString(Registry.GetValue(RegKey + section, p.Name, "")));
            }
        }
    }
}
