/*
 * Lets the user reorder and re-parent asset locations by dragging rows in a hierarchical grid and
 * publishes each change through the Mediator. A drop reaches DoMove, which gives the dragged
 * location a new ParentID and a Sequence halfway between its new neighbours. It then renumbers
 * every grid item 0, 2, 4 and so on in grid order and sends the whole list for saving.
 * HasHierachicalParent blocks a location from being placed before, after or inside its own
 * descendant. Registering with the Mediator in the constructor is what lets the expand message
 * sink receive messages.
 */
namespace Infusion.SyneLin
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using Cinch;
    using Infusion.DataObjects;
    using Infusion.DataObjects.FixedAsset;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.DragDrop;
    using Telerik.Windows.Controls.GridView;
    using System;
    /// <summary>
    /// Interaction logic for AssetLocationView.xaml
    /// </summary>
    public partial class AssetLocationView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the AssetLocationView class.
        /// </summary>
        public AssetLocationView()
        {
            this.InitializeComponent();
            // Drops are handled through the drag-and-drop manager's DropInfo event on the grid, so
            // every drag status arrives here and the handler filters for completed drops.
            this.grid1.AddHandler(RadDragAndDropManager.DropInfoEvent, new System.EventHandler<DragDropEventArgs>(this.treeList_OnDropInfo));
            // This registration is required for FixedAsset_AssetLocationsExpandMessageSink to
            // receive the "FixedAsset.AssetLocationsExpand" message.
            Mediator.Instance.Register(this);
            // The first loaded row triggers a one-time expansion of the whole hierarchy.
            this.grid1.RowLoaded += this.grid1_RowLoaded;
        }

        void grid1_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
        {
            // The handler unhooks itself first, so later row loads, such as scrolling, do not
            // expand everything again.
            this.grid1.RowLoaded -= this.grid1_RowLoaded;
            this.grid1.ExpandAllHierarchyItems();
        }

        /// <summary>
        /// The event called when a tree item has been drag and dropped
        /// This is used to reorder asset locations
        /// </summary>
        /// <param name="sender">
        /// The tree list
        /// </param>
        /// <param name="e">
        /// The event arguments for this event
        /// </param>
        private void treeList_OnDropInfo(object sender, DragDropEventArgs e)
        {
            // Only the final DropComplete notification moves anything; the earlier drag statuses
            // pass through unchanged.
            if (e.Options.Status == DragStatus.DropComplete && e.Options.Payload != null)
            {
                IList<object> payLoad = e.Options.Payload as IList<object>;

                // Only the first dragged item is moved, even if the payload holds several.
                DOFixedAssetLocation droppedLocation = payLoad[0] as DOFixedAssetLocation;

                GridViewRow closestRow1 = e.Options.Destination as GridViewRow;

                // A drop that does not land on a grid row, such as one onto empty space, is
                // ignored.
                if (closestRow1 == null)
                {
                    System.Console.WriteLine("");
                    return;
                }

                DOFixedAssetLocation closestType = closestRow1.DataContext as DOFixedAssetLocation;
                // The row's attached DropPosition value tells whether the drop was Before, After
                // or Inside the target row.
                var pos = (TreeListViewDropPosition)closestRow1.GetValue(RadTreeListView.DropPositionProperty);
                this.DoMove(droppedLocation, closestType, pos);
            }
        }

        /// <summary>
        /// The do move.
        /// </summary>
        /// <param name="droppedLocation">
        /// The droppedAssetType.
        /// </param>
        /// <param name="targetType">
        /// The target Asset Location Type.
        /// </param>
        /// <param name="dropPosition">
        /// The drop position.
        /// </param>
        private void DoMove(DOFixedAssetLocation droppedLocation, DOFixedAssetLocation targetType, TreeListViewDropPosition dropPosition)
        {
            // Dropping a location onto itself changes nothing and skips the renumbering below.
            if (droppedLocation == targetType)
            {
                return;
            }

            var droppedParentCollection = this.GetParentCollection(droppedLocation);
            // Neighbours are found by position in the grid's flattened Items, not by walking the
            // tree.
            var dindex = this.grid1.Items.IndexOf(targetType);

            bool canSave = true;
            switch (dropPosition)
            {
                case TreeListViewDropPosition.After:

                    // can not drop a parent item onto its child!

                    if (!this.HasHierachicalParent(targetType, droppedLocation))
                    {
                        // The check above passes only when the dropped location is not an ancestor
                        // of the target.
                        int index = dindex + 1;
                        DOFixedAssetLocation nextLocation = null;

                        // If the target is the last row, a temporary location carrying the last
                        // row's Sequence stands in for the missing next row.
                        if (index >= this.grid1.Items.Count)
                        {
                            nextLocation = new DOFixedAssetLocation();
                            nextLocation.Sequence = ((DOFixedAssetLocation)this.grid1.Items[this.grid1.Items.Count - 1]).Sequence;
                        }
                        else
                        {
                            nextLocation = this.grid1.Items[index] as DOFixedAssetLocation;
                        }

                        // CanSaveTopLevelType always returns true, so this gate never blocks the
                        // move.
                        canSave = this.CanSaveTopLevelType(droppedLocation, canSave, nextLocation.ParentID);
                        if (canSave)
                        {
                            // Example: with the target at 4 and the next row at 6, the dropped
                            // location gets 5 and sorts between them.
                            droppedLocation.Sequence = (targetType.Sequence + nextLocation.Sequence) / 2;
                            // The dropped location adopts the next row's parent, so it joins
                            // whatever level follows the target.
                            droppedLocation.ParentID = nextLocation.ParentID;

                            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", droppedLocation);
                        }
                    }

                    break;

                case TreeListViewDropPosition.Before:

                    // can not drop a parent item onto its child!
                    if (!this.HasHierachicalParent(targetType, droppedLocation))
                    {
                        int index2 = dindex - 1;
                        DOFixedAssetLocation previousLocation = null;
                        // A target in the first row has no previous row. The placeholder uses -2,
                        // one renumbering step below 0, so a target at 0 gives the dropped item
                        // -1.
                        if (index2 == -1)
                        {
                            previousLocation = new DOFixedAssetLocation();
                            previousLocation.Sequence = -2;
                        }
                        else
                        {
                            previousLocation = this.grid1.Items[index2] as DOFixedAssetLocation;
                        }

                        canSave = this.CanSaveTopLevelType(droppedLocation, canSave, targetType.ParentID);
                        if (canSave)
                        {
                            // Example: with the target at 4 and the previous row at 2, the dropped
                            // location gets 3 and sorts just before the target.
                            droppedLocation.Sequence = (targetType.Sequence + previousLocation.Sequence) / 2;
                            droppedLocation.ParentID = targetType.ParentID;

                            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", droppedLocation);
                        }
                    }

                    break;

                case TreeListViewDropPosition.Inside:
                    // GetParent returns its second argument on every path, so droppedAtParent is
                    // always droppedLocation itself.
                    var droppedAtParent = this.GetParent(targetType, droppedLocation);
                    // This branch runs when a location is dropped inside its own direct child. The
                    // child then takes the parent's place and Sequence, and the former parent
                    // moves beneath it.
                    if (droppedAtParent.FixedAssetLocationID == targetType.ParentID)
                    {
                        var parentId = droppedAtParent.ParentID;
                        var seq = droppedAtParent.Sequence;

                        targetType.ParentID = parentId;
                        targetType.Sequence = seq;

                        Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", targetType);
                        // The former parent takes the child's new Sequence, which is its own old
                        // value. This change is not sent on its own; it goes out with the Inside
                        // notification and the renumbering below.
                        droppedAtParent.ParentID = targetType.FixedAssetLocationID;
                        droppedAtParent.Sequence = targetType.Sequence;
                    }
                    else
                    {
                        // When the target is a deeper descendant of the dropped location, nothing
                        // is changed, but the notification and renumbering still happen.
                        var result = this.HasHierachicalParent(targetType, droppedLocation);
                        if (!result)
                        {
                            droppedLocation.ParentID = targetType.FixedAssetLocationID;
                            if (targetType.Children != null && targetType.Children.Count > 0)
                            {
                                // Taking the midpoint with the lowest-sequenced child places the
                                // dropped location first among the target's children. Example: a
                                // target at 4 whose first child is at 6 gives 5.
                                droppedLocation.Sequence =
                                    (targetType.Sequence +
                                     targetType.Children.OrderBy(x => x.Sequence).First().Sequence) / 2;
                            }
                            else
                            {
                                // When the target has no children, the midpoint is taken with the
                                // next item in the grid, as for After.
                                var index = dindex + 1;
                                DOFixedAssetLocation nextLocation = null;

                                if (index >= this.grid1.Items.Count)
                                {
                                    nextLocation = new DOFixedAssetLocation();
                                    nextLocation.Sequence = ((DOFixedAssetLocation)this.grid1.Items[this.grid1.Items.Count - 1]).Sequence;
                                }
                                else
                                {
                                    nextLocation = this.grid1.Items[index] as DOFixedAssetLocation;
                                }
                                droppedLocation.Sequence = (targetType.Sequence + nextLocation.Sequence) / 2;
                            }
                        }
                    }
                    // Sent for every Inside drop, including when nothing was changed.
                    Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", droppedLocation);
                    break;
            }

            // Every grid item is renumbered in its current grid order, so the halfway values above
            // only matter if that order already reflects them.
            var resaveList = new List<DOFixedAssetLocation>();
            double i = 0;
            foreach (DOFixedAssetLocation item in this.grid1.Items)
            {
                // The step of 2 leaves a free value between each pair of neighbours, for example 3
                // between 2 and 4, for the next halfway placement.
                item.Sequence = i;
                i = i + 2;
                resaveList.Add(item);
            }

            // The full renumbered list is sent, not just the moved item, so every location's
            // Sequence is updated together.
            Mediator.Instance.NotifyColleagues("FixedAsset.ResequenceAssetLocations", resaveList);
            grid1.ExpandAllHierarchyItems();
        }
        /// <summary>
        /// Ignores all its arguments and always returns true.
        /// </summary>
        private bool CanSaveTopLevelType(DOFixedAssetLocation droppedLocation, bool canSave, int parentID)
        {
            return true;
        }

        /// <summary>
        /// Walks up the ParentLocation chain from the target and returns true if any ancestor has
        /// the dropped location's ID. Example: in A &gt; B &gt; C with target C and dropped A, B
        /// does not match, then B's parent A does. The walk stops at a ParentID of 0 or a null
        /// ParentLocation.
        /// </summary>
        private bool HasHierachicalParent(DOFixedAssetLocation targetType, DOFixedAssetLocation droppedLocation, bool hasParent = false)
        {
            if (targetType.ParentID != 0 && targetType.ParentLocation != null)
            {
                if (targetType.ParentLocation.FixedAssetLocationID != droppedLocation.FixedAssetLocationID)
                {
                    hasParent = HasHierachicalParent(targetType.ParentLocation, droppedLocation, hasParent);
                }
                else
                {
                    hasParent = true;
                }
            }

            return hasParent;
        }

        /// <summary>
        /// Descends through the dropped location's children and returns true once any child's
        /// ParentID equals the dropped location's ID. The targetType argument is passed along but
        /// never compared.
        /// </summary>
        private bool IsNestedRelated(DOFixedAssetLocation targetType, DOFixedAssetLocation droppedLocation, bool isRelated = false)
        {
            //check the nested children
            foreach (var item in droppedLocation.Children)
            {
                isRelated = this.IsNestedRelated(targetType, item, isRelated);
                if (item.ParentID == droppedLocation.FixedAssetLocationID)
                {
                    isRelated = true;
                    break;
                }
            }

            return isRelated;
        }

        /// <summary>
        /// Recurses up the target's ancestors until the dropped location's ID equals the current
        /// ParentID or no ParentLocation is left. Every branch returns droppedLocation unchanged.
        /// </summary>
        private DOFixedAssetLocation GetParent(DOFixedAssetLocation targetType, DOFixedAssetLocation droppedLocation)
        {
            if (droppedLocation.FixedAssetLocationID != targetType.ParentID && targetType.ParentLocation != null)
            {
                droppedLocation = this.GetParent(targetType.ParentLocation, droppedLocation);
            }

            return droppedLocation;
        }

        /// <summary>
        /// Searches the tree depth-first for the location whose Sequence is below droppedAt's and
        /// above the best found so far, starting from closestType. If nothing qualifies, the seed
        /// is returned.
        /// </summary>
        private DOFixedAssetLocation GetPreviousSequence(IList<DOFixedAssetLocation> topList, DOFixedAssetLocation droppedAt, DOFixedAssetLocation closestType)
        {
            foreach (var c in topList)
            {
                if (c.Sequence < droppedAt.Sequence && c.Sequence > closestType.Sequence)
                {
                    closestType = c;
                }

                if (c.Children != null && c.Children.Count > 0)
                {
                    closestType = this.GetPreviousSequence(c.Children, droppedAt, closestType);
                }
            }

            return closestType;
        }

        /// <summary>
        /// Get the collection of locations for the given location
        /// </summary>
        /// <param name="location">
        /// The location.
        /// </param>
        /// <returns>
        /// The location's children, or the top level locations when it has no parent.
        /// </returns>
        private IList<DOFixedAssetLocation> GetParentCollection(DOFixedAssetLocation location)
        {
            if (location.ParentLocation != null)
            {
                return location.Children;
            }
            else
            {
                // The "as" cast yields null when ItemsSource is not an ObservableCollection of
                // DOFixedAssetLocation.
                return this.grid1.ItemsSource as ObservableCollection<DOFixedAssetLocation> ;
            }
        }

        /// <summary>
        /// The reorder behavior_ reordering.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ReorderBehavior_Reordering(object sender, DP_s.AttachedBehaviours.ReorderingEventArgs e)
        {
            // Forwards only the first dragged item. DraggedItems must be a List<object>, or the
            // cast throws.
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", ((List<object>)e.DraggedItems)[0] as IDOSequence);
        }

        /// <summary>
        /// Expand all the Asset Locations
        /// </summary>
        /// <param name="dummy">
        /// The dummy.
        /// </param>
        [MediatorMessageSink("FixedAsset.AssetLocationsExpand")]
        private void FixedAsset_AssetLocationsExpandMessageSink(bool dummy)
        {
            // The bool argument is ignored; any "FixedAsset.AssetLocationsExpand" message expands
            // every level.
            this.grid1.ExpandAllHierarchyItems();
        }
    }
}
