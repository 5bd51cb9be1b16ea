namespace Infusion.WpfCustomControls
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>A box whose text narrows a list down as it is typed; Escape clears it.</summary>
    public class SearchTextBox : TextBox
    {
        public SearchTextBox()
        {
            MinWidth = 120;
            ToolTip = "Search (Escape clears)";
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && !string.IsNullOrEmpty(Text))
            {
                Clear();
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }
    }
}
