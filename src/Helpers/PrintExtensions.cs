namespace Infusion.SyneLin.Helpers
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public static class PrintExtensions
    {
        /// <summary>
        /// Prints the element as it shows on screen, scaled down to fit the page when it is larger,
        /// after the user confirms the print dialog.
        /// </summary>
        public static void PrintScreen(FrameworkElement element)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            double scale = Math.Min(1, Math.Min(dialog.PrintableAreaWidth / element.ActualWidth, dialog.PrintableAreaHeight / element.ActualHeight));
            var page = new Border
            {
                Width = element.ActualWidth * scale,
                Height = element.ActualHeight * scale,
                Background = new VisualBrush(element) { Stretch = Stretch.Uniform }
            };
            var size = new Size(page.Width, page.Height);
            page.Measure(size);
            page.Arrange(new Rect(size));
            dialog.PrintVisual(page, "Infusion");
        }
    }
}
