/*
 * A Windows Forms control that shows a 0 to 100 volume as a gradient-filled wedge with a
 * percentage label, and lets the user set it by pressing or dragging with the left mouse button.
 * Mouse input maps the X position to a percentage and stores it through Volume, which repaints,
 * then raises VolumeChanged. Setting Volume from code repaints but raises no event.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MP3Player
{
    public class VolumeControl : UserControl
    {
        public VolumeControl()
        {
            InitializeComponent();

            SetStyle(ControlStyles.UserPaint | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "VolumeControl";
            this.Size = new System.Drawing.Size(74, 21);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.VolumeControl_Paint);
            this.ResumeLayout(false);
        }

        void VolumeControl_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            g.SmoothingMode = SmoothingMode.AntiAlias;

            // fillX runs from 10 at 0% to Width-4 at 100%, and fillY rises from Height-4 to 2; at
            // width 74 and Volume 50, fillX is 10 + 60 * 0.5 = 40.
            float fillX = 10 + (this.Width - 14) * (Volume / 100f);
            float fillY = 2 + (this.Height - 6) * (1 - (Volume / 100f));

            PointF[] pfStrengthPoly = new PointF[4];
            // The corners are bottom-left, bottom at the fill, top at the fill, and left just
            // above the bottom, which gives the wedge its sloped top.
            pfStrengthPoly[0] = new PointF(10, this.Height - 2);
            pfStrengthPoly[1] = new PointF(fillX, this.Height - 2);
            pfStrengthPoly[2] = new PointF(fillX, fillY);
            pfStrengthPoly[3] = new PointF(10, this.Height - 4);

            using (LinearGradientBrush brush = new LinearGradientBrush(new PointF(10, this.Height - 2), new PointF(this.Width - 4, this.Height - 2), Color.Red, Color.Green))
            {
                Color[] colorBlend = { Color.LightGreen, Color.Gold, Color.Red };
                // The gradient spans the full track, so a point's colour depends on where it sits
                // on the track, not on the current volume: green up to gold at 80%, then red.
                float[] positionBlend = { 0, 0.8f, 1 };
                ColorBlend cb = new ColorBlend();
                cb.Colors = colorBlend;
                cb.Positions = positionBlend;
                brush.InterpolationColors = cb;

                g.FillPolygon(brush, pfStrengthPoly);
            }

            // The array is reused with the fill corners moved to the track's far end, so the
            // outline frames the whole wedge and not just the filled part.
            pfStrengthPoly[1] = new PointF(this.Width - 4, this.Height - 2);
            pfStrengthPoly[2] = new PointF(this.Width - 4, 2);

            using (Pen p = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight)) { LineJoin = LineJoin.Round })
            {
                g.DrawLines(p, new[] { pfStrengthPoly[0], pfStrengthPoly[1], pfStrengthPoly[2] });
            }
            using (Pen p = new Pen(Color.FromKnownColor(KnownColor.ControlDark)) { LineJoin = LineJoin.Round })
            {
                g.DrawLines(p, new[] { pfStrengthPoly[2], pfStrengthPoly[3], pfStrengthPoly[0] });
            }

            TextRenderer.DrawText(g, _volume.ToString() + "%", Font, new Point(0, 0), Color.FromKnownColor(KnownColor.ControlDark));
        }

        public event EventHandler<EventArgs> VolumeChanged;

        private int _volume;
        public int Volume
        {
            get
            {
                return _volume;
            }
            set
            {
                _volume = value;
                this.Invalidate();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // This inverts the fillX mapping: at width 74, a click at X 40 gives 100 * 30 / 60
                // = 50. Presses outside the track are clamped to 0..100.
                int volume = (int)(100f * (e.X - 10) / (this.Width - 14));
                volume = Math.Max(volume, 0);
                volume = Math.Min(volume, 100);
                Volume = volume;
                // The event fires on every left-button move, even when the value has not changed.
                RaiseVolumeChangedEvent();
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A press is treated as a move, so a single click sets the volume.
            OnMouseMove(e);
        }

        protected virtual void RaiseVolumeChangedEvent()
        {
            EventHandler<EventArgs> handler = VolumeChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
    }
}
