using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace OrderCenter.Tests.Portal
{
    /// <summary>Closes the forms a screen puts up while a test drives it.</summary>
    static class ModalForms
    {
        /// <summary>Until disposed, closes the open forms that match; message-box texts go to seen, and with names the other forms' type names too.</summary>
        public static Timer Close(List<string> seen, Func<Form, bool> which, bool names = false)
        {
            var t = new Timer { Interval = 100 };
            t.Tick += (o, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(which).ToList())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                        seen.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f));
                    else if (names)
                        seen.Add(f.GetType().Name);
                    f.Close();
                }
            };
            t.Start();
            return t;
        }

        public static bool IsMessageBox(Form f) { return f.GetType().Name == "MessageBoxForm"; }
    }
}
