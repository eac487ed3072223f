/*
 * Draws a horizontal track bar with the visual styles renderer and maps mouse input onto a long
 * Value between Min and Max. Pressing, dragging with the left button or releasing turns the
 * cursor's x position into a value, assigns it to Value and then raises Scroll. Value raises
 * ValueChanged and moves the thumb. The track rectangle, thumb rectangle and thumb state are
 * cached in properties that repaint only when they change, and OnPaint just draws what they hold.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

namespace MP3Player
{
    /// <summary>
    /// Makes Value the property used for simple data binding.
    /// </summary>
    [System.ComponentModel.DefaultBindingProperty("Value")]
    public class Slider : System.Windows.Forms.UserControl
    {
        // Struct: Track rectangle on screen (where slider can move)
        private Rectangle _trackRectangle = new Rectangle();

        // Struct: Thumb rectangle on screen (the little button that is dragged)
        private Rectangle _thumbRectangle = new Rectangle();

        // Instances
        private long _value;
        private long _min;
        private long _max;
        /// <summary>
        /// Set to Hot while the cursor hovers over the thumb, Pressed after a click lands on it,
        /// and Normal otherwise; OnPaint draws Disabled instead whenever the control is disabled.
        /// </summary>
        private TrackBarThumbState _thumbState;

        #region Event Stuff
        /// <summary>
        /// Hides the inherited Scroll event. OnScroll raises this one, always with ThumbTrack and a
        /// new value of 0, so handlers must read Value instead.
        /// </summary>
        public event ScrollEventHandler Scroll;
        public event EventHandler ValueChanged;
        #endregion

        #region Constructors / Destructors
        /// <summary>
        /// Max starts at 10 while Min and Value start at 0, giving a range of 0 to 10.
        /// </summary>
        public Slider()
        {
            // Needed for Win Form Designer support
            InitializeComponent();

            // Enable custom painting and mouse handling
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.UserMouse | ControlStyles.SupportsTransparentBackColor, true);

            // Apply control styles
            this.UpdateStyles();

            // Set defaults
            _max = 10;
        }
        #endregion

        #region Methods

        // Get the rectangle for the thumb Rectangle
        private Rectangle GetThumbRectangle()
        {
            int _top = this.Height / 2;
            // The left edge is 2 plus the fraction Value / Max of Width minus 14. With Width 114,
            // Value 5 and Max 10 it sits at 2 + 100 * 0.5 = 52, and the 10 by 20 thumb is centred
            // vertically on Height / 2.
            return new Rectangle(new Point((int)(2.0 + ((this.Width - 14) * ((double)_value / _max))), _top - 10), new Size(10, 20));
        }

        // Get the track rectangle on screen (where slider can move)
        private Rectangle GetTrackRectangle()
        {
            int _top = this.Height / 2;
            // The track is inset 5 pixels on each side and is 4 pixels tall, which is the same 5
            // pixel margin SetValue uses to map x back to a value.
            return new Rectangle(5, _top - 2, this.Width - 10, 4);
        }
        #endregion

        #region Rendering

        // OnPaint
        protected override void OnPaint(PaintEventArgs e)
        {
            // Not supported ?
            if (!TrackBarRenderer.IsSupported)
                return;

            // Draw track
            TrackBarRenderer.DrawHorizontalTrack(e.Graphics, this.trackRectangle);

            // Draw thumb depending on state
            if (this.Enabled)
                TrackBarRenderer.DrawHorizontalThumb(e.Graphics, this.thumbRectangle,
                    this.thumbState);
            else
                TrackBarRenderer.DrawHorizontalThumb(e.Graphics, this.thumbRectangle, TrackBarThumbState.Disabled);
        }
        #endregion

        #region Events
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Set value
            this.SetValue(e);

            // Trigger scroll event
            this.OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, 0));

            // SetValue has already moved the thumb toward the click, so this test is made against
            // the thumb's new position.
            if (this.thumbRectangle.Contains(e.Location))
            {
                this.thumbState = System.Windows.Forms.VisualStyles.TrackBarThumbState.Pressed;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Not supported ?
            if (!TrackBarRenderer.IsSupported)
                return;

            // Set value
            this.SetValue(e);

            // Trigger scroll event
            this.OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, 0));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Not supported ?
            if (!TrackBarRenderer.IsSupported)
                return;

            // Left button down ?
            if ((e.Button & MouseButtons.Left) != 0)
            {
                // Set value
                this.SetValue(e);

                // Trigger scroll event
                this.OnScroll(new ScrollEventArgs(ScrollEventType.ThumbTrack, 0));
            }

            else
            {
                // Without the left button held, movement only updates the hover highlight.
                this.thumbState = this.thumbRectangle.Contains(e.Location) ? 
                    System.Windows.Forms.VisualStyles.TrackBarThumbState.Hot : 
                    System.Windows.Forms.VisualStyles.TrackBarThumbState.Normal;
            }
        }

        private void SetValue(MouseEventArgs e)
        {
            // Calculate value
            double newValue = ((e.X - 5) / (double)(this.Width - 10) * ((double)this.Max - (double)this.Min)) + this.Min;

            // Ensure value is within bounds
            if (newValue < this.Min)
                newValue = this.Min;
            // Clamping makes drags past either end stick at Min or Max. When Min is not below Max,
            // the result is replaced by Min.
            if (newValue > this.Max)
                newValue = this.Max;

            // Empty range ?
            if (!(this.Min < this.Max))
                newValue = this.Min;
            
            // Subtracting 0.5 before Math.Ceiling rounds to the nearest integer with halves going
            // down. With Width 110, Min 0 and Max 10, x = 55 gives 5.0 and stays 5, while x = 50
            // gives 4.5 and becomes 4.
            this.Value = (long)Math.Ceiling(newValue - 0.5);
        }

        /// <summary>
        /// Both rectangles depend on the control's size, so they are recomputed here; until the
        /// first resize the track rectangle is empty.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            // Recalculate tracker and thumb
            this.trackRectangle = this.GetTrackRectangle();
            this.thumbRectangle = this.GetThumbRectangle();

            // Base
            base.OnResize(e);
        }
        #endregion

        #region Dynamic Props (recalculate on make invalidates)
        /// <summary>
        /// These cached drawing properties call Invalidate only when the new value differs, so
        /// repeated mouse moves to the same spot cause no redraw.
        /// </summary>
        private Rectangle trackRectangle
        {
            get
            {
                return _trackRectangle;
            }
            set
            {
                // Equal ?
                if (_trackRectangle == value)
                    return;

                // Save
                _trackRectangle = value;

                // Redraw
                Invalidate();
            }
        }
        private Rectangle thumbRectangle
        {
            get
            {
                return _thumbRectangle;
            }
            set
            {
                // Equal ?
                if (_thumbRectangle == value)
                    return;

                // Save
                _thumbRectangle = value;

                // Redraw
                Invalidate();
            }
        }
        private TrackBarThumbState thumbState
        {
            get
            {
                return _thumbState;
            }
            set
            {
                // Equal ?
                if (_thumbState == value)
                    return;

                // Save
                _thumbState = value;

                // Redraw
                Invalidate();
            }
        }
        #endregion

        // Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Slider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DoubleBuffered = true;
            this.Name = "Slider";
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties
        public long Value
        {
            get
            {
                return _value;
            }

            // An unchanged value returns without raising ValueChanged, and a value outside Min to
            // Max throws. ValueChanged fires before the thumb rectangle is recomputed.
            set
            {
                // Equal ?
                if (_value == value)
                    return;

                // Set value
                if ((value < _min) || (value > _max))
                    throw new ArgumentException("Value must be >= Min and <= Max");

                // Save
                _value = value;

                // Changed event
                this.OnValueChanged(new EventArgs());

                // Recalculate thumb
                this.thumbRectangle = this.GetThumbRectangle();
            }
        }
        public long Min
        {
            get
            {
                return _min;
            }

            // Min and Max are stored without checking them against each other or against the
            // current Value, and only the thumb is recomputed.
            set
            {
                // Equal ?
                if (_min == value)
                    return;

                // Save
                _min = value;

                // Recalculate thumb
                this.thumbRectangle = this.GetThumbRectangle();
            }
        }
        public long Max
        {
            get
            {
                return _max;
            }

            set
            {
                // Equal ?
                if (_max == value)
                    return;

                // Save
                _max = value;

                // Recalculate thumb
                this.thumbRectangle = this.GetThumbRectangle();
            }
        }

        #endregion

        #region Overriden Events

        /// <summary>
        /// Overrides the base handler without calling it, so only this class's Scroll event is
        /// raised.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            if (this.Scroll != null)
                this.Scroll(this, se);
        }

        /// <summary>
        /// Raised by the Value setter for every real change, whether it comes from the mouse or
        /// from code.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (this.ValueChanged != null)
                this.ValueChanged(this, e);
        }

        #endregion
    }
}
