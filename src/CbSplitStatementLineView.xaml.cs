/*
 * Code-behind for a WPF user control that makes the Return key in SplitBox move keyboard focus to
 * the next element, like Tab.
 */
using Infusion.WpfCustomControls;
using System.Windows;
using Cinch;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Controls.Input;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for CbSplitStatementLineView.xaml
    /// </summary>
    public partial class CbSplitStatementLineView : InfUserControl
    {
        public CbSplitStatementLineView()
        {
            this.InitializeComponent();
            // Subscribed after InitializeComponent, since SplitBox only exists once the XAML has
            // been loaded.
            this.SplitBox.PreviewKeyDown += new KeyEventHandler(SplitBox_PreviewKeyDown);
        }

        /// <summary>
        /// Preview events tunnel, so this sees Return before SplitBox itself handles the key.
        /// </summary>
        void SplitBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Other keys pass through untouched; Return moves focus from whichever element has
            // keyboard focus to the next one in tab order.
            if (e.Key == Key.Return)
            {
                (Keyboard.FocusedElement as FrameworkElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void editor_KeyDown(object sender, KeyEventArgs e)
        {
        }

    }
}
