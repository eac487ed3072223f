/*
 * Drives Slider, VolumeControl and DockControl without a window system by calling their protected
 * handlers through reflection. The tests then check values, event counts and sizes, and sample
 * pixels from an offscreen rendering. Mouse always reports y = 10 and one click, so only the x
 * coordinate and the button vary between calls.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using MP3Player;
using Xunit;

public class ControlTests
{
    // Stands in for the window system: runs a control's own event handler.
    static void Raise(Control control, string handler, EventArgs e)
    {
        // Invoke dispatches virtually, so the control's own override of the handler runs, just as
        // when the window system raises it.
        control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
    }

    static void Mouse(Control control, string handler, int x, MouseButtons button = MouseButtons.Left)
    {
        Raise(control, handler, new MouseEventArgs(button, 1, x, 10, 0));
    }

    static Bitmap Draw(Control control)
    {
        // DrawToBitmap renders the control at its own size without showing a form, so its pixels
        // can be sampled.
        var bitmap = new Bitmap(control.Width, control.Height);
        control.DrawToBitmap(bitmap, new Rectangle(0, 0, control.Width, control.Height));
        return bitmap;
    }

    [Fact]
    public void Slider_ClickAndDragSetRoundedValueWithinMinMaxAndDraw()
    {
        var slider = new Slider { Width = 110, Height = 30, Max = 10 };
        int scrolls = 0, changes = 0;
        slider.Scroll += (s, e) => scrolls++;
        slider.ValueChanged += (s, e) => changes++;

        Mouse(slider, "OnMouseDown", 30); // 25 of 100 track pixels: 2.5, halves go down
        Assert.Equal(2, slider.Value);
        Assert.Equal(1, scrolls);
        Assert.Equal(1, changes);

        // x = 500 lies far past the track's right end, so the value clamps to Max, 10.
        Mouse(slider, "OnMouseMove", 500);
        Assert.Equal(10, slider.Value);
        slider.Min = 4;
        // The release left of the track clamps to the Min just set, 4, and each of down, move and
        // up counts as one Scroll, giving 3.
        Mouse(slider, "OnMouseUp", -50);
        Assert.Equal(4, slider.Value);
        Assert.Equal(3, scrolls);

        using (var bitmap = Draw(slider))
        {
            // The thumb sits at the left end for Value 4 of 4..10, the track runs on to the right.
            Assert.NotEqual(bitmap.GetPixel(1, 1), bitmap.GetPixel(6, 15));
            Assert.NotEqual(bitmap.GetPixel(1, 1), bitmap.GetPixel(90, 15));
        }
    }

    [Fact]
    public void Slider_ValueIsCheckedAgainstTheNewValue()
    {
        var slider = new Slider { Max = 10 };
        slider.Min = 5;
        // Min is set after Max, and 7 lies inside 5..10. Then -3 and 11 fall outside and throw,
        // and the failed sets leave 7 in place.
        slider.Value = 7;
        Assert.Equal(7, slider.Value);
        Assert.Throws<ArgumentException>(() => slider.Value = -3);
        Assert.Throws<ArgumentException>(() => slider.Value = 11);
        Assert.Equal(7, slider.Value);
    }

    [Fact]
    public void VolumeControl_ClickAndDragSetVolumeWithin0To100AndDraw()
    {
        var volume = new VolumeControl { Width = 74, Height = 21 };
        int changes = 0;
        volume.VolumeChanged += (s, e) => changes++;

        // x = 40 on a 74-pixel-wide control gives 50. A drag past either end clamps to 100 and to
        // 0, and a move with no button held changes nothing. So only the three left-button events
        // raise VolumeChanged.
        Mouse(volume, "OnMouseDown", 40);
        Assert.Equal(50, volume.Volume);
        Mouse(volume, "OnMouseMove", 1000);
        Assert.Equal(100, volume.Volume);
        Mouse(volume, "OnMouseMove", -5);
        Assert.Equal(0, volume.Volume);
        Mouse(volume, "OnMouseMove", 40, MouseButtons.None);
        Assert.Equal(0, volume.Volume);
        Assert.Equal(3, changes);

        // Clicking at 40 again restores 50, so the drawing shows a wedge filled halfway.
        Mouse(volume, "OnMouseDown", 40);
        using (var bitmap = Draw(volume))
        {
            // Inside the filled half of the wedge, and the same height past the fill.
            Assert.NotEqual(bitmap.GetPixel(60, 17), bitmap.GetPixel(30, 17));
        }
    }

    [Fact]
    public void DockControl_ChildFillsCloseCollapsesAndExpandRestores()
    {
        var dock = new DockControl { Width = 300, Height = 100 };
        var list = new ListBox();
        dock.Controls.Add(list);
        Assert.Equal(DockStyle.Fill, list.Dock);
        // Controls[0] is the dock's close button, not the list. It keeps DockStyle.None and sits
        // at x = 284, 16 pixels in from the 300-pixel right edge.
        var close = dock.Controls[0];
        Assert.Equal(DockStyle.None, close.Dock);
        Assert.Equal(284, close.Left);

        // Clicking the close button collapses the dock to zero width. Expand brings back the 300
        // it had, and a double-click on the dock itself collapses it the same way.
        Mouse(close, "OnMouseClick", 5);
        Assert.Equal(0, dock.Width);
        dock.Expand();
        Assert.Equal(300, dock.Width);

        Raise(dock, "OnDoubleClick", EventArgs.Empty);
        Assert.Equal(0, dock.Width);
        dock.Expand();
        Assert.Equal(300, dock.Width);
    }
}
