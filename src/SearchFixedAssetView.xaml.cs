/*
 * Keeps the fixed asset search grid's vertical scroll position across a refresh, driven by two
 * Mediator messages. SetVerticalScrollFixedAsset records the current offset. ScrollFixedAsset arms
 * a one-shot IsEnabledChanged handler that scrolls back to that offset once the grid is enabled
 * again.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Cinch;
using Infusion.DataObjects.FixedAsset;
using Infusion.ViewModels;
using System.Windows;
using System.Printing;
using System.Windows.Xps;
using System.Windows.Threading;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
	public partial class SearchFixedAssetView : InfUserControl
	{
        /// <summary>
        /// Offset saved by SetVerticalScrollFixedAsset; it stays 0 until that message arrives.
        /// </summary>
        private double offset = 0 ;

        public SearchFixedAssetView()
		{
            this.InitializeComponent();
            Mediator.Instance.Register(this);
            grid1.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(grid1_DataContextChanged);
        }
        private void grid1_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            System.Console.WriteLine("");
        }
        [MediatorMessageSink("ScrollFixedAsset") ]
        private void ScrollFixedAssetMessageSink(bool dummy)
        {            
            // Removing before adding keeps at most one subscription when the message arrives more
            // than once.
            grid1.IsEnabledChanged -= new System.Windows.DependencyPropertyChangedEventHandler(grid1_IsEnabledChanged);
            grid1.IsEnabledChanged += new System.Windows.DependencyPropertyChangedEventHandler(grid1_IsEnabledChanged);
        }
        private void grid1_IsEnabledChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Only a change to enabled restores the scroll. The handler then detaches, so later
            // enable toggles leave the view alone.
            if ((bool)e.NewValue)
            {
                grid1.IsEnabledChanged -= new System.Windows.DependencyPropertyChangedEventHandler(grid1_IsEnabledChanged);
                // First() throws if the grid's visual tree holds no GridViewScrollViewer.
                GridViewScrollViewer GVScrollViewer = grid1.ChildrenOfType<GridViewScrollViewer>().First();
                GVScrollViewer.ScrollToVerticalOffset(offset);
            }
            
        }

        [MediatorMessageSink("SetVerticalScrollFixedAsset")]
        private void SetVerticalScrollFixedAssetMessageSink(bool dummy)
        {
            // The offset is read only when the grid has items, so an empty grid keeps the
            // previously saved value.
            if (grid1.Items != null && grid1.Items.Count > 0)
            {
                GridViewScrollViewer GVScrollViewer = grid1.ChildrenOfType<GridViewScrollViewer>().First();
                offset = GVScrollViewer.VerticalOffset;
            }
        }
	}
}
