/*
 * Backs a fixed asset label grid with two buttons. One toggles a filter that hides rows whose
 * LabelQuantity.Quantity is not above zero. The other makes the focused element lose and regain
 * keyboard focus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Infusion.DataObjects.FixedAsset;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Input;

namespace Infusion.SyneLin
{
	public partial class FixedAssetLabelView : InfUserControl
	{
        /// <summary>
        /// A single descriptor instance is kept so the exact object added to FilterDescriptors can
        /// be removed again.
        /// </summary>
        private FilterDescriptor descriptor = new FilterDescriptor();
        /// <summary>
        /// True while the filter is off, meaning the next click adds it.
        /// </summary>
        private bool toggle = true;
        public FixedAssetLabelView()
		{
            this.InitializeComponent();
            descriptor.Member = "LabelQuantity.Quantity";
            descriptor.Operator = FilterOperator.IsGreaterThan;
            descriptor.Value = "0";
            descriptor.IsCaseSensitive = false;
        }
        /// <summary>
        /// Each click flips between adding and removing the filter, relabelling the clicked button
        /// to describe the next action.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        { 
            if (this.toggle)
            {
                (e.Source as Button).Content = "Show all";
                this.grid1.FilterDescriptors.Add(descriptor);
            }
            else
            {
                (e.Source as Button).Content = "Hide Zero Qty's";
                this.grid1.FilterDescriptors.Remove(descriptor);
            }
            this.toggle = !this.toggle;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Dispatcher.Invoke runs synchronously on the UI thread. Moving focus to the previous
            // element and then to the next one takes focus off the current element and brings it
            // back.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    (Keyboard.FocusedElement as FrameworkElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    (Keyboard.FocusedElement as FrameworkElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }));
        }
    }
}
