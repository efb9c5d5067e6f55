/*
 * Builds the main settings window: a web browser fills the form, a status strip below it holds a
 * label that starts with a version text, and a file dialog offers only .exe files and reports a
 * bad pick through that label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using Microsoft.Win32;

namespace config
{
    public partial class Form1 : Form
    {
        private WebBrowser webBrowser1;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private OpenFileDialog openFileDialog1;
        private IContainer components = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            webBrowser1 = new WebBrowser();
            statusStrip1 = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            openFileDialog1 = new OpenFileDialog();
            statusStrip1.SuspendLayout();
            this.SuspendLayout();
            webBrowser1.Dock = DockStyle.Fill;
            webBrowser1.IsWebBrowserContextMenuEnabled = false;
            webBrowser1.Location = new Point(0, 0);
            webBrowser1.MinimumSize = new Size(20, 20);
            webBrowser1.Name = "webBrowser1";
            webBrowser1.Size = new Size(792, 566);
            webBrowser1.TabIndex = 0;
            webBrowser1.Url = new Uri("about:blank", UriKind.Absolute);
            webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(webBrowser1_Navigating);
            webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
            statusStrip1.Items.AddRange(new ToolStripItem[] { toolStripStatusLabel1 });
            statusStrip1.Location = new Point(0, 544);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(792, 22);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            toolStripStatusLabel1.Size = new Size(78, 17);
            toolStripStatusLabel1.Text = "Version 3.5.0.0";
            openFileDialog1.DefaultExt = "exe";
            openFileDialog1.Filter = "実行ファイル|*.exe";
            openFileDialog1.Title = "カベナシを選択";
            openFileDialog1.FileOk += new CancelEventHandler(openFileDialog1_FileOk);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(792, 566);
            this.Controls.Add(statusStrip1);
            this.Controls.Add(webBrowser1);
            this.Name = "Form1";
            this.Text = "カベナシ設定ツール";
            this.Load += new EventHandler(Form1_Load);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
        }
        private void openFileDialog1_FileOk(object sender, CancelEventArgs e) {
            // A chosen path that does not exist leaves FileName empty and swaps the status text
            // for a request to give the path.
            if (!File.Exists(openFileDialog1.FileName)) {
                openFileDialog1.FileName = string.Empty;
                toolStripStatusLabel1.Text = "カベナシのパスを指定してください";
            }
        }
    }
}
