/*
 * Draws four thumbs centred on the corners of an element and turns thumb drags into new Width and
 * Height values for it. Each thumb carries a direction sign for each axis, so dragging it outward
 * from its corner grows the element and dragging it inward shrinks it. Each side is kept at 10 or
 * more.
 */
namespace Infusion.SyneLin.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Four corner handles around an element (an image in the rich text editor). Dragging a handle
    /// away from the element enlarges it, towards it shrinks it, down to 10 pixels a side.
    /// </summary>
    public class ResizingAdorner : Adorner
    {
        private const double MinimumSize = 10;
        private const double HandleSize = 8;
        /// <summary>
        /// Holds the handles as the adorner's visual children, which the two overrides below expose
        /// to WPF.
        /// </summary>
        private readonly VisualCollection visuals;
        private readonly Thumb topLeft;
        private readonly Thumb topRight;
        private readonly Thumb bottomLeft;
        private readonly Thumb bottomRight;

        public ResizingAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            visuals = new VisualCollection(this);
            topLeft = CreateHandle(Cursors.SizeNWSE, -1, -1);
            topRight = CreateHandle(Cursors.SizeNESW, 1, -1);
            bottomLeft = CreateHandle(Cursors.SizeNESW, -1, 1);
            bottomRight = CreateHandle(Cursors.SizeNWSE, 1, 1);
        }

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double width = AdornedElement.RenderSize.Width;
            double height = AdornedElement.RenderSize.Height;
            // Each handle is centred on its corner: for a 100 by 50 element, the bottom-right
            // handle's top-left sits at 96,46, half outside the element.
            double offset = HandleSize / 2;
            topLeft.Arrange(new Rect(-offset, -offset, HandleSize, HandleSize));
            topRight.Arrange(new Rect(width - offset, -offset, HandleSize, HandleSize));
            bottomLeft.Arrange(new Rect(-offset, height - offset, HandleSize, HandleSize));
            bottomRight.Arrange(new Rect(width - offset, height - offset, HandleSize, HandleSize));
            return finalSize;
        }

        /// <summary>A handle whose horizontal and vertical drags grow the element in the given directions (1 right/down, -1 left/up).</summary>
        private Thumb CreateHandle(Cursor cursor, int horizontal, int vertical)
        {
            var handle = new Thumb { Cursor = cursor, Width = HandleSize, Height = HandleSize, Background = Brushes.SteelBlue, Opacity = 0.7 };
            // The sign flips the drag for left and top handles. Dragging the top-left handle 5
            // pixels left gives a HorizontalChange of -5 and a width change of +5.
            handle.DragDelta += (s, e) => Resize(horizontal * e.HorizontalChange, vertical * e.VerticalChange);
            visuals.Add(handle);
            return handle;
        }

        private void Resize(double widthChange, double heightChange)
        {
            var element = AdornedElement as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // An unset Width or Height is NaN, so the rendered size is used as the starting point.
            double width = double.IsNaN(element.Width) ? element.ActualWidth : element.Width;
            double height = double.IsNaN(element.Height) ? element.ActualHeight : element.Height;
            // For example, a width of 12 with a change of -5 gives 7, which is raised to the
            // 10-pixel minimum.
            element.Width = Math.Max(MinimumSize, width + widthChange);
            element.Height = Math.Max(MinimumSize, height + heightChange);
        }
    }
}
