using System;
using System.Windows;
using System.Windows.Controls;
using Infusion.DataObjects;
using Infusion.DataObjects.Reporting;

namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ParameterView.xaml
    /// </summary>
    public partial class ParameterView : InfUserControl
    {
        public ParameterView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The combo box's Tag holds the DOParameterBase that receives both ends of the selected
        /// date range.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tag = sender as ComboBox;
            // A selection change with no added items, such as clearing the selection, leaves the
            // parameter unchanged.
            if (e.AddedItems != null && e.AddedItems.Count > 0)
            {
                try
                {

                    (tag.Tag as DOParameterBase).DateTimeValueTo = ((DOReportParameterValue)e.AddedItems[0]).DateTimeValueTo;
                    (tag.Tag as DOParameterBase).DateTimeValue = ((DOReportParameterValue)e.AddedItems[0]).DateTimeValue;
                }
                catch (Exception)
                {
                    //do nothing - by convention if SelectedItem is string then treat as custom range as radio button
                    //will be set to true by setter as this comes first in datatype dropdown
                }
            }
        }
    }
}
