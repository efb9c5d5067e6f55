/*
 * Drives the settings tool end to end: most tests build Form1, show it so its Load reads the
 * registry and fills the page, then work it through the page's links and fields, the Form2 prompt,
 * the file dialog and the Form3 overlay. They check Module1's static flags, the page's attributes,
 * the stored registry values and screen pixels. Click stands in for a user's click on a link, and
 * the following DoEvents runs the command that Form1 posts with BeginInvoke. Parallel runs are off
 * because all tests share one registry key, Module1's static fields and the screen.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using config;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>
    /// The settings tool's jobs, through Form1 as Main creates it, with the stand-ins under Xvfb.
    /// </summary>
    public sealed unsafe class SettingsToolTests : IDisposable
    {
        /// <summary>
        /// The HKCU key the tests seed and read back, named from the product attribute of Form1's
        /// assembly.
        /// </summary>
        private static readonly string SettingsKey =
            @"Software\" + typeof(Form1).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;

        private Form1 form;
        private WebBrowser browser;

        public SettingsToolTests()
        {
            // xUnit builds a new instance for each test, so each test starts with nothing stored;
            // the false argument makes a missing key no error.
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
        }

        public void Dispose()
        {
            // The form is null when a test never called Start, as the tests that call Module1
            // directly do.
            form?.Dispose();
        }

        private void Start()
        {
            // Show raises Load, which navigates, pumps messages until the page is complete, reads
            // the registry into the flags and the page, and opens Form3.
            form = new Form1();
            form.Show();
            // Single throws unless the form holds exactly one WebBrowser among its direct
            // controls.
            browser = form.Controls.OfType<WebBrowser>().Single();
        }

        /// <summary>
        /// Form1's Load shows Form3 with Form1 as owner, which is why it is found among OwnedForms.
        /// </summary>
        private Form3 Overlay => form.OwnedForms.OfType<Form3>().Single();
        private OpenFileDialog Dialog => (OpenFileDialog)Private(form, typeof(Form1), "openFileDialog1");

        /// <summary>
        /// Reads a private instance field declared by the given type, so a field of a base class is
        /// reached by passing that base type.
        /// </summary>
        private static object Private(object owner, Type type, string field) =>
            type.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Uses the page's link to the URL as a click does, and lets its command run.
        /// </summary>
        private void Click(string href)
        {
            // The page's links are LinkLabels under the browser's first child control, each
            // holding its href as LinkData; Single throws if no link, or more than one, has that
            // href.
            LinkLabel link = browser.Controls[0].Controls.OfType<LinkLabel>().Single(l => (string)l.Links[0].LinkData == href);
            // OnLinkClicked is protected, so reflection raises LinkClicked as a real click would.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
            // Form1's Navigating handler only posts RunCommand with BeginInvoke, so the command
            // has not run until this DoEvents handles the posted call.
            Application.DoEvents();
        }

        /// <summary>
        /// Takes the first element with that name; a name not on the page makes the index throw.
        /// </summary>
        private HtmlElement Element(string name) => browser.Document.All.GetElementsByName(name)[0];
        private string Field(string name) => Element(name).GetAttribute("value");
        /// <summary>
        /// The checked attribute holds "True" or "False" as text, not a boolean.
        /// </summary>
        private string Box(string name) => Element(name).GetAttribute("checked");

        /// <summary>
        /// What the screen shows of Form3, once the pending messages are handled.
        /// </summary>
        private Bitmap Painted()
        {
            // Handles pending messages first so that Form3's repaint after a command reaches the
            // screen before it is copied.
            Application.DoEvents();
            Rectangle bounds = Overlay.Bounds;
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap)) {
                // Copies real screen pixels over the overlay's bounds, so the checks see what was
                // actually drawn there.
                graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            }
            return bitmap;
        }

        /// <summary>
        /// Compares ARGB values because Color equality also compares whether a color is named, and
        /// a pixel read back is never the named Color.Red.
        /// </summary>
        private static bool Red(Bitmap bitmap, int x, int y) => bitmap.GetPixel(x, y).ToArgb() == Color.Red.ToArgb();

        [Fact]
        public void StartShowsTheStoredSettings()
        {
            // Values are written with the types Load casts them to, ints for the numbers and a
            // string for the key, since Stored casts the stored object straight to the default's
            // type.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey)) {
                // 0x11 is Left (1) plus 0x10, which is none of the four edges, so only the Left
                // box is checked and only the left edge is drawn.
                key.SetValue("direction", 0x11);
                key.SetValue("wait", 300);
                key.SetValue("drag", 1);
                key.SetValue("key", "65");
            }
            Start();
            StatusStrip status = form.Controls.OfType<StatusStrip>().Single();
            Assert.Equal("Version 3.5.0.0", status.Items[0].Text);
            Assert.Equal(0x11, Module1.flagDirection);
            Assert.Equal("True", Box("Left"));
            Assert.Equal("False", Box("Top"));
            Assert.Equal("300", Field("wait"));
            Assert.Equal("True", Box("drag"));
            Assert.Equal("65", Field("key"));
            Assert.True(Module1.settingsWindow == (HWND__*)form.Handle);
            Assert.Equal(Screen.PrimaryScreen.Bounds, Overlay.Bounds);
            Bitmap painted = Painted();
            // x = 2 at half the height lies on the left edge, and x = half the width at y = 2 on
            // the top edge, which is not set.
            Assert.True(Red(painted, 2, painted.Height / 2));
            Assert.False(Red(painted, painted.Width / 2, 2));
        }

        [Fact]
        public void EdgeLinksToggleTheirEdge()
        {
            Start();
            // RunCommand reads n = 2 from the query and calls dir(2), which toggles Top; the
            // second identical click toggles it back to 0.
            Click("config://dir?n=2");
            Assert.Equal(2, Module1.flagDirection);
            Assert.Equal("True", Box("Top"));
            Bitmap painted = Painted();
            Assert.True(Red(painted, painted.Width / 2, 2));
            Click("config://dir?n=2");
            Assert.Equal(0, Module1.flagDirection);
            Assert.Equal("False", Box("Top"));
            // Reuses the first bitmap's width; every bitmap has the overlay's size.
            Assert.False(Red(Painted(), painted.Width / 2, 2));
        }

        [Fact]
        public void NumberFieldsApplyWaitAndCorner()
        {
            Start();
            Click("config://dir?n=1");
            Element("wait").SetAttribute("value", "250");
            Click("config://wait");
            Element("corner").SetAttribute("value", "25");
            Click("config://corner");
            Assert.Equal(250, Module1.flagWait);
            Assert.Equal(25, Module1.flagCorner);
            // The left edge now starts below a 20-pixel corner spacer.
            Bitmap painted = Painted();
            // With the 20-pixel spacer, y = 15 falls inside it and y = 30 below it, on the left
            // edge.
            Assert.False(Red(painted, 2, 15));
            Assert.True(Red(painted, 2, 30));
        }

        [Fact]
        public void TogglesFlipDragAutosaveAndEasy()
        {
            Start();
            // Each toggle command flips its flag, and RunCommand's ShowSettings copies the new
            // value into the page's box.
            Click("config://drag");
            Click("config://autosave");
            Click("config://easy");
            Assert.True(Module1.flagDrag && Module1.flagAutosave && Module1.flagEasy);
            Assert.Equal("True", Box("drag"));
            Assert.Equal("True", Box("autosave"));
            Assert.Equal("True", Box("easy"));
            Click("config://drag");
            Assert.False(Module1.flagDrag);
            Assert.Equal("False", Box("drag"));
        }

        [Fact]
        public void KeyPromptSendsTheKeyOrButtonToThePage()
        {
            Start();
            // The key command disables Form1 and shows Form2 owned by it; Form1 is enabled again
            // when Form2 closes.
            Click("config://key");
            Form2 prompt = form.OwnedForms.OfType<Form2>().Single();
            Assert.True(prompt.Visible);
            Assert.False(form.Enabled);
            // OnKeyDown is protected, so reflection delivers the key press; Keys.A has the value
            // 65, which lands in the key field.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(prompt, new object[] { new KeyEventArgs(Keys.A) });
            Application.DoEvents();
            Assert.Equal("65", Field("key"));
            Assert.True(form.Enabled);
            Assert.Empty(form.OwnedForms.OfType<Form2>());

            Click("config://key");
            prompt = form.OwnedForms.OfType<Form2>().Single();
            // With the control after the browser active, the prompt still finds the browser in
            // Form1's tab order.
            form.ActiveControl = form.Controls.OfType<StatusStrip>().Single();
            // A right click gives 2, the value of Keys.RButton.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(prompt, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0) });
            Application.DoEvents();
            Assert.Equal("2", Field("key"));
            Assert.True(form.Enabled);
        }

        [Fact]
        public void PathDialogPutsTheChosenFileIntoThePage()
        {
            Start();
            string exe = typeof(Form1).Assembly.Location;
            // Once the dialog is open, its file name is typed and Open is pressed.
            Timer choosing = new Timer();
            choosing.Interval = 500;
            choosing.Tick += (sender, e) => {
                // Stopping first makes the tick act only once.
                choosing.Stop();
                ((Control)Private(Dialog, typeof(FileDialog), "fileNameComboBox")).Text = exe;
                ((Button)Private(Dialog, typeof(FileDialog), "openSaveButton")).PerformClick();
            };
            choosing.Start();
            // The assembly's own location is used because it is a file that exists, and the file
            // check empties a name that does not.
            Click("config://path");
            Assert.Equal(exe, Field("path"));
        }

        [Fact]
        public void SaveStoresTheSettings()
        {
            Start();
            // n = 8 toggles Bottom, so 8 is stored as the direction.
            Click("config://dir?n=8");
            Element("wait").SetAttribute("value", "120");
            Click("config://wait");
            Click("config://easy");
            Element("key").SetAttribute("value", "66");
            // key and path are saved from the page fields through GetFormValue, not from flags, so
            // setting the attributes is enough.
            Element("path").SetAttribute("value", "/opt/main.exe");
            Click("config://save");
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SettingsKey)) {
                Assert.Equal(8, key.GetValue("direction"));
                Assert.Equal(120, key.GetValue("wait"));
                // corner and drag were never changed from the zeros that Load read from the empty
                // key.
                Assert.Equal(0, key.GetValue("corner"));
                Assert.Equal(0, key.GetValue("drag"));
                Assert.Equal(1, key.GetValue("easy"));
                Assert.Equal("66", key.GetValue("key"));
                Assert.Equal("/opt/main.exe", key.GetValue("path"));
            }
        }

        [Fact]
        public void QuitClosesTheWindow()
        {
            Start();
            Click("config://quit");
            Stopwatch watch = Stopwatch.StartNew();
            // Messages are pumped for up to five seconds until quit's destruction of the settings
            // window disposes the form.
            while (!form.IsDisposed && watch.ElapsedMilliseconds < 5000) {
                Application.DoEvents();
            }
            // Closing the window is what ends Main's Application.Run.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void NothingStoredStartsFromZero()
        {
            // The static flags are preset to non-zero values to show that Load overwrites them
            // with zeros when nothing is stored, since Stored returns the default when the key is
            // null.
            Module1.flagDirection = 0x1F;
            Module1.flagWait = 9;
            Module1.flagCorner = 9;
            Module1.flagDrag = true;
            Start();
            Assert.Equal(0, Module1.flagDirection);
            Assert.Equal(0, Module1.flagWait);
            Assert.Equal(0, Module1.flagCorner);
            Assert.False(Module1.flagDrag);
            Assert.Equal("False", Box("Left"));
            Assert.Equal("", Field("path"));
        }

        [Fact]
        public void DirTogglesTheGivenBitsAndKeepsBit0x10()
        {
            Module1.flagDirection = 0x13;
            Module1.dir(2);
            Assert.Equal(0x11, Module1.flagDirection);
            Module1.flagDirection = 0x13;
            Module1.dir(4);
            Assert.Equal(0x17, Module1.flagDirection);
            // Bits partly set are all set; bits all set are all cleared.
            Module1.dir(6);
            Assert.Equal(0x11, Module1.flagDirection);
            Module1.dir(6);
            Assert.Equal(0x17, Module1.flagDirection);
        }

        [Fact]
        public void PageHelpersAnswerForMissingNamesAndFlipBoxes()
        {
            Start();
            // A name missing from the page reads as "0" from every getter, and every setter
            // returns false.
            Assert.Equal("0", Module1.GetCheckboxValue(browser, "missing"));
            Assert.Equal("0", Module1.GetTextboxValue(browser, "missing"));
            Assert.Equal("0", Module1.GetFormValue(browser, "missing"));
            Assert.False(Module1.SetCheckbox(browser, "missing", 1));
            Assert.False(Module1.SetTextboxValue(browser, "missing", "1"));
            Assert.False(Module1.SetFormValue(browser, "missing", "1"));
            Assert.Equal("0", Module1.GetCheckboxValue(browser, "easy"));
            // -1 flips the box: unchecked becomes checked, reading "1", and the second call clears
            // it again, reading "False".
            Assert.True(Module1.SetCheckbox(browser, "easy", -1));
            Assert.Equal("1", Module1.GetCheckboxValue(browser, "easy"));
            Module1.SetCheckbox(browser, "easy", -1);
            Assert.Equal("False", Box("easy"));
        }

        [Fact]
        public void CornerSpacersFollowFlagCorner()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey)) {
                // 3 is Left plus Top, so the top-left corner is where both set edges meet.
                key.SetValue("direction", 3);
                key.SetValue("corner", 25);
            }
            Start();
            Bitmap painted = Painted();
            Assert.False(Red(painted, 2, 2));
            Assert.False(Red(painted, 2, 15));
            // Below 5 there are no spacers, and the corner cells stay unpainted.
            Module1.corner(3);
            // corner() is called directly, not through RunCommand, so the overlay must be
            // refreshed by hand.
            Overlay.Refresh();
            painted = Painted();
            Assert.False(Red(painted, 2, 2));
            Assert.True(Red(painted, 2, 15));
            // At 0 a corner cell is painted when either of its edges is set.
            Module1.corner(0);
            Overlay.Refresh();
            Assert.True(Red(Painted(), 2, 2));
        }

        [Fact]
        public void FileOkEmptiesANameThatDoesNotExist()
        {
            Start();
            Dialog.FileName = "/nonexistent/main.exe";
            // OnFileOk is protected, so reflection runs the dialog's file check as pressing Open
            // would.
            typeof(FileDialog).GetMethod("OnFileOk", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Dialog, new object[] { new CancelEventArgs() });
            Assert.Equal("", Dialog.FileName);
            // Only checks that the status text is no longer the version shown at start.
            Assert.NotEqual("Version 3.5.0.0", form.Controls.OfType<StatusStrip>().Single().Items[0].Text);
        }

        [Fact]
        public void KeyPromptClosesAfterItsCountdown()
        {
            Start();
            Click("config://key");
            Form2 prompt = form.OwnedForms.OfType<Form2>().Single();
            Stopwatch watch = Stopwatch.StartNew();
            // Messages are pumped for up to ten seconds; the prompt must close on its own, after
            // more than four.
            while (!prompt.IsDisposed && watch.ElapsedMilliseconds < 10000) {
                Application.DoEvents();
            }
            Assert.True(prompt.IsDisposed);
            Assert.True(watch.ElapsedMilliseconds > 4000);
            Assert.True(form.Enabled);
            // The key field, empty because nothing was stored, stays empty when the prompt times
            // out.
            Assert.Equal("", Field("key"));
        }
    }
}
