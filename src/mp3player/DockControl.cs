/*
 * A GroupBox that fills itself with each added child except a small close label pinned to its
 * top-right corner. Clicking that label or double-clicking the box remembers the current width and
 * collapses the box to zero width. Expand restores the remembered width. The Resize handler keeps
 * that width current and moves the label so it stays at the right edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MP3Player
{
    public class DockControl : GroupBox
    {
        private System.ComponentModel.IContainer components = null;

        private Label _closeButton;
        private int _oldWidth;

        public DockControl()
        {
            InitializeComponent();
            
            _closeButton = new Label();  
            _closeButton.Text = "r";
            _closeButton.Font = new System.Drawing.Font("Marlett", 6);
            _closeButton.Width = 16;
            _closeButton.Height = 16;
            _closeButton.TextAlign = ContentAlignment.MiddleRight;
            _closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _closeButton.Padding = new Padding(0);
            _closeButton.FlatStyle = FlatStyle.Flat;
            _closeButton.MouseClick += new MouseEventHandler(OnCloseButtonClick);
            this.Controls.Add(_closeButton);
        }

        private void DockControl_DoubleClick(object sender, EventArgs e)
        {
            _oldWidth = this.Width;
            this.Width = 0;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // The close label is left out so it keeps its fixed 16 by 16 size instead of filling
            // the box.
            if(e.Control != _closeButton)
                e.Control.Dock = DockStyle.Fill;
            base.OnControlAdded(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // base.OnPaint is not called, so only the caption text is drawn, at the top-left
            // corner.
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Point(0, 0), this.ForeColor);
        }

        void OnCloseButtonClick(object sender, MouseEventArgs e)
        {
            _oldWidth = this.Width;
            this.Width = 0;
        }

        public void Expand()
        {
            this.Width = _oldWidth;
        }

        private void DockControl_Resize(object sender, EventArgs e)
        {
            // A zero width is not stored, so collapsing keeps the last nonzero width for Expand;
            // for example, widths of 200 then 0 leave _oldWidth at 200.
            if (this.Width != 0) _oldWidth = this.Width;
            _closeButton.Left = this.Width - _closeButton.Width;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DockControl
            // 
            this.DoubleClick += new EventHandler(DockControl_DoubleClick);
            this.Resize += new EventHandler(DockControl_Resize);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
