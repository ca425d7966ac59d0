/*
 * Drives a PictureButton with simulated mouse events and checks which of its four images it shows.
 * It covers the pointer states, the precedence of Enabled and Checked over the pointer,
 * AutoChecked toggling and the fallback when an image is missing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tortenor.Components;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PictureButtonTests
{
    /// <summary>
    /// Exposes the protected mouse handlers so tests can simulate the pointer without showing a
    /// window.
    /// </summary>
    private class TestButton : PictureButton
    {
        public void Hover() { OnMouseEnter(EventArgs.Empty); }
        public void Out() { OnMouseLeave(EventArgs.Empty); }
        public void Press() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); }
        public void Release() { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); }
    }

    /// <summary>
    /// xUnit builds a new class instance for each test, so every test starts with a fresh,
    /// unchecked, enabled button.
    /// </summary>
    private readonly TestButton button = new TestButton();

    public PictureButtonTests()
    {
        // Four separate bitmaps let Assert.Same tell the states apart.
        button.ImageNormal = new Bitmap(40, 20);
        button.ImageOver = new Bitmap(40, 20);
        button.ImageDown = new Bitmap(40, 20);
        button.ImageUnable = new Bitmap(40, 20);
    }

    [Fact]
    public void ShowsTheImageOfEachState()
    {
        Assert.Equal(new Size(40, 20), button.Size);
        button.Hover();
        Assert.Same(button.ImageOver, button.Image);
        button.Out();
        Assert.Same(button.ImageNormal, button.Image);
        button.Press();
        Assert.Same(button.ImageDown, button.Image);
        button.Release();
        Assert.Same(button.ImageNormal, button.Image);
    }

    [Fact]
    public void DisabledAndCheckedOutrankThePointer()
    {
        button.Enabled = false;
        button.Hover();
        button.Press();
        Assert.Same(button.ImageUnable, button.Image);
        button.Enabled = true;
        // Hover and press while disabled leave no trace: re-enabling shows ImageNormal.
        Assert.Same(button.ImageNormal, button.Image);

        button.Checked = true;
        Assert.Same(button.ImageDown, button.Image);
        button.Hover();
        Assert.Same(button.ImageDown, button.Image);
        button.Release();
        Assert.Same(button.ImageDown, button.Image);
    }

    [Fact]
    public void AutoCheckedTogglesAndMissingImagesFallBack()
    {
        // Each full press and release flips Checked once.
        button.AutoChecked = true;
        button.Press();
        button.Release();
        Assert.True(button.Checked);
        button.Press();
        button.Release();
        Assert.False(button.Checked);

        button.ImageOver = null;
        button.Hover();
        // With no ImageOver, hovering falls back to ImageNormal.
        Assert.Same(button.ImageNormal, button.Image);
    }
}
