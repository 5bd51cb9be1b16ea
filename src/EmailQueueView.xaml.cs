/*
 * Handles checkbox events from the layout by turning on commands in the EmailQueueViewModel held
 * in DataContext. Changes to one set of checkboxes enable saving, and changes to the tag
 * checkboxes enable deleting. While the view model reports IsBusy, the flags are left untouched,
 * so changes made during that time do not enable them.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using Telerik.Windows.Controls;
using Infusion.DataObjects;
using Infusion.ViewModels;


namespace Infusion.SyneLin
{
    public partial class EmailQueueView : InfUserControl
    {
        public EmailQueueView()
        {
            InitializeComponent();
        }

        #region MISC EVENT HANDLERS

        /// <summary>
        /// Checking and unchecking both set SaveEnabled to true; neither handler turns it back off.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            EmailQueueViewModel evm = this.DataContext as EmailQueueViewModel;
            if (!evm.IsBusy)
            {
                evm.SaveEnabled = true;

            }
        }

        private void CheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            EmailQueueViewModel evm = this.DataContext as EmailQueueViewModel;
            if (!evm.IsBusy)
            {
                evm.SaveEnabled = true;
            }
        }

        /// <summary>
        /// Tag checkboxes control deleting, not saving, and follow the same IsBusy rule.
        /// </summary>
        private void TagCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            EmailQueueViewModel evm = this.DataContext as EmailQueueViewModel;
            if (!evm.IsBusy)
            {
                evm.DeleteEnabled = true;
            }
        }

        /// <summary>
        /// Like TagCheckBox_Checked, this sets DeleteEnabled to true; no handler here clears it.
        /// </summary>
        private void TagCheckBox_UnChecked(object sender, RoutedEventArgs e)
        {
            EmailQueueViewModel evm = this.DataContext as EmailQueueViewModel;
            if (!evm.IsBusy)
            {
                evm.DeleteEnabled = true;
            }

        }
        #endregion
    }
}
