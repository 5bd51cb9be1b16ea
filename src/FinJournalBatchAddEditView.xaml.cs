/*
 * Code-behind for a journal batch grid that keeps each journal line's Debit and Credit columns in
 * step with the view model. The constructor registers the view with the Cinch Mediator, so the
 * attributed sink can receive "Financial.JournalLineEditCell" and open a named cell for editing.
 * It also hooks validation, which rejects any non-null, non-double value in Debit or Credit. After
 * an edit ends, a changed Debit zeroes Credit and a changed Credit zeroes Debit, then the view
 * model recalculates the variance. Pressing Enter in the Notes cell of the last row runs
 * NewJournalCommand, and a drag reorder sends the first dragged item to the mediator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Cinch;
using Infusion.CommonUtilities;
using Telerik.Windows.Controls;
using System.Collections.Generic;
using Infusion.ViewModels;
using Infusion.DataObjects;
using Telerik.Windows.Controls.GridView;
using Infusion.DataObjects.Financials;

namespace Infusion.SyneLin
{
    public partial class FinJournalBatchAddEditView : InfUserControl
    {
        public FinJournalBatchAddEditView()
        {
            InitializeComponent();
            // Registration is what lets the MediatorMessageSink-attributed method below receive
            // its message.
            Mediator.Instance.Register(this);
            // Hooked here in code, so every cell edit in grid1 passes through
            // grid1_CellValidating.
            grid1.CellValidating += this.grid1_CellValidating;
        }

        // Pressing Enter in the Notes cell triggers a NEW Journal row, same as the 'New' button
        void grid1_NoteColumnKeyDown(object sender, KeyEventArgs e)
        {
            // Requires the DataContext to be a FinJournalBatchAddEditViewModel; the cast runs on
            // every key press, not only on Enter.
            FinJournalBatchAddEditViewModel vm = (FinJournalBatchAddEditViewModel)this.DataContext;
            if (e.Key == Key.Enter && grid1.CurrentCell != null)
            {
                GridViewCell cell = grid1.CurrentCell;
                if (cell.Column.UniqueName == "Notes")
                {
                    //check if this row is the last row
                    object lastRow = grid1.Items[grid1.Items.Count - 1];
                    // Only Enter on the last row adds a line; on any earlier row this handler does
                    // nothing.
                    object currentRow = grid1.CurrentItem;
                    if (currentRow.Equals(lastRow))
                    {
                        // trigger a new row
                        vm.NewJournalCommand.Execute(true);
                    }
                }
            }
        }

        private void ReorderBehavior_Reordering(object sender, DP_s.AttachedBehaviours.ReorderingEventArgs e)
        {
            // Only the first dragged item is sent, and it is null if it does not implement
            // IDOSequence; DraggedItems must be a List<object>.
            Mediator.Instance.NotifyColleagues<IDOSequence>("Financial.JournalBatchEntryReorder", ((List<object>)e.DraggedItems)[0] as IDOSequence);
        }

        private void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // Null if the cell's row is not a DOFinJournal.
            DOFinJournal item = e.Cell.DataContext as DOFinJournal;
            FinJournalBatchAddEditViewModel vm = (FinJournalBatchAddEditViewModel)this.DataContext;

            // when either debit or credit is changed, set the other one to zero
            if (e.Cell.Column.UniqueName == "Debit")
            {
                // A cleared cell (null) or a double passes; any other type skips both the clearing
                // and the variance refresh.
                if (e.NewData == null || e.NewData.GetType() == typeof(double))
                {
                    // Boxed doubles compare by value here. Example: Debit 50 changed to 80 zeroes
                    // Credit, re-entering 50 over 50 leaves Credit alone, and a cleared cell
                    // (null) always zeroes Credit.
                    if (e.NewData == null || !e.NewData.Equals(e.OldData))
                    {
                        item.Credit = 0;
                    }

                    // Runs even when the value did not change.
                    vm.RecalculateVariance();
                }
            }
            else
            {
                // Mirror of the Debit branch: a changed Credit zeroes Debit.
                if (e.Cell.Column.UniqueName == "Credit")
                {
                    if (e.NewData == null || e.NewData.GetType() == typeof(double))
                    {
                        if (e.NewData == null || !e.NewData.Equals(e.OldData))
                        {
                            item.Debit = 0;
                        }

                        vm.RecalculateVariance();
                    }
                }
            }
        }

        private void grid1_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            // Starts as valid, so columns other than Debit and Credit always pass.
            e.IsValid = true;
            // A cleared cell (null) passes; only a non-null value that is not a double, such as a
            // string, fails.
            if (e.NewValue != null && e.NewValue.GetType() != typeof(System.Double))
            {
                if (e.Cell.Column.UniqueName == "Debit")
                {
                    e.IsValid = false;
                    e.ErrorMessage = "The Debit must be a numerical value.";
                }

                if (e.Cell.Column.UniqueName == "Credit")
                {
                    e.IsValid = false;
                    e.ErrorMessage = "The Credit must be a numerical value.";
                }
            }
        }

        /// <summary>
        /// Opens the edit control immediately for the given column in the current row.
        /// </summary>
        /// <param name="cellName">Column unique name</param>
        [MediatorMessageSink("Financial.JournalLineEditCell")]
        void Financial_JournalLineEditCellMessageSink(string cellName)
        {
            object currentRow = grid1.CurrentItem;
            // The column is looked up by its unique name, as sent in the message.
            Telerik.Windows.Controls.GridViewColumn column = grid1.Columns[cellName];
            GridViewCellInfo gridViewCellInfo = new GridViewCellInfo(currentRow, column, grid1);
            // Moving the current cell first is what makes BeginEdit open this column rather than
            // the previously current cell.
            grid1.CurrentCellInfo = gridViewCellInfo;

            grid1.BeginEdit();
        }
    }
}
