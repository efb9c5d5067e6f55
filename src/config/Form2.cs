/*
 * Shows a small prompt that waits for one key or mouse press, forwards it as a virtual-key number
 * to a script function in the owner's web browser, and then closes, or closes on its own after a
 * countdown. The label doubles as the countdown store, lowered once a second by the timer. Owner
 * must be set before the form is shown, because the input and close handlers all reach through it,
 * and closing re-enables the owner and detaches from it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace config
{
    public class Form2 : Form
    {
        private Timer timer1;
        private Label label1;
        private IContainer components;

        public Form2()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new Container();
            timer1 = new Timer(components);
            label1 = new Label();
            this.SuspendLayout();
            timer1.Enabled = true;
            timer1.Interval = 1000;
            timer1.Tick += new EventHandler(timer1_Tick);
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.Location = new Point(94, 34);
            label1.Name = "label1";
            label1.Size = new Size(11, 12);
            label1.TabIndex = 0;
            label1.Text = "5";
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(227, 93);
            this.Controls.Add(label1);
            this.Name = "Form2";
            this.Text = "キーを入力してください";
            this.FormClosed += new FormClosedEventHandler(Form2_FormClosed);
            this.MouseDown += new MouseEventHandler(Form2_MouseDown);
            this.KeyDown += new KeyEventHandler(Form2_KeyDown);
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

        // Timer for time out
        private void timer1_Tick(object sender, EventArgs e)
        {
            int remain;
            // The label text is the only counter; if it cannot be parsed, remain is 0 and the form
            // closes. Starting from "5", ticks show 4, 3, 2, 1, 0 and the sixth tick closes, about
            // six seconds in.
            int.TryParse(label1.Text, out remain);
            if (remain <= 0) {
                this.Close();
            } else {
                --remain;
                label1.Text = remain.ToString();
            }
        }
        // Key down, get key as Virtual-Key value.
        private void Form2_KeyDown(object sender, KeyEventArgs e)
        {
            Control wb = null;
            wb = Owner.ActiveControl;
            // Walks the owner's tab order from its active control, wrapping to the first control
            // at the end, and stops only at a WebBrowser.
            while (wb.GetType().FullName != "System.Windows.Forms.WebBrowser") {
                wb = Owner.GetNextControl(wb, true) ?? Owner.GetNextControl(null, true);
            }
            // Keys.A (65), for example, becomes the URL javascript:keyRecieve(65).
            Byte keycode = (Byte)e.KeyCode;
            ((WebBrowser)wb).Navigate("javascript:keyRecieve(" + keycode + ")");
            this.Close();
        }
        private void Form2_FormClosed(object sender, FormClosedEventArgs e)
        {
            Owner.Enabled = true;
            Owner.RemoveOwnedForm(this);
        }
        private void Form2_MouseDown(object sender, MouseEventArgs e)
        {
            Control wb = null;
            string buttonStr = null;
            // These strings are the Windows virtual-key codes of the mouse buttons, so the script
            // receives mouse and keyboard input through one function.
            if (e.Button == MouseButtons.Left) {
                buttonStr = "01";
            } else if (e.Button == MouseButtons.Right) {
                buttonStr = "02";
            } else if (e.Button == MouseButtons.Middle) {
                buttonStr = "04";
            } else if (e.Button == MouseButtons.XButton1) {
                buttonStr = "05";
            } else if (e.Button == MouseButtons.XButton2) {
                buttonStr = "06";
            } else {
                buttonStr = "00";
            }
            wb = Owner.ActiveControl;
            while (wb.GetType().FullName != "System.Windows.Forms.WebBrowser") {
                wb = Owner.GetNextControl(wb, true) ?? Owner.GetNextControl(null, true);
            }
            ((WebBrowser)wb).Navigate("javascript:keyRecieve(" + buttonStr + ")");
            this.Close();
        }
    }
}
