/*
 * Exercises the installer wizard's pages one by one: the environment check, the .NET runtime
 * install worker, the install-path page and the msiexec install run through the main form. Private
 * fields and handlers are reached through the Field, Call and Pump helpers. The constructor runs
 * setup.sh and deletes the product's Uninstall key, so each test starts with the product not
 * installed. A test that deletes the .NET Release value, adds an Uninstall key or moves DSDD.msi
 * away undoes it in a finally block, so the next test finds the registry and folder as it expects.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DSDDInstallShell;
using Microsoft.Win32;
using Xunit;

namespace OrderCenter.Tests.InstallShell
{
    /// <summary>The installer wizard's pages on the Windows Installer / U8 stand-ins (stubs/msiexec).</summary>
    [Collection("StartupPath")]
    public class InstallShellTests
    {
        /// <summary>
        /// Product code of the install: it names the Uninstall subkey that marks an existing
        /// install, and ISDSDDRetainGUID is expected to return it.
        /// </summary>
        const string Code = "{8F378862-47F6-4121-8706-BA565AF886B4}";
        const string Uninstall = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        public InstallShellTests()
        {
            // the README's setup step: a U8 server, .NET and msiexec on the PATH; the product not installed
            Process.Start("sh", Path.Combine(Application.StartupPath, "../../../../stubs/msiexec/setup.sh")).WaitForExit();
            // With false, DeleteSubKeyTree does nothing when the key is absent instead of
            // throwing.
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + Code, false);
        }

        [Fact]
        public void EnvironmentCheckPassesOnlyWithTheFrameworkAndNoOldInstall()
        {
            Assert.True(ClickEnvironmentCheck());
            // Clicking at (5, 5) after the check leaves the result true, so a second click outside
            // the button does not undo it.
            Assert.True(ClickEnvironmentCheck(thenBeside: true));

            RegistryKey ndp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", true);
            // Without the Release value the check fails; finally puts 528040 back for the other
            // tests.
            ndp.DeleteValue("Release");
            try { Assert.False(ClickEnvironmentCheck()); }
            finally { ndp.SetValue("Release", 528040); ndp.Close(); }

            // A key with a DisplayName under the product code counts as an old install, which also
            // fails the check.
            RegistryKey old = Registry.LocalMachine.CreateSubKey(Uninstall + Code);
            old.SetValue("DisplayName", "电商订单中心");
            old.Close();
            try
            {
                Assert.Equal(Code, new EnviromentCheck().ISDSDDRetainGUID(), ignoreCase: true);
                Assert.False(ClickEnvironmentCheck());
            }
            finally { Registry.LocalMachine.DeleteSubKeyTree(Uninstall + Code, false); }
        }

        [Fact]
        public void RuntimeInstallWorkerChangesThePageOnTheUiThread()
        {
            RegistryKey ndp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full", true);
            ndp.DeleteValue("Release");
            try
            {
                using (var page = new EnviromentForm())
                {
                    page.Show();
                    int ui = Thread.CurrentThread.ManagedThreadId, elsewhere = 0;
                    ((Control)Field(page, "labelHideProgressBar")).VisibleChanged += (s, e) => { if (Thread.CurrentThread.ManagedThreadId != ui) elsewhere++; };
                    Call(page, "StartInstallNet452");
                    var worker = (Thread)Field(page, "thread");
                    // meanwhile "卸载" starts the uninstall worker, which the page then holds
                    var uninstall = new Thread(() => Thread.Sleep(30000)) { IsBackground = true };
                    uninstall.Start();
                    page.GetType().GetField("thread", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, uninstall);
                    // Messages are pumped until the worker ends, so any calls it marshals to the
                    // UI thread can run.
                    for (; worker.IsAlive; Thread.Sleep(10)) Application.DoEvents();
                    Assert.Equal(0, elsewhere);
                    Assert.False(uninstall.Join(500));
                    Assert.False(EnviromentForm.EnvChecked());
                }
            }
            finally { ndp.SetValue("Release", 528040); ndp.Close(); }
        }

        [Fact]
        public void PathPageIsTheLockedU8FolderAndNeedsFreeSpaceOnItsDrive()
        {
            using (var page = new PathBrowser(true))
            {
                var path = (TextBox)Field(page, "textBoxInputPath");
                Assert.Equal(new EnviromentCheck().GetU8InstallPath(), path.Text);
                Assert.False(path.Enabled);
                Assert.True(page.IsU8Server());
                // Pump hands the page's WndProc a message with ID 0 and no parameters; the disk
                // check is read only after that.
                Pump(page);
                Assert.True(page.getDiskExists());

                path.Text = "U8SOFT";
                Pump(page);
                Assert.False(page.getDiskExists());
            }
        }

        [Fact]
        public void InstallRunsMsiexecAndTheWizardShowsFinishOrErrorByTheResult()
        {
            Assert.IsType<FinishForm>(InstallThroughMainForm());
            Assert.True(new EnviromentCheck().CheckInstallDSDD(Code));

            // Removing the Uninstall key and hiding DSDD.msi makes the next install fail, so the
            // wizard must move on to ErrorForm; finally restores the file.
            Registry.LocalMachine.DeleteSubKeyTree(Uninstall + Code, false);
            string msi = Path.Combine(Application.StartupPath, "DSDD.msi");
            File.Move(msi, msi + ".off");
            try { Assert.IsType<ErrorForm>(InstallThroughMainForm()); }
            finally { File.Move(msi + ".off", msi); }
        }

        // page 2: its painted "环境检测" button, clicked (then the page beside it)
        static bool ClickEnvironmentCheck(bool thenBeside = false)
        {
            using (var page = new EnviromentForm())
            using (var g = page.CreateGraphics())
            {
                // The page is painted before the click, which lands 80 px from the right edge and
                // 25 px from the bottom.
                Call(page, "EnviromentForm_Paint", null, new PaintEventArgs(g, page.ClientRectangle));
                Call(page, "EnviromentForm_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, page.Width - 80, page.Height - 25, 0));
                if (thenBeside) Call(page, "EnviromentForm_MouseClick", null, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                return EnviromentForm.EnvChecked();
            }
        }

        // page 4 until its install ends, then the page the main form moves on to
        static Control InstallThroughMainForm()
        {
            using (var main = new DSDDMainForm())
            {
                main.AddSubFormInMainForm("FOUTH");
                // Waits at most 100 × 100 ms, that is 10 s, for the install page to report its
                // progress finished.
                for (int i = 0; i < 100 && !InstallForm.progressFinished; i++) Thread.Sleep(100);
                Assert.True(InstallForm.progressFinished);
                Pump(main);
                return ((Panel)Field(main, "panelMiddle")).Controls[0];
            }
        }

        static void Pump(Control c) => Call(c, "WndProc", Message.Create(c.Handle, 0, IntPtr.Zero, IntPtr.Zero));

        /// <summary>
        /// Field and Call find non-public instance members by name; a wrong name makes reflection
        /// return null and ends in a NullReferenceException here.
        /// </summary>
        static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
    }
}
