/*
 * Pairs a Telerik drop position with the dragged payload.
 */
using Telerik.Windows.Controls;

namespace Infusion.SyneLin.Helpers
{
    public class DragDropOperation
    {
        public DropPosition DropPosition { get; set; }
        public object Payload { get; set; }
    }
}
