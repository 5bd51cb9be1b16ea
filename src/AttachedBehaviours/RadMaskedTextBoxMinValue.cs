/*
 * Keeps an enabled RadMaskedTextBox from holding a negative or, after an erase, a blank value by
 * putting "0" in its place. The IsEnabled attached property hooks two handlers on the box. The key
 * handler raises a flag on Backspace or Delete and clears negatives on Return. The value handler
 * reads and clears that flag on the next value change.
 */
namespace Infusion.SyneLin.AttachedBehaviours
{
    using System.Windows;
    using System.Windows.Input;
    using Telerik.Windows;
    using Telerik.Windows.Controls;

    public static class RadMaskedTextBoxMinValue
    {
        #region properties

        /// <summary>
        /// Identifies the IsEnabled attached property.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(RadMaskedTextBoxMinValue),
            new UIPropertyMetadata(false, OnEnabledStateChanged));
        
        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="source"> </param>
        /// <returns>
        /// 	<c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </returns>
        public static bool GetIsEnabled(DependencyObject source)
        {
            return (bool)source.GetValue(IsEnabledProperty);
        }
        
        /// <summary>
        /// Sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <param name="source"> </param>
        /// <param name="value"> </param>
        public static void SetIsEnabled(DependencyObject source, bool value)
        {
            source.SetValue(IsEnabledProperty, value);
        }

        #endregion

        /// <summary>
        /// Called when [control enabled state changed].
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        private static void OnEnabledStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tb = sender as RadMaskedTextBox;
            if (tb == null) return;

            // Detaching first means the handlers are never attached twice, and a change to false
            // leaves them detached.
            tb.ValueChanged -= tb_ValueChanged;
            tb.PreviewKeyDown -= tb_PreviewKeyDown;

            // Only a real true value enables the behaviour; false or anything else leaves the box
            // unhooked.
            var controlEnabled = e.NewValue != null && e.NewValue.GetType() == typeof(bool) && (bool)e.NewValue;

            if (controlEnabled)
            {
                tb.ValueChanged += tb_ValueChanged;
                tb.PreviewKeyDown += tb_PreviewKeyDown;
            }
        }

        /// <summary>
        /// Return also catches a negative value still showing when the user confirms, not only one
        /// caught by a value change.
        /// </summary>
        private static void tb_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == Key.Back || e.Key == Key.Delete)
                replaceZero = true;

            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                if(((RadMaskedTextBox)sender).Value != null && ((RadMaskedTextBox)sender).Value.ToString().Contains("-"))
                {
                    ((RadMaskedTextBox)sender).Value = "0";
                    ((RadMaskedTextBox)sender).SelectionStart = 0;
                    ((RadMaskedTextBox)sender).SelectionLength = 1;
                }

                replaceZero = false;
            }
        }

        /// <summary>
        /// A single static flag shared by every enabled box; it is raised by Backspace or Delete
        /// and lasts for just one value change.
        /// </summary>
        private static bool replaceZero = false; 

        private static void tb_ValueChanged(object sender, RadRoutedEventArgs e)
        {
            bool replaceValue = false;

            // Example: a box holds "5" and the user presses Backspace, so the value turns blank
            // while the flag is set, and "0" is written back with its one character selected.
            if (((RadMaskedTextBox)sender).Value == null || string.IsNullOrWhiteSpace(((RadMaskedTextBox)sender).Value.ToString()))
            {
                if (replaceZero)
                    replaceValue = true;
            }
            else if (((RadMaskedTextBox)sender).Value.ToString().Contains("-"))
            {
                // Any value with a minus sign, such as "-3", is replaced by "0" whether or not the
                // flag is set.
                replaceValue = true;
            }

            replaceZero = false;

            if (replaceValue)
            {
                ((RadMaskedTextBox)sender).Value = "0";
                ((RadMaskedTextBox)sender).SelectionStart = 0;
                ((RadMaskedTextBox)sender).SelectionLength = 1;
            }
        }


        
    }
}
