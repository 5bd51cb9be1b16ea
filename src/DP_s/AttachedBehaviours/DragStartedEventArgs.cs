namespace Infusion.SyneLin.DP_s.AttachedBehaviours
{
    using System;
    using System.Collections.Generic;
    using Telerik.Windows.Controls;

    /// <summary>
    /// EventArgs for the Started event.
    /// </summary>
    public class DragStartedEventArgs : EventArgs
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
        /// Initializes a new instance of the <see cref="DragStartedEventArgs"/> class.
        /// </summary>
        /// <param name="sourceGrid">
        /// The Source grid.
        /// </param>
        /// <param name="draggedItems">
        /// The dragged items.
        /// </param>
        public DragStartedEventArgs(RadGridView sourceGrid, IEnumerable<object> draggedItems)
        {
            // Plain EventArgs with no Cancel flag, unlike BeginningDragEventArgs. Both values are
            // fixed here.
            this.SourceGrid = sourceGrid;
            this.DraggedItems = draggedItems;
        }
    }
}
