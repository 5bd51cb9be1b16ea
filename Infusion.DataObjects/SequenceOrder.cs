namespace Infusion.DataObjects
{
    using System.Collections;

    /// <summary>How a row dragged onto another takes its place in a list kept in order by Sequence.</summary>
    public static class SequenceOrder
    {
        /// <summary>
        /// Moves the item to the place of the target: after it when moving down, before it when
        /// moving up. An IDOSequence item gets a Sequence between those of its new neighbours, so
        /// ordering by Sequence gives the new order.
        /// </summary>
        public static void MoveTo(IList items, object item, object target)
        {
            int index = items.IndexOf(target);
            items.Remove(item);
            items.Insert(index, item);

            IDOSequence moved = item as IDOSequence;
            IDOSequence before = index > 0 ? items[index - 1] as IDOSequence : null;
            IDOSequence after = index < items.Count - 1 ? items[index + 1] as IDOSequence : null;
            if (moved == null)
            {
                return;
            }

            if (before != null && after != null)
            {
                moved.Sequence = (before.Sequence + after.Sequence) / 2;
            }
            else if (before != null)
            {
                moved.Sequence = before.Sequence + 1;
            }
            else if (after != null)
            {
                moved.Sequence = after.Sequence - 1;
            }
        }
    }
}
