/*
 * Lets the user reorder a tree of fixed asset types by dragging rows in grid1, a hierarchical
 * Telerik grid. A finished drop goes from treeList_OnDropInfo to DoMove. DoMove picks a new
 * Sequence and ParentID for the dragged type from its neighbours in the grid's flattened item list
 * and announces the change through the Mediator. It then renumbers every item in grid order and
 * broadcasts the whole list. Helpers walk ParentType links upward to stop a type being dropped
 * beside or into its own descendant. A move to top level is blocked unless all three GL account
 * codes are filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Cinch;
using Infusion.DataObjects;
using Infusion.ViewModels;
using Infusion.DataObjects.FixedAsset;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
	public partial class AssetTypeView : InfUserControl
	{
        /// <summary>
        /// Hooks the drop handler onto grid1 and turns on auto-scroll while dragging. It also
        /// registers with the Mediator so the message sink at the end receives
        /// FixedAsset.AssetTypesExpand.
        /// </summary>
        public AssetTypeView()
		{
            this.InitializeComponent();           
            this.grid1.AddHandler(Telerik.Windows.Controls.DragDrop.RadDragAndDropManager.DropInfoEvent, new EventHandler<DragDropEventArgs>(this.treeList_OnDropInfo));           
            RadDragAndDropManager.AutoBringIntoView = true;
            Mediator.Instance.Register(this);

            // Expands the whole hierarchy when the first row loads; the handler detaches itself
            // there.
            grid1.RowLoaded += new EventHandler<RowLoadedEventArgs>(grid1_RowLoaded);
        }
        private void grid1_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            // Unsubscribing first means the expansion happens once, not on every later row load.
            grid1.RowLoaded -= new EventHandler<RowLoadedEventArgs>(grid1_RowLoaded);
            grid1.ExpandAllHierarchyItems();
        }
        private void treeList_OnDropInfo(object sender, DragDropEventArgs e)
		{
            // Acts only when the drop has completed and carries a payload; only the first dragged
            // item is moved.
            if (e.Options.Status == Telerik.Windows.Controls.DragDrop.DragStatus.DropComplete && e.Options.Payload != null)
            {
                IList<object> draggedItems = e.Options.Payload as IList<object>;
                DOFixedAssetType dropedType = draggedItems[0] as DOFixedAssetType;
                GridViewRow destinationItem = e.Options.Destination as GridViewRow;
                

                if (destinationItem != null)
                {
                    DOFixedAssetType targetType = destinationItem.DataContext as DOFixedAssetType;
                    // The position (Before, After or Inside) is read from the attached property
                    // the tree list sets on the row under the pointer.
                    TreeListViewDropPosition dropPosition = (TreeListViewDropPosition)destinationItem.GetValue(RadTreeListView.DropPositionProperty);
                     
                    this.DoMove(dropedType, targetType, dropPosition); 
                }
                else
                {
                    System.Console.WriteLine("");
                }
            }

		}
        /// <summary>
        /// Sequences are doubles so a moved item can sit midway between two neighbours. The loop at
        /// the end then respaces all items to 0, 2, 4 and so on in grid order.
        /// </summary>
        private void DoMove(DOFixedAssetType droppedType, DOFixedAssetType targetType, TreeListViewDropPosition dropPosition)
        {
            if (droppedType == targetType)
            {
                return;
            }

            IList<DOFixedAssetType> parentList = GetParentCollection(droppedType);

            // k indexes the flattened, expanded item list, so rows k-1 and k+1 may sit at a
            // different depth than the target.
            int k = grid1.Items.IndexOf(targetType);

            bool canSave = true;
            switch (dropPosition)
            {
                case TreeListViewDropPosition.After:
                    if (!HasHierachicalParent(targetType, droppedType, false))
                    {                   
                        int ix = k + 1;
                        DOFixedAssetType indexType = null;
                        // Past the last row a synthetic neighbour two above the last Sequence
                        // stands in; a last Sequence of 10 gives 12, so a target at 10 yields 11.
                        if (ix >= grid1.Items.Count)
                        {
                            indexType = (new DOFixedAssetType() { Sequence = (grid1.Items[grid1.Items.Count - 1] as DOFixedAssetType).Sequence + 2 });
                        }
                        else
                        {
                            indexType = grid1.Items[ix] as DOFixedAssetType;
                        }

                        // For After, the new parent comes from the next row, not the target.
                        // Dropping after the last child of a group followed by a top-level row
                        // therefore makes the type top level.
                        canSave = CanSaveTopLevelType(droppedType, canSave, indexType.ParentID);
                        if (canSave)
                        {
                            
                            // Midpoint placement: a target at 4 and a next row at 6 give 5.
                            droppedType.Sequence = (targetType.Sequence + indexType.Sequence) / 2;
                            droppedType.ParentID = indexType.ParentID;
                            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", droppedType);
                        }
                    }
                    break;
                case TreeListViewDropPosition.Before:
                    if (!HasHierachicalParent(targetType, droppedType, false))
                    {                    
                        int il = k - 1;
                        DOFixedAssetType indexType = null;
                        // Before the first row a synthetic neighbour at -2 is used; a target at 0
                        // gives (0 + -2) / 2 = -1.
                        if (il == -1)
                        {
                            indexType = (new DOFixedAssetType() { Sequence = -2 });
                        }
                        else
                        {
                            indexType = grid1.Items[il] as DOFixedAssetType;
                        }                       
                         
                        // For Before, the new parent is the target's own parent, so the dropped
                        // type becomes the target's sibling.
                        canSave = CanSaveTopLevelType(droppedType, canSave, targetType.ParentID);
                        if (canSave)
                        {                            
                            droppedType.Sequence = (targetType.Sequence + indexType.Sequence) / 2;
                            
                            droppedType.ParentID = targetType.ParentID;
                            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", droppedType);
                        }
                        
                    }                    
                    break;
                case TreeListViewDropPosition.Inside:
                    // GetParent returns droppedType itself. This branch therefore runs when the
                    // dragged type is the target's direct parent, and the two swap places: the
                    // child takes the parent's ParentID and Sequence, and the parent moves under
                    // the child.
                    DOFixedAssetType parent = GetParent(targetType, droppedType);
                    if (parent.FixedAssetTypeID == targetType.ParentID)
                    {  
                        int pid = parent.ParentID;
                        double a =  parent.Sequence;

                        targetType.ParentID = pid;
                        targetType.Sequence = a;
                        Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", targetType);
                        
                        parent.ParentID = targetType.FixedAssetTypeID;
                        // targetType.Sequence already holds the parent's old value here, so both
                        // share one Sequence until the renumbering below.
                        parent.Sequence = targetType.Sequence;
                    }
                    else
                    {
                        // Dropping a type into one of its own descendants changes nothing, but the
                        // notification after this block still goes out.
                        bool hasParent = HasHierachicalParent(targetType, droppedType, false);

                        if (!hasParent)
                        {
                            droppedType.ParentID = targetType.FixedAssetTypeID;
                            if (targetType.Children != null && targetType.Children.Count > 0)
                            {
                                // With existing children the type goes between the target and its
                                // lowest child; a target at 8 and a first child at 10 give 9,
                                // making it the first child.
                                droppedType.Sequence = (targetType.Sequence + targetType.Children.OrderBy(x => x.Sequence).First().Sequence) / 2;
                            }
                            else
                            {
                                int ipx = k + 1;
                                DOFixedAssetType indexType = null;
                                // Without children the next grid row is the upper bound. If there
                                // is none, the last row is the target itself, so the result equals
                                // the target's Sequence.
                                if (ipx >= grid1.Items.Count)
                                {
                                    indexType = (new DOFixedAssetType() { Sequence = (grid1.Items[grid1.Items.Count - 1] as DOFixedAssetType).Sequence });
                                }
                                else
                                {
                                    indexType = grid1.Items[ipx] as DOFixedAssetType;
                                }
                                droppedType.Sequence = (targetType.Sequence + indexType.Sequence) / 2;
                            }
                        }
                    }

                    Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", droppedType);
                    break;
                default:
                    break;
            }

            // Renumbers every grid item to 0, 2, 4 in current display order, leaving a gap of 2
            // for the next midpoint insert, then broadcasts the full list.
            List<DOFixedAssetType> assetTypes = new List<DOFixedAssetType>();
            double cnt = 0;
            foreach (var type in grid1.Items)
            {
                (type as DOFixedAssetType).Sequence = cnt; 
                cnt += 2;                
                assetTypes.Add(type as DOFixedAssetType);
            }
            Mediator.Instance.NotifyColleagues<List<DOFixedAssetType>>("FixedAsset.ResequenceAssetTypes", assetTypes);

            grid1.ExpandAllHierarchyItems();
        }
        /// <summary>
        /// A parentID of 0 means top level, which needs AssetGLID, AccumDepGLID and ExpenseDepGLID
        /// all non-blank; otherwise the user is told and false is returned. In all other cases the
        /// passed-in canSave comes back unchanged.
        /// </summary>
        private bool CanSaveTopLevelType(DOFixedAssetType droppedType, bool canSave, int parentID)
        {
            if (parentID == 0)
            {
                if (string.IsNullOrWhiteSpace(droppedType.AssetGLID) || string.IsNullOrWhiteSpace(droppedType.AccumDepGLID) || string.IsNullOrWhiteSpace(droppedType.ExpenseDepGLID))
                {
                    InfViewModelBase._messageBoxService.ShowInformation("An Asset Type must have all Account GL Codes completed to be a top level Asset Type.");
                    canSave = false;
                }                
            }
            return canSave;
        }
        /// <summary>
        /// Returns true when droppedType is an ancestor of targetType, climbing ParentType links
        /// until ParentID is 0 or ParentType is null; otherwise returns the hasParent argument.
        /// </summary>
        private bool HasHierachicalParent(DOFixedAssetType targetType, DOFixedAssetType droppedType, bool hasParent)
        {
            if (targetType.ParentID != 0 && targetType.ParentType != null)
            {
                if (targetType.ParentType.FixedAssetTypeID != droppedType.FixedAssetTypeID)
                {
                    hasParent = HasHierachicalParent(targetType.ParentType, droppedType, hasParent);
                }
                else
                {
                    hasParent = true;
                }
            }
            return hasParent;
        }
        /// <summary>
        /// Recurses into every child first, then yields true as soon as a child's ParentID equals
        /// droppedType's ID; targetType is only passed along.
        /// </summary>
        private bool IsNestedRelated(DOFixedAssetType targetType, DOFixedAssetType droppedType, bool isRelated)
        {            
            foreach (var child in droppedType.Children)
            {
                isRelated = this.IsNestedRelated(targetType, child, isRelated);
                if (child.ParentID == droppedType.FixedAssetTypeID)
                {
                    isRelated = true;
                    break;
                }
            }
            
            return isRelated;
        }
        /// <summary>
        /// Climbs targetType's ParentType chain until the current type's ParentID is droppedType's
        /// ID or the root is reached. droppedType is passed through unchanged, so the result is
        /// always droppedType.
        /// </summary>
        private DOFixedAssetType GetParent(DOFixedAssetType targetType, DOFixedAssetType droppedType)
        {
            if (droppedType.FixedAssetTypeID != targetType.ParentID && targetType.ParentType != null)
            {
                droppedType = GetParent(targetType.ParentType, droppedType);
            }
            return droppedType;
        }
        /// <summary>
        /// Searches topList and all its descendants for the item with the greatest Sequence below
        /// droppedAt's, with closestType as the starting lower bound.
        /// </summary>
        private DOFixedAssetType GetPreviousSequence(IList<DOFixedAssetType> topList,DOFixedAssetType droppedAt, DOFixedAssetType closestType)
        {
            foreach (var assetType in topList)
            {
                if (assetType.Sequence < droppedAt.Sequence && assetType.Sequence > closestType.Sequence)
                {
                    closestType = assetType;
                }

                if (assetType.Children != null && assetType.Children.Count > 0)
                {
                    closestType = GetPreviousSequence(assetType.Children, droppedAt, closestType);
                }
            }

            return closestType;
        }
        /// <summary>
        /// For a type with a parent this returns that type's own Children. For a top-level type it
        /// returns grid1's ItemsSource, or null if that is not an ObservableCollection.
        /// </summary>
        private IList<DOFixedAssetType> GetParentCollection(DOFixedAssetType type)
        {
            if (type.ParentType != null)
            {
                return type.Children;
            }
            else
            {
                return (grid1.ItemsSource as ObservableCollection<DOFixedAssetType>);
            }
        }
        /// <summary>
        /// Forwards the first item of the reorder behaviour's dragged items as a single reorder
        /// notification.
        /// </summary>
        private void ReorderBehavior_Reordering(object sender, DP_s.AttachedBehaviours.ReorderingEventArgs e)
        {
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", (e.DraggedItems as List<object>)[0] as IDOSequence);          
        }
        /// <summary>
        /// Lets other components expand the whole tree by sending FixedAsset.AssetTypesExpand; the
        /// bool argument is ignored.
        /// </summary>
        [MediatorMessageSink("FixedAsset.AssetTypesExpand")]
        private void FixedAsset_AssetTypesExpandMessageSink(bool dummy)
        {
            grid1.ExpandAllHierarchyItems();
        }
	}
}
