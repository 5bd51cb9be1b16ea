/*
 * Code-behind for a bank reconciliation view: a top-level grid of statement lines (grid1), where a
 * line can expand into a child grid of split lines. Grid event handlers enforce the editing rules.
 * Posted lines cannot be deleted, rows are checked for amounts, GL account and tax group, and a
 * failed lock-out date check after a date edit is held in two fields until the next BeginningEdit,
 * which cancels that edit and asks for refocus. Mediator messages move the edit focus to a given
 * row, and the dispatcher defers that work until the grids have built their rows. Business
 * decisions go to the CbBankRecViewModel found in DataContext.
 */
namespace Infusion.SyneLin
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    using Cinch;

    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    using Infusion.CommonUtilities;
    using Infusion.DataObjects.Financials;
    using Infusion.ViewModels;

    public partial class CbBankRecView : InfUserControl
    {
        /// <summary>
        /// Set by grid1_CellEditEnded from the view model's lock-out date check after a
        /// TransactionDate edit. The next grid1_BeginningEdit reads it, clears it and cancels that
        /// edit.
        /// </summary>
        private bool lockOutDateCheckFailed;

        /// <summary>
        /// Index in StatementLinesSource of the line whose date failed the lock-out check, sent
        /// with the refocus message and then reset to 0. While it is nonzero, grid1_BeginningEdit
        /// does not block edits on posted lines.
        /// </summary>
        private int lastRowIndex;

        public CbBankRecView()
        {
            this.InitializeComponent();
            // Registration lets the methods marked MediatorMessageSink below receive their
            // messages.
            Mediator.Instance.Register(this);
            // The remaining grid1 handlers in this class are not attached here.
            this.grid1.RowIsExpandedChanged += this.grid1_RowIsExpandedChanged;
            this.grid1.RowValidating += this.grid1_RowValidating;
            this.grid1.CellEditEnded += this.grid1_CellEditEnded;
            this.grid1.Deleting += this.grid1_Deleting;
            this.grid1.PreviewMouseLeftButtonUp += this.grid1_PreviewMouseLeftButtonUp;
            this.lockOutDateCheckFailed = false;
            this.lastRowIndex = 0;
            this.DataContextChanged += this.CbBankRecView_DataContextChanged;
        }

        private void CbBankRecView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Queued at Loaded priority so the message is sent after the current data context
            // change has been processed, not during it.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(delegate
                    {
                        Mediator.Instance.NotifyColleagues("Cashbook.ShowHideQuantityColumns", true);
                    }),
                DispatcherPriority.Loaded);
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // Requires DataContext to be a CbBankRecViewModel with SelectedBankAccount set;
            // otherwise the next line throws.
            var viewModel = this.DataContext as CbBankRecViewModel;
            // Recalculates the statement closing balance, starting from the selected account's
            // opening reconciliation balance.
            viewModel.CalculateStatementClosingBalanceAsync(viewModel.SelectedBankAccount.BankAccount.OpeningBankRecBal);
        }

        private void grid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grdic = sender as RadGridView;
            // Hit-tests the release point and walks up the visual tree, so a click anywhere inside
            // a RadComboBox cell editor opens its drop-down.
            UIElement dep = grdic.InputHitTest(e.GetPosition(grdic)) as UIElement;
            RadComboBox combo = TreeHelper.TryFindParent<RadComboBox>(dep);
           
            if (combo != null)
            {
                if (!combo.IsDropDownOpen)
                {
                    try
                    {
                        combo.IsDropDownOpen = true;
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        private void grid1_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            // Reads the grid's SelectedItem rather than the event arguments, so it assumes the
            // selected line is the one being deleted and that it is not null.
            DOFinBankStatementTran tran = (DOFinBankStatementTran)this.grid1.SelectedItem;
            if (tran.IsPosted)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The column checks below are independent ifs keyed on the column's UniqueName, so only
        /// the block for the edited column runs.
        /// </summary>
        private void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            ((FrameworkElement)e.Cell).MinHeight = 0;

            var vm = this.DataContext as CbBankRecViewModel;
            var dos = (DOFinBankStatementTran)((FrameworkElement)e.Cell).DataContext;
            Telerik.Windows.Controls.GridViewColumn col = e.Cell.Column;

            if (col.UniqueName == "TransactionGLAccount.AccountCode")
            {
                // The line being edited is the cell's DataContext, which is passed to the view
                // model.
                vm.StatementLineTransactionAccountChanged(dos);
            }

            if (col.UniqueName == "TransactionDate")
            {
                vm.StatementLineTransactionDateChanged(dos);
                // A true result means the check failed. That result is kept for
                // grid1_BeginningEdit, which cancels the next edit and refocuses this row.
                lockOutDateCheckFailed = vm.DoLockOutDateCheck(dos, false);
                if (lockOutDateCheckFailed)
                {
                    var grid = sender as RadGridView;
                    GridViewCellInfo currentCell = grid.CurrentCellInfo;
                    if (currentCell != null)
                    {
                        var item = (DOFinBankStatementTran)currentCell.Item;
                        // An index of 0 here cannot be told apart from the reset value that
                        // grid1_BeginningEdit tests.
                        lastRowIndex = vm.StatementLinesSource.IndexOf(item);
                    }
                }
                else
                {
                    // MinimumDate counts as an empty date and is replaced with the view model's
                    // next statement line date. This reads SelectedStatementLine, not dos.
                    if (vm.SelectedStatementLine.TransactionDate == GlobalConstants.MinimumDate)
                    {
                        _messageBoxService.ShowInformation("Date cannot be empty");
                        vm.SelectedStatementLine.TransactionDate = vm.GetNextStatementLineDate();
                    }
                    else
                    {
                        if (!vm.SelectedStatementLine.IsPosted)
                        {
                            DateTime endDate = vm.EndDate;
                            // Only unposted lines are checked. A date after EndDate is rejected
                            // and reset, unless ShowAll is on.
                            if (vm.SelectedStatementLine.TransactionDate > vm.EndDate && !vm.ShowAll)
                            {
                                _messageBoxService.ShowInformation(
                                    "Transactions cannot be entered with a date after the \"Show Transactions to\" date ");
                                vm.SelectedStatementLine.TransactionDate = vm.GetNextStatementLineDate();
                            }
                        }
                    }
                }
            }

            // A credit entered on a split line whose first child is on the debit side discards the
            // split. Example: Credit 50, Children[0] with Debit 30 and Credit 0; 30 > 0, so the
            // children are dropped and HasChildren becomes false.
            if (col.UniqueName == "Credit" && dos.HasChildren && dos.Credit > 0 && dos.Children[0].Debit > dos.Children[0].Credit)
            {
                dos.Children = null;
                dos.HasChildren = false;
            }

            // Mirror of the credit case: a debit entered on a split line whose first child is on
            // the credit side also discards the children.
            if (col.UniqueName == "Debit" && dos.HasChildren && dos.Debit > 0 && dos.Children[0].Debit < dos.Children[0].Credit)
            {
                dos.Children = null;
                dos.HasChildren = false;
            }
        }

        /// <summary>
        /// First uses up any pending lock-out failure from grid1_CellEditEnded. Then it blocks
        /// edits on posted lines, except in the IsReconciled column, and redirects Debit or Credit
        /// edits on foreign funds transfers to the funds transfer editor.
        /// </summary>
        private void grid1_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            bool shouldCancel = false;

            if (this.lockOutDateCheckFailed)
            {
                // Resetting both fields before returning means the refocus happens only once for
                // each failed date edit.
                Mediator.Instance.NotifyColleagues("Cashbook.BankStatementNewLineFocus", this.lastRowIndex);
                this.lockOutDateCheckFailed = false;
                this.lastRowIndex = 0;
                e.Cancel = true;
                return;
            }

            var vm = this.DataContext as CbBankRecViewModel;
            var dos = (DOFinBankStatementTran)((FrameworkElement)e.Row).DataContext;
            // While lastRowIndex is 0, a posted line can only have its IsReconciled flag changed.
            if (dos.IsPosted && e.Cell.Column.UniqueName != "IsReconciled" && lastRowIndex == 0)
            {
                shouldCancel = true;
            }

            if (shouldCancel == false)
            {
                if (e.Cell.Column.UniqueName == "Debit" || e.Cell.Column.UniqueName == "Credit")
                {
                    shouldCancel = vm.IsTransactionLineForeignFundsTransfer(dos);
                    if (shouldCancel)
                    {
                        // The amount edit is cancelled, and the transfer command is queued at
                        // ContextIdle so it runs after the grid has finished handling the
                        // cancelled edit.
                        this.Dispatcher.BeginInvoke(
                            new Action(delegate
                                {
                                    vm.EditFundsTransferCommand.Execute(true);
                                }),
                            DispatcherPriority.ContextIdle);
                    }
                }
            }

            e.Cancel = shouldCancel;
        }

        private void grid1_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var dos = e.DataElement as DOFinBankStatementTran;
            if (row != null && dos != null)
            {
                // The expander is shown only for lines that have children.
                row.IsExpandable = dos.HasChildren;
            }

            // Lines with a parent ID are hidden in the top grid because they appear inside their
            // parent's child grid. This uses row from above, so it assumes e.Row is a GridViewRow.
            if (dos != null && dos.ParentStatementTranID > 0)
            {
                row.Visibility = Visibility.Collapsed;
            }
        }

        private void grid1_RowIsExpandedChanged(object sender, RowEventArgs e)
        {
            // Expanding or collapsing selects the row, so grid1.SelectedItem follows the line the
            // user is working on.
            e.Row.IsSelected = true;
        }

        private void Detail_Click(object sender, RoutedEventArgs e)
        {
            // Commits any pending edit in grid1 before the detail action goes on.
            this.grid1.CommitEdit();
        }

        /// <summary>
        /// After a child row edit, the parent row is recoloured according to IsParentValid. If the
        /// edited row is the last one and has an account or an amount, a new child line is added
        /// and edited right away, so split lines can be entered one after another.
        /// </summary>
        private void gridChildren_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            var viewModel = this.DataContext as CbBankRecViewModel;
            var grid = sender as RadGridView;
            var parentRow = grid.ParentRow;
            bool test;
            bool test2;

            if (parentRow != null)
            {
                // Only the return value is used; both out values are discarded.
                if (viewModel.IsParentValid((DOFinBankStatementTran)((FrameworkElement)parentRow).DataContext, out test, out test2) == false)
                {
                    parentRow.Background = Brushes.PaleVioletRed;
                }
                else
                {
                    parentRow.Background = null;
                }
            }

            // The last child row is used, with the index clamped to 0 when the grid is empty.
            int index = (sender as RadGridView).Items.Count - 1;
            if (index < 0)
            {
                index = 0;
            }

            var dos = (DOFinBankStatementTran)(sender as RadGridView).Items[index];
            // Rows are matched by BankStatementTranID to decide whether the edited row is the last
            // one.
            if ((((RadRowItem)e.Row).Item as DOFinBankStatementTran).BankStatementTranID == dos.BankStatementTranID && (dos.TransactionGLAccountID > 0 || dos.Credit > 0 || dos.Debit > 0))
            {
                viewModel.AddChildLineCommand.Execute(true);

                (sender as RadGridView).Rebind();
                var itemsCount = (sender as RadGridView).Items.Count;
                // After Rebind, the last item is taken to be the line AddChildLineCommand just
                // added, and editing starts in its first column.
                object item = (sender as RadGridView).Items[itemsCount - 1];
                Telerik.Windows.Controls.GridViewColumn col = (sender as RadGridView).Columns[0];
                var info = new GridViewCellInfo(item, col, sender as RadGridView);
                (sender as RadGridView).CurrentCellInfo = info;
                (sender as RadGridView).BeginEdit();
            }
        }

        private void gridChildren_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            var dos = ((FrameworkElement)e.Row).DataContext as DOFinBankStatementTran;

            var grid = sender as RadGridView;
            var parentRow = grid.ParentRow;

            // A blank child line (no account, no debit, no credit) is accepted without further
            // checks.
            if (dos.TransactionGLAccountID <= 0 && dos.Credit <= 0 && dos.Debit <= 0)
            {
                e.IsValid = true;
                ((RadGridView)e.Source).RowValidating -= this.grid1_RowValidating;
                return;
            }

            // Unlike top-level lines, every child line with a value needs a tax group.
            if (dos.TaxGroupID <= 0)
            {
                var validationResult = new GridViewCellValidationResult();
                validationResult.PropertyName = "Tax";
                validationResult.ErrorMessage = "The tax group cannot be empty.";
                e.ValidationResults.Add(validationResult);
                e.IsValid = false;
            }

            if (dos.Credit <= 0 && dos.Debit <= 0)
            {
                // The column named in the error follows the parent's side. Example: parent Debit
                // 100, Credit 0 gives "Debit". Without a parent row, the child's own values
                // decide, and with both zero that gives "Credit".
                var columnName = dos.Debit > dos.Credit ? "Debit" : "Credit";

                if (parentRow != null)
                {
                    var parent = parentRow.DataContext as DOFinBankStatementTran;
                    columnName = parent.Debit > parent.Credit ? "Debit" : "Credit";
                }

                var validationResult = new GridViewCellValidationResult();
                validationResult.PropertyName = columnName;
                validationResult.ErrorMessage = string.Format("The {0} value must be greater than zero.", columnName.ToLower());
                e.ValidationResults.Add(validationResult);
                e.IsValid = false;

                // Scans backwards and focuses the last visible cell; setting i to -1 ends the loop
                // after the first match.
                for (int i = e.Row.Cells.Count - 1; i >= 0; i--)
                {
                    if (e.Row.Cells[i].Column.IsVisible)
                    {
                        e.Row.Cells[i].Focus();
                        i = -1;
                    }
                }
            }

            if (dos.Credit > 0 && dos.Debit > 0)
            {
                var validationResult = new GridViewCellValidationResult();
                validationResult.PropertyName = "Credit";
                validationResult.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
                e.ValidationResults.Add(validationResult);
                e.IsValid = false;
            }

            // Errors are collected rather than returned early, so several messages can show at
            // once. An invalid row is kept selected.
            if (!e.IsValid)
            {
                e.Row.IsSelected = true;
                return;
            }

            ((RadGridView)e.Source).RowValidating -= this.grid1_RowValidating;
        }

        /// <summary>
        /// Top-level row validation. Each check runs only while the row is still valid, so at most
        /// one error message is added.
        /// </summary>
        private void grid1_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            var dos = ((FrameworkElement)e.Row).DataContext as DOFinBankStatementTran;
            var viewModel = this.DataContext as CbBankRecViewModel;

            // A blank line (no account, no amounts) is valid, and any highlight on it is cleared.
            if (dos.TransactionGLAccountID <= 0 && dos.Credit <= 0 && dos.Debit <= 0)
            {
                e.Row.Background = null;
                e.IsValid = true;
                return;
            }

            if (e.IsValid)
            {
                if (dos.HasChildren)
                {
                    bool isValid, hasDebits;
                    // For a split line, an invalid parent/children balance fails the row without
                    // adding a message.
                    if (!viewModel.IsParentValid(dos, out isValid, out hasDebits))
                    {
                        e.IsValid = false;
                    }
                    else
                    {
                        e.Row.Background = null;
                    }
                }
            }

            if (e.IsValid && dos.Credit > 0 && dos.Debit > 0)
            {
                var validationResult = new GridViewCellValidationResult();
                validationResult.PropertyName = "Credit";
                validationResult.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
                e.ValidationResults.Add(validationResult);
                e.IsValid = false;
            }

            if (e.IsValid && dos.Credit <= 0 && dos.Debit <= 0)
            {
                // Both amounts are at most 0 here, so with zeros this yields "Credit".
                var columnName = dos.Debit > dos.Credit ? "Debit" : "Credit";

                var validationResult = new GridViewCellValidationResult();
                validationResult.PropertyName = columnName;
                validationResult.ErrorMessage = string.Format("The {0} value must be greater than zero.", columnName.ToLower());
                e.ValidationResults.Add(validationResult);
                e.IsValid = false;
            }

            // Only unposted lines without children need their own GL account and tax group.
            // Example: Credit 20 with account 0 fails with the GL Account message, and the tax
            // group is not checked.
            if (e.IsValid && !dos.HasChildren && !dos.IsPosted)
            {
                if (dos.TransactionGLAccountID <= 0)
                {
                    var validationResult = new GridViewCellValidationResult();
                    validationResult.PropertyName = "Account";
                    validationResult.ErrorMessage = "The GL Account cannot be empty.";
                    e.ValidationResults.Add(validationResult);
                    e.IsValid = false;
                }

                if (e.IsValid && dos.TaxGroupID <= 0)
                {
                    var validationResult = new GridViewCellValidationResult();
                    validationResult.PropertyName = "Tax";
                    validationResult.ErrorMessage = "The tax group cannot be empty.";
                    e.ValidationResults.Add(validationResult);
                    e.IsValid = false;
                }
            }

            if (!e.IsValid)
            {
                e.Row.IsSelected = true;
            }
            else
            {
                e.Row.Background = null;
            }
        }

        /// <summary>
        /// Sets up each child row from its parent line: read-only when the parent is posted, the
        /// parent's ImageForIsEditable copied, and only the amount column on the parent's side
        /// shown.
        /// </summary>
        private void gridChildren_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;

            if (row != null)
            {
                var dosParent = (DOFinBankStatementTran)row.DataContext;
                gridChildren.IsReadOnly = dosParent.IsPosted;

                if (e != null && e.Row != null && e.Row.DataContext != null && e.Row.DataContext is DOFinBankStatementTran)
                {
                    DOFinBankStatementTran child = e.Row.DataContext as DOFinBankStatementTran;
                    child.ImageForIsEditable = dosParent.ImageForIsEditable;
                    // A child with zero amounts that is the parent's only child is the freshly
                    // created split line, so editing starts in its first column and the parent row
                    // is selected.
                    if (child.Debit + child.Credit == 0 && ((DOFinBankStatementTran)row.DataContext).HasChildren == true && ((DOFinBankStatementTran)row.DataContext).Children.Count == 1)
                    {
                        var info = new GridViewCellInfo(child, e.Row.Cells[0].Column, gridChildren);
                        gridChildren.CurrentCellInfo = info;
                        gridChildren.BeginEdit();
                        row.IsSelected = true;
                    }

                    // Example: parent Credit 80, Debit 0 shows Credit and hides Debit. When debit
                    // and credit are equal, the loop below shows Debit. Column visibility applies
                    // to the whole child grid, not just this row.
                    if (dosParent.Credit > dosParent.Debit)
                    {
                        for (int index = 0; index < e.Row.Cells.Count; index++)
                        {
                            if (e.Row.Cells[index].Column.UniqueName == "Credit")
                            {
                                e.Row.Cells[index].Column.IsVisible = true;
                            }

                            if (e.Row.Cells[index].Column.UniqueName == "Debit")
                            {
                                e.Row.Cells[index].Column.IsVisible = false;
                            }
                        }

                        return;
                    }

                    for (int index = 0; index < e.Row.Cells.Count; index++)
                    {
                        if (e.Row.Cells[index].Column.UniqueName == "Credit")
                        {
                            e.Row.Cells[index].Column.IsVisible = false;
                        }

                        if (e.Row.Cells[index].Column.UniqueName == "Debit")
                        {
                            e.Row.Cells[index].Column.IsVisible = true;
                        }
                    }
                }
            }
        }

        private void gridChildren_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
        {
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;

            // Selecting inside a child grid also selects its parent row, so grid1.SelectedItem
            // stays the parent line.
            if (row != null && row.IsSelected == false)
            {
                row.IsSelected = true;
            }
        }

        /// <summary>
        /// Expands the top-level line at currentRowIndex and then, after the dispatcher has built
        /// the rows, recolours the selected line by IsParentValid. If that line is at
        /// currentRowIndex, the first child is selected and edited in the second column.
        /// </summary>
        [MediatorMessageSink("Cashbook.ChildStatementLineFocus")]
        private void Cashbook_ChildStatementLineFocusMessageSink(int currentRowIndex)
        {
            var viewModel = this.DataContext as CbBankRecViewModel;

            // Indexes past the end of Items are ignored.
            if (this.grid1.ItemsSource != null && currentRowIndex < this.grid1.Items.Count)
            {
                this.grid1.ExpandHierarchyItem(this.grid1.Items[currentRowIndex]);

                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    // ChildrenOfType walks the visual tree, so only rows that currently exist as
                    // visuals are visited.
                    foreach (var row in this.grid1.ChildrenOfType<GridViewRow>())
                    {
                        if (row.DataContext == this.grid1.SelectedItem)
                        {
                            bool isValid, hasDebits;
                            if (!viewModel.IsParentValid((DOFinBankStatementTran)((FrameworkElement)row).DataContext, out isValid, out hasDebits))
                            {
                                var currentRow = row;
                                this.Dispatcher.Invoke(new Action(delegate
                                {
                                    currentRow.Background = Brushes.PaleVioletRed;
                                }));
                            }
                            else
                            {
                                row.Background = null;
                            }
                        }

                        if (row.DataContext == this.grid1.SelectedItem && this.grid1.SelectedItem == this.grid1.Items[currentRowIndex])
                        {
                            var childGrid = row.ChildrenOfType<RadGridView>().FirstOrDefault();
                            if (childGrid != null)
                            {
                                childGrid.SelectedItem = childGrid.Items[0];
                                Telerik.Windows.Controls.GridViewColumn col = childGrid.Columns[1];
                                var info = new GridViewCellInfo(childGrid.SelectedItem, col, childGrid);
                                childGrid.CurrentCellInfo = info;
                                childGrid.BeginEdit();
                            }
                        }
                    }
                }));
            }
        }

        [MediatorMessageSink("Cashbook.BankStatementNewLineFocus")]
        private void Cashbook_BankStatementNewLineFocusMessageSink(int currentRowIndex)
        {
            // Deferred so the grid has its items before an edit starts. The index is clamped to
            // the last row: with 5 items, index 9 becomes 4. Editing starts in the first column.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(delegate
                {
                    if (this.grid1.ItemsSource != null && this.grid1.Items.Count > 0)
                    {
                        int maxIndex = this.grid1.Items.Count - 1;
                        currentRowIndex = currentRowIndex > maxIndex ? maxIndex : currentRowIndex;
                        object item = this.grid1.Items[currentRowIndex];
                        Telerik.Windows.Controls.GridViewColumn firstColumn = this.grid1.Columns[0];
                        GridViewCellInfo info = new GridViewCellInfo(item, firstColumn, this.grid1);
                        this.grid1.CurrentCellInfo = info;
                        this.grid1.BeginEdit();
                    }
                    else
                    {
                        // With no items, BeginEdit is called without setting a current cell.
                        this.grid1.BeginEdit();
                    }
                }),
            DispatcherPriority.Normal);
        }
    }
}
