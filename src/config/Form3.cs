/*
 * Draws a click-through, topmost overlay in which only red bars show: the fuchsia background is
 * the transparency key and the whole form is half opaque. A five-by-five table splits it into
 * 5-pixel outer strips, adjustable spacer rows and columns next to them, and a centre cell. On
 * each cell paint, Module1.flagDirection picks which edges are marked and Module1.flagCorner
 * decides how corners are treated, while Shown adds the transparent extended style so mouse input
 * reaches the windows below.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace config
{
    public class Form3 : Form
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_TRANSPARENT = 0x20;

        private TableLayoutPanel tableLayoutPanel1;
        private IContainer components = null;

        public Form3()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            this.SuspendLayout();
            tableLayoutPanel1.ColumnCount = 5;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 0f));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 5f));
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Enabled = false;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 0f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 0f));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 5f));
            tableLayoutPanel1.Size = new Size(0, 0);
            tableLayoutPanel1.TabIndex = 0;
            tableLayoutPanel1.CellPaint += new TableLayoutCellPaintEventHandler(tableLayoutPanel1_CellPaint);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Fuchsia;
            this.ClientSize = new Size(0, 0);
            this.ControlBox = false;
            this.Controls.Add(tableLayoutPanel1);
            this.Enabled = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.Opacity = 0.5;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Form3";
            this.TopMost = true;
            this.TransparencyKey = Color.Fuchsia;
            this.Shown += new EventHandler(Form3_Shown);
            this.FormClosed += new FormClosedEventHandler(Form3_FormClosed);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Shown, Set style like through glass
        private unsafe void Form3_Shown(object sender, EventArgs e) {
            // Reading the current extended style and OR-ing in WS_EX_TRANSPARENT keeps the layered
            // bit that Opacity and TransparencyKey rely on.
            int exStyle = Module1.GetWindowLongW((HWND__*)this.Handle, GWL_EXSTYLE);
            Module1.SetWindowLongW((HWND__*)this.Handle, GWL_EXSTYLE, exStyle | WS_EX_TRANSPARENT);
        }
        private void Form3_FormClosed(object sender, FormClosedEventArgs e) {
            Owner.RemoveOwnedForm(this);
        }
        private void tableLayoutPanel1_CellPaint(object sender, TableLayoutCellPaintEventArgs e) {
            // Column 0 and 4 in row 2 are the left and right strips, row 0 and 4 in column 2 the
            // top and bottom ones; each is painted only when its TableElem bit is set in
            // flagDirection.
            if (e.Column == 0 && e.Row == 2 && (Module1.flagDirection & (UInt32)TableElem.Left) != 0) {
                Rectangle rect = e.CellBounds;
                e.Graphics.FillRectangle(Brushes.Red, rect);
            }
            if (e.Column == 2 && e.Row == 0 && (Module1.flagDirection & (UInt32)TableElem.Top) != 0) {
                Rectangle rect = e.CellBounds;
                e.Graphics.FillRectangle(Brushes.Red, rect);
            }
            if (e.Column == 4 && e.Row == 2 && (Module1.flagDirection & (UInt32)TableElem.Right) != 0) {
                Rectangle rect = e.CellBounds;
                e.Graphics.FillRectangle(Brushes.Red, rect);
            }
            if (e.Column == 2 && e.Row == 4 && (Module1.flagDirection & (UInt32)TableElem.Bottom) != 0) {
                Rectangle rect = e.CellBounds;
                e.Graphics.FillRectangle(Brushes.Red, rect);
            }
            // With flagCorner of 5 or more the spacers are flagCorner minus 5 wide, so each bar
            // stops flagCorner pixels short of its corner: for 25, spacers are 20 and the gap is 5
            // + 20 = 25. Corner cells stay unpainted here.
            if (Module1.flagCorner >= 5) {
                tableLayoutPanel1.ColumnStyles[1].Width = (float)(Module1.flagCorner - 5);
                tableLayoutPanel1.ColumnStyles[3].Width = (float)(Module1.flagCorner - 5);
                tableLayoutPanel1.RowStyles[1].Height = (float)(Module1.flagCorner - 5);
                tableLayoutPanel1.RowStyles[3].Height = (float)(Module1.flagCorner - 5);
            } else if (Module1.flagCorner > 0){
                tableLayoutPanel1.ColumnStyles[1].Width = 0f;
                tableLayoutPanel1.ColumnStyles[3].Width = 0f;
                tableLayoutPanel1.RowStyles[1].Height = 0f;
                tableLayoutPanel1.RowStyles[3].Height = 0f;
            } else {
                // At zero or below, each corner cell is filled when either adjoining edge is
                // flagged, so flagged bars run right into the corners.
                if (e.Column == 0 && e.Row == 0 && (Module1.flagDirection & ((UInt32)TableElem.Left|(UInt32)TableElem.Top)) != 0) {
                    Rectangle rect = e.CellBounds;
                    e.Graphics.FillRectangle(Brushes.Red, rect);
                }
                if (e.Column == 4 && e.Row == 0 && (Module1.flagDirection & ((UInt32)TableElem.Top|(UInt32)TableElem.Right)) != 0) {
                    Rectangle rect = e.CellBounds;
                    e.Graphics.FillRectangle(Brushes.Red, rect);
                }
                if (e.Column == 4 && e.Row == 4 && (Module1.flagDirection & ((UInt32)TableElem.Right|(UInt32)TableElem.Bottom)) != 0) {
                    Rectangle rect = e.CellBounds;
                    e.Graphics.FillRectangle(Brushes.Red, rect);
                }
                if (e.Column == 0 && e.Row == 4 && (Module1.flagDirection & ((UInt32)TableElem.Left|(UInt32)TableElem.Bottom)) != 0) {
                    Rectangle rect = e.CellBounds;
                    e.Graphics.FillRectangle(Brushes.Red, rect);
                }
                tableLayoutPanel1.ColumnStyles[1].Width = 0f;
                tableLayoutPanel1.ColumnStyles[3].Width = 0f;
                tableLayoutPanel1.RowStyles[1].Height = 0f;
                tableLayoutPanel1.RowStyles[3].Height = 0f;
            }
        }
    }
}
