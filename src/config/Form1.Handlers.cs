using System;
using System.IO;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;

namespace config
{
    public partial class Form1
    {
        /// <summary>
        /// The scheme of the page's links: the host names the command, the query holds its argument.
        /// </summary>
        private const string CommandScheme = "config";

        private Form3 form3;

        private static string SettingsKey {
            get { return @"Software\" + Application.ProductName; }
        }

        private unsafe void Form1_Load(object sender, EventArgs e) {
            Module1.settingsWindow = (HWND__*)this.Handle;
            webBrowser1.Navigate(new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.html")));
            // As with IE, the page may still be loading: it is filled once it is complete.
            while (webBrowser1.ReadyState != WebBrowserReadyState.Complete) {
                Application.DoEvents();
            }
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey)) {
                Module1.flagDirection = (byte)Stored(key, "direction", 0);
                Module1.flagWait = Stored(key, "wait", 0);
                Module1.flagCorner = (ushort)Stored(key, "corner", 0);
                Module1.flagDrag = Stored(key, "drag", 0) != 0;
                Module1.flagAutosave = Stored(key, "autosave", 0) != 0;
                Module1.flagEasy = Stored(key, "easy", 0) != 0;
                Module1.SetFormValue(webBrowser1, "key", Stored(key, "key", ""));
                Module1.SetFormValue(webBrowser1, "path", Stored(key, "path", ""));
            }
            ShowSettings();
            form3 = new Form3();
            form3.StartPosition = FormStartPosition.Manual;
            form3.Bounds = Screen.PrimaryScreen.Bounds;
            form3.Show(this);
        }

        /// <summary>
        /// A stored setting, or the given empty value when nothing is stored.
        /// </summary>
        private static T Stored<T>(RegistryKey key, string name, T empty) {
            return key == null ? empty : (T)key.GetValue(name, empty);
        }

        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e) {
            // The page's own URL and javascript: URLs load; a link of the page runs its command
            // instead, and IE must not try to load it.
            if (e.Url.Scheme != CommandScheme) {
                return;
            }
            e.Cancel = true;
            // The command runs once the navigation is over, when the page can be read again.
            BeginInvoke(new Action<Uri>(RunCommand), e.Url);
        }

        private void RunCommand(Uri url) {
            switch (url.Host) {
            case "dir":
                Module1.dir(int.Parse(HttpUtility.ParseQueryString(url.Query)["n"]));
                break;
            case "wait":
                Module1.wait(PageNumber("wait"));
                break;
            case "corner":
                Module1.corner((ushort)PageNumber("corner"));
                break;
            case "drag":
                Module1.drag();
                break;
            case "autosave":
                Module1.autosave();
                break;
            case "easy":
                Module1.easy();
                break;
            case "key":
                // Form2 gives Form1 back when it closes.
                this.Enabled = false;
                new Form2().Show(this);
                return;
            case "path":
                if (openFileDialog1.ShowDialog(this) == DialogResult.OK) {
                    Module1.SetFormValue(webBrowser1, "path", openFileDialog1.FileName);
                }
                return;
            case "save":
                SaveSettings();
                return;
            case "quit":
                Module1.quit();
                return;
            }
            ShowSettings();
            form3.Refresh();
        }

        /// <summary>
        /// A number field of the page; text that is not a number counts as 0.
        /// </summary>
        private int PageNumber(string name) {
            int number;
            int.TryParse(Module1.GetTextboxValue(webBrowser1, name), out number);
            return number;
        }

        /// <summary>
        /// Shows the flags on the page: a box for each edge and each toggle, and the number fields.
        /// </summary>
        private void ShowSettings() {
            foreach (TableElem edge in Enum.GetValues(typeof(TableElem))) {
                Module1.SetCheckbox(webBrowser1, edge.ToString(), (int)(Module1.flagDirection & (uint)edge));
            }
            Module1.SetCheckbox(webBrowser1, "drag", Module1.flagDrag ? 1 : 0);
            Module1.SetCheckbox(webBrowser1, "autosave", Module1.flagAutosave ? 1 : 0);
            Module1.SetCheckbox(webBrowser1, "easy", Module1.flagEasy ? 1 : 0);
            Module1.SetTextboxValue(webBrowser1, "wait", Module1.flagWait.ToString());
            Module1.SetTextboxValue(webBrowser1, "corner", Module1.flagCorner.ToString());
        }

        private void SaveSettings() {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey)) {
                key.SetValue("direction", (int)Module1.flagDirection);
                key.SetValue("wait", Module1.flagWait);
                key.SetValue("corner", (int)Module1.flagCorner);
                key.SetValue("drag", Module1.flagDrag ? 1 : 0);
                key.SetValue("autosave", Module1.flagAutosave ? 1 : 0);
                key.SetValue("easy", Module1.flagEasy ? 1 : 0);
                key.SetValue("key", Module1.GetFormValue(webBrowser1, "key"));
                key.SetValue("path", Module1.GetFormValue(webBrowser1, "path"));
            }
        }
    }
}
