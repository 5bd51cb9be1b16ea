namespace Infusion.SyneLin.DP_s.AttachedBehaviours
{
    using System;
    using System.Collections.Generic;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Cancelable EventArgs raised before a drag begins.
    /// </summary>
    public class BeginningDragEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// Gets or sets the Source grid.
        /// </summary>
        /// <value>The Source grid.</value>
        public RadGridView SourceGrid { get; private set; }

        /// <summary>
        /// Gets or sets the dragged items.
        /// </summary>
        /// <value>The dragged items.</value>
        public IEnumerable<object> DraggedItems { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BeginningDragEventArgs"/> class.
        /// </summary>
        /// <param name="sourceGrid">
        /// The Source grid.
        /// </param>
        /// <param name="draggedItems">
        /// The dragged items.
        /// </param>
        public BeginningDragEventArgs(RadGridView sourceGrid, IEnumerable<object> draggedItems)
        {
            // Both values are fixed here. Handlers read them and may set Cancel, inherited from
            // CancelEventArgs, to stop the drag before it begins.
            this.SourceGrid = sourceGrid;
            this.DraggedItems = draggedItems;
        }
    }
 }
