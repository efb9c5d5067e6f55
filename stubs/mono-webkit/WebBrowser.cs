// Stand-in for the HTML engine that Mono's WebBrowser loads when MONO_BROWSER_ENGINE=webkit, since
// Mono's own engine needs Gecko, which these machines lack. It is no browser: it reads a page's plain
// HTML, shows its text fields, check boxes, links and text as Windows Forms controls in page order,
// and runs its scripts in Jint. What the settings tool does not use throws NotSupportedException.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jint;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

#pragma warning disable 67

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        // A comment, a script, a tag or a piece of text, in page order.
        private static readonly Regex Token = new Regex(
            @"<!--.*?-->|<script[^>]*>(?<script>.*?)</script>|<(?<end>/?)(?<tag>\w+)(?<attributes>[^>]*)>|(?<text>[^<]+)",
            RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Attribute = new Regex(
            @"(?<name>[\w-]+)(\s*=\s*(""(?<value>[^""]*)""|'(?<value>[^']*)'|(?<value>[^\s>]+)))?");
        // The tags that start a new line.
        private static readonly Regex Block = new Regex(@"^(br|p|div|h\d|li|tr|table|form)$");

        private Control host;
        private FlowLayoutPanel page;
        private Document document;
        private Engine script;

        public bool Load(IntPtr handle, int width, int height)
        {
            host = Control.FromHandle(handle);
            page = new FlowLayoutPanel();
            page.Dock = DockStyle.Fill;
            page.AutoScroll = true;
            host.Controls.Add(page);
            return true;
        }

        public void Go(string url)
        {
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
            if (url.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase)) {
                script.Execute(url.Substring("javascript:".Length));
            } else if (url == "about:blank") {
                Show("", url);
            } else if (new Uri(url).IsFile) {
                Show(File.ReadAllText(new Uri(url).LocalPath, Encoding.UTF8), url);
            }
            // A javascript: URL or one of another scheme leaves the page as it is.
            Loaded();
        }

        // Mono's WebBrowser forgets its document when a navigation starts or the page is reloaded,
        // until the page is reported loaded.
        private void Loaded()
        {
            LoadCommited?.Invoke(this, new LoadCommitedEventArgs(document.Url));
            LoadFinished?.Invoke(this, new LoadFinishedEventArgs(document.Url));
        }

        private void Show(string html, string url)
        {
            document = new Document(url);
            script = new Engine().SetValue("document", document);
            StringBuilder scripts = new StringBuilder();
            Element link = null;
            page.SuspendLayout();
            page.Controls.Clear();
            foreach (Match token in Token.Matches(html)) {
                string tag = token.Groups["tag"].Value.ToLowerInvariant();
                if (token.Groups["script"].Success) {
                    scripts.AppendLine(token.Groups["script"].Value);
                } else if (Block.IsMatch(tag) && page.Controls.Count > 0) {
                    page.SetFlowBreak(page.Controls[page.Controls.Count - 1], true);
                }
                if (token.Groups["end"].Value == "/") {
                    if (tag == "a") {
                        link = null;
                    }
                } else if (tag != "") {
                    Element element = new Element(tag);
                    foreach (Match attribute in Attribute.Matches(token.Groups["attributes"].Value)) {
                        element.attributes[attribute.Groups["name"].Value.ToLowerInvariant()] =
                            WebUtility.HtmlDecode(attribute.Groups["value"].Value);
                    }
                    document.root.all.Add(element);
                    if (tag == "a") {
                        link = element;
                    } else if (tag == "input") {
                        page.Controls.Add(element.Input());
                    }
                } else if (token.Groups["text"].Value.Trim() != "") {
                    page.Controls.Add(Text(WebUtility.HtmlDecode(token.Groups["text"].Value.Trim()), link));
                }
            }
            page.ResumeLayout();
            script.Execute(scripts.ToString());
        }

        private Control Text(string text, Element link)
        {
            if (link == null) {
                Label label = new Label();
                label.Text = text;
                label.AutoSize = true;
                return label;
            }
            LinkLabel linkLabel = new LinkLabel();
            linkLabel.Text = text;
            linkLabel.AutoSize = true;
            linkLabel.Links[0].LinkData = link.GetAttribute("href");
            linkLabel.LinkClicked += (sender, e) => {
                // The focus goes back to the WebBrowser control, as with IE's window.
                host.Focus();
                Go((string)e.Link.LinkData);
            };
            return linkLabel;
        }

        public IDocument Document => document;
        public INavigation Navigation => this;

        public void Resize(int width, int height) { }
        public void Activate() { }
        public void Deactivate() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Shutdown() { }
        // Mono reloads the page whenever the control is enabled or disabled: the page stays as it is.
        public void Reload(ReloadOption option) => Loaded();

        private static NotSupportedException NotSupported() => new NotSupportedException();

        public void ExecuteScript(string script) => throw NotSupported();
        public void Render(byte[] data) => throw NotSupported();
        public void Render(string html) => throw NotSupported();
        public void Render(string html, string uri, string contentType) => throw NotSupported();
        public bool Initialized => throw NotSupported();
        public bool Offline { get => throw NotSupported(); set => throw NotSupported(); }
        public IWindow Window => throw NotSupported();
        public bool Back() => throw NotSupported();
        public bool Forward() => throw NotSupported();
        public void Go(int index) => throw NotSupported();
        public void Go(int index, bool relative) => throw NotSupported();
        public void Go(string url, LoadFlags flags) => throw NotSupported();
        public void Home() => throw NotSupported();
        public void Reload() => throw NotSupported();
        public void Stop() => throw NotSupported();
        public bool CanGoBack => throw NotSupported();
        public bool CanGoForward => throw NotSupported();
        public int HistoryCount => throw NotSupported();

        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown,
            MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event LoadStartedEventHandler LoadStarted;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;
    }
}
