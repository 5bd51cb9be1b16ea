/*
 * Code-behind for a WPF user control whose main Telerik RadGridView, grid1, lists
 * DOFinBankStatementTran lines, and whose nested RadGridView (the gridChildren handlers) lists a
 * line's child split lines. The constructor attaches grid1's selection, expansion, validation and
 * delete events, and the remaining handlers react to cell edits, row loading and row edit ends.
 * Validation and focus logic read and set fields on the transactions, and call into the view model
 * taken from DataContext, which is cast to CbBankRecReceiptViewModel or CbBankRecViewModel
 * depending on the handler. Methods marked with MediatorMessageSink let other code ask, by message
 * name, for focus on a new line or on a child line.
 */
#pragma warning disable 1591

namespace Infusion.SyneLin 
{
    using System;
    using Cinch;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;
    using Telerik.Windows.Data;
    using Infusion.DataObjects.Financials;
    using Infusion.ViewModels;
    using Infusion.WpfCustomControls;
    using System.Windows.Threading;
    using Infusion.DataObjects;
    using GridViewColumn = Telerik.Windows.Controls.GridViewColumn;

    /// <summary>
    /// Interaction logic for BankRecReceiptView.xaml
    /// </summary>
    public partial class CbBankRecReceiptView : InfUserControl
    {
 

       
        /// <summary>
        /// Registering with the Mediator is what lets the MediatorMessageSink methods below receive
        /// messages. Events are attached after InitializeComponent because grid1 only exists once
        /// the XAML has been loaded.
        /// </summary>
        public CbBankRecReceiptView()
        {
            InitializeComponent();
            Mediator.Instance.Register(this);
            grid1.RowIsExpandedChanged += new EventHandler<RowEventArgs>(grid1_RowIsExpandedChanged);
            grid1.SelectionChanged += new EventHandler<SelectionChangeEventArgs>(grid1_SelectionChanged);
            grid1.RowValidating += new EventHandler<GridViewRowValidatingEventArgs>(grid1_RowValidating);
            grid1.Deleting += new EventHandler<GridViewDeletingEventArgs>(grid1_Deleting);
            this.grid1.PreviewMouseLeftButtonUp +=new MouseButtonEventHandler(grid1_PreviewMouseLeftButtonUp); 
        }

        void grid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as RadGridView;
            // The element under the mouse is hit-tested, and TryFindParent walks up from it to any
            // enclosing RadComboBox. A single click anywhere inside a combo cell therefore opens
            // its drop-down. Any exception thrown while opening it is swallowed.
            UIElement clickedElement = grid.InputHitTest(e.GetPosition(grid))as UIElement;
            RadComboBox ancestor = TreeHelper.TryFindParent<RadComboBox>(clickedElement);
            if (ancestor != null)
            {
                if (!ancestor.IsDropDownOpen)
                {
                    try
                    {
                        ancestor.IsDropDownOpen = true;
                    }
                    catch (Exception)
                    {
                    }
                }

            }
        }

        /// <summary>
        /// A posted transaction cannot be deleted from the grid: the delete is cancelled whenever
        /// the selected line has IsPosted set.
        /// </summary>
        void grid1_Deleting(object sender, GridViewDeletingEventArgs e)
        {
            if ((grid1.SelectedItem as DOFinBankStatementTran).IsPosted)
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// Runs after a cell edit on a top-level line. It lets the view model react to the edit,
        /// drops child lines whose direction no longer matches the parent, moves on to the next
        /// cell when that applies, and recalculates the balance every time.
        /// </summary>
        void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            DOFinBankStatementTran tran = ((FrameworkElement)e.Cell).DataContext as DOFinBankStatementTran;
            GridViewColumn col = e.Cell.Column as GridViewColumn;

            var vm = this.DataContext as CbBankRecReceiptViewModel;

            var moveToNext = true;

            if (col.UniqueName == "TransactionGLAccount.AccountCode")
            {
                vm.UpdateTran(tran);

                // When the selected statement line is the only one in the source (index 0, count
                // 1), moving to the next cell is skipped after an account edit.
                if (vm.SelectedStatementLine != null && vm.StatementLinesSource != null && vm.StatementLinesSource.IndexOf(vm.SelectedStatementLine) == 0  && vm.StatementLinesSource.Count == 1)
                {
                    moveToNext = false;
                }
            }


            // A parent that is now a credit cannot keep debit children. For example, if Credit is
            // set to 50 while the first child has Debit 20 and Credit 0, the children are cleared
            // and HasChildren becomes false. Only Children[0] is checked.
            if (col.UniqueName == "Credit" && tran.HasChildren && tran.Credit > 0 && tran.Children[0].Debit > tran.Children[0].Credit)
            {
                tran.Children = null;
                tran.HasChildren = false;
            }

            // This is the mirror rule for debits: when Debit is above zero and the first child is
            // credit-heavy, the child lines are removed.
            if (col.UniqueName == "Debit" && tran.HasChildren && tran.Debit > 0 && tran.Children[0].Debit < tran.Children[0].Credit)
            {
                tran.Children = null;
                tran.HasChildren = false;
            }

            if (moveToNext)
            {
                // CellEditEndedCommand advances to the next cell. RefreshBalance below runs
                // whether or not the move happens.
                vm.CellEditEndedCommand.Execute(true);
            }


            vm.RefreshBalance();
        }

        void grid1_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
        }

        /// <summary>
        /// When the view model has FocusOnPayeeTextBox set, an attempt to edit the GL account cell
        /// is cancelled and focus goes to PayeeTextBox instead. The flag is then cleared, so the
        /// redirect happens once.
        /// </summary>
        void grid1_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
        {
            var vm = this.DataContext as CbBankRecReceiptViewModel;

            if (e.Cell.Column.UniqueName == "TransactionGLAccount.AccountCode" && vm.FocusOnPayeeTextBox)
            {
                e.Cancel = true;
                PayeeTextBox.Focus();
                vm.FocusOnPayeeTextBox = false;
            }


            var tran = (e.Row as FrameworkElement).DataContext as DOFinBankStatementTran;

            // On posted lines only the IsReconciled column remains editable. Every other edit is
            // cancelled.
            if (tran.IsPosted && e.Cell.Column.UniqueName != "IsReconciled")
            {
                e.Cancel = true;
            }
        }


        /// <summary>
        /// The expand toggle appears only on lines that have children. Lines with a
        /// ParentStatementTranID above zero are hidden in the top-level grid, so child lines show
        /// only inside their parent's nested grid.
        /// </summary>
        void grid1_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            var row = e.Row as GridViewRow;
            var tran = e.DataElement as DOFinBankStatementTran;

            if (row != null && tran != null)
            {
                row.IsExpandable = tran.HasChildren;
            }

            if (tran != null && tran.ParentStatementTranID > 0)
            {
                row.Visibility = Visibility.Collapsed;
            }


          
        }


        void gridChildren_DataLoaded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The requested index is clamped to the last row. For example, index 7 with 5 items
        /// becomes 4. That row's first column becomes the current cell, and editing starts there.
        /// </summary>
        [MediatorMessageSink("Cashbook.BankStatementNewLineFocus")]
        void Cashbook_BankStatementNewLineFocusMessageSink(int currentRowIndex)
        {
            
            if (grid1.ItemsSource != null && grid1.Items.Count > 0)
            {
                var lastindex = grid1.Items.Count - 1;
                currentRowIndex = currentRowIndex > lastindex ? lastindex : currentRowIndex;

                object item = grid1.Items[currentRowIndex];
                GridViewColumn column = grid1.Columns[0];
                GridViewCellInfo gridViewCellInfo = new GridViewCellInfo(item, column, grid1);
                grid1.CurrentCellInfo = gridViewCellInfo;
                grid1.BeginEdit();
                return;
            }

            // With no items source or no rows, BeginEdit is still called, but no current cell is
            // set first.
            grid1.BeginEdit();

        }

        [MediatorMessageSink("Cashbook.StatementLineRefresh")]
        void Cashbook_StatementLineRefreshMessageSink(bool dummy)
        {
        }


        /// <summary>
        /// Expanding or collapsing a row also selects it, so the view model's selected item follows
        /// the row the user is working in.
        /// </summary>
        void grid1_RowIsExpandedChanged(object sender, RowEventArgs e)
        {
            e.Row.IsSelected = true;
        }

        /// <summary>
        /// Expands the parent line at the given index, then defers the rest to the dispatcher. The
        /// deferral means the nested grid's rows have been generated before ChildrenOfType searches
        /// the visual tree for them.
        /// </summary>
        [MediatorMessageSink("Cashbook.ChildStatementLineFocus")]
        void Cashbook_ChildStatementLineFocusMessageSink(int currentRowIndex)
        {
            if (grid1.ItemsSource != null && currentRowIndex < grid1.Items.Count)
            {
                grid1.ExpandHierarchyItem(grid1.Items[currentRowIndex]);
             
                Action action = null;
                action = delegate()
                {
                    var list = this.grid1.ChildrenOfType<GridViewRow>().ToList();


                    foreach (var row in list)
                    {
                        {
                            if (row.DataContext == grid1.SelectedItem)
                            {
                                var tran = row.DataContext as DOFinBankStatementTran;
                                // Sending the selected line on the InsertValidatedBankRecTransLine
                                // message comes before the IsValid check below, so the background
                                // reflects the line's state after that handling.
                                Mediator.Instance.NotifyColleagues<DOFinBankStatementTran>("Cashbook.InsertValidatedBankRecTransLine", tran);

                                if (!tran.IsValid)
                                {
                                    //in error
                                    Action actions = delegate()
                                    {
                                        row.Background = Brushes.PaleVioletRed;
                                    };
                                    this.Dispatcher.Invoke(actions);
                                }
                                else
                                {
                                    row.Background = null;
                                }
                            }

                            // Once the chosen parent is selected, editing starts on the first
                            // child line in column 1 of its own nested grid.
                            if (row.DataContext == grid1.SelectedItem && grid1.SelectedItem == grid1.Items[currentRowIndex])
                            {
                                var gridChildren = row.ChildrenOfType<RadGridView>().FirstOrDefault();

                                if (gridChildren != null)
                                {
                                    // Editing starts on the nested grid's first item, at column
                                    // index 1 rather than 0.
                                    gridChildren.SelectedItem = gridChildren.Items[0];



                                    GridViewColumn column2 = gridChildren.Columns[1];
                                    GridViewCellInfo gridViewCellInfo2 = new GridViewCellInfo(gridChildren.SelectedItem, column2, gridChildren);
                                    gridChildren.CurrentCellInfo = gridViewCellInfo2;
                                    gridChildren.BeginEdit();
                                }
                            }

                        }

                    }

                };
                this.Dispatcher.BeginInvoke(action);
 
            }
        }


        private void Detail_Click(object sender, RoutedEventArgs e)
        {
            // Commits any pending cell edit in grid1 when the detail button is clicked.
            grid1.CommitEdit();
        }


        

        /// <summary>
        /// After a child row edit, the parent row is tinted when the view model's IsParentValid
        /// rejects the parent, and the tint is cleared when it passes.
        /// </summary>
        void gridChildren_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
        {
            var viewmodel = this.DataContext as CbBankRecViewModel;
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;

            bool isDC;
            bool isEmptyLine;

            if (row != null)
            {
                if (!viewmodel.IsParentValid((row as FrameworkElement).DataContext as DOFinBankStatementTran, out isDC, out isEmptyLine))
                {
                    row.Background = Brushes.PaleVioletRed;
                }
                else
                {
                    row.Background = null;
                }
            }

            // The index is clamped to 0 so that it cannot go negative. It picks the last child,
            // used to detect an edit on the final line.
            var count = (sender as RadGridView).Items.Count - 1;

            if (count < 0)
            {
                count = 0;
            }

            var lastTran = (sender as RadGridView).Items[count] as DOFinBankStatementTran;

            var tran = e.Row.Item as DOFinBankStatementTran;

            if (tran.BankStatementTranID == lastTran.BankStatementTranID)
            {
                // A last line with no account, no credit and no debit counts as blank. No new line
                // is added after it, which stops blank lines from chaining.
                if (lastTran.TransactionGLAccountID <= 0 && lastTran.Credit <= 0 && lastTran.Debit <= 0)
                {
                    return;
                }

                // A new child line is added through the view model. The nested grid is rebound so
                // the new line shows up, and editing starts in column 0 of the new last item.
                viewmodel.AddChildLineCommand.Execute(true);
                (sender as RadGridView).Rebind();
                var lastindex = (sender as RadGridView).Items.Count;
                object item = (sender as RadGridView).Items[lastindex - 1];
                GridViewColumn column = (sender as RadGridView).Columns[0];
                GridViewCellInfo gridViewCellInfo = new GridViewCellInfo(item, column, sender as RadGridView);
                (sender as RadGridView).CurrentCellInfo = gridViewCellInfo;
                (sender as RadGridView).BeginEdit();
            }
        }

        /// <summary>
        /// Validates a child line. A completely blank line is accepted and not checked further.
        /// Otherwise a tax group is required, a positive amount is required, and credit and debit
        /// cannot both be set.
        /// </summary>
        void gridChildren_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            var tran = (e.Row as FrameworkElement).DataContext as DOFinBankStatementTran;
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;

            if (tran.TransactionGLAccountID <= 0 && tran.Credit <= 0 && tran.Debit <= 0)
            {
                e.IsValid = true;
                (e.Source as RadGridView).RowValidating -= grid1_RowValidating;
                return;
            }

            if (tran.TaxGroupID <= 0)
            {
                var result = new GridViewCellValidationResult();
                result.PropertyName = "Tax";
                result.ErrorMessage = "The tax group cannot be empty.";
                e.ValidationResults.Add(result);
                e.IsValid = false;
            }

            if (tran.Credit <= 0 && tran.Debit <= 0)
            {

                // The error is attached to the parent's direction when a parent row exists. For
                // example, a parent with Debit 100 and Credit 0 gives the message "The debit value
                // must be greater than zero."
                var propertyName = tran.Debit > tran.Credit ? "Debit" : "Credit";

                if (row != null)
                {
                    var parentTran = (row as FrameworkElement).DataContext as DOFinBankStatementTran;
                    propertyName = parentTran.Debit > parentTran.Credit ? "Debit" : "Credit";
                }

                var result = new GridViewCellValidationResult();
                result.PropertyName = propertyName;
                result.ErrorMessage = string.Format("The {0} value must be greater than zero.", propertyName.ToLower());
                e.ValidationResults.Add(result);
                e.IsValid = false;

                //ensure the that the credit or the debit gets marked as editable so that the control gets highlighted.
                for (int i = e.Row.Cells.Count - 1; i >= 0; i--)
                {
                    if (e.Row.Cells[i].Column.IsVisible)
                    {
                        e.Row.Cells[i].Focus();
                        i = -1;
                    }
                }

            }

            if (tran.Credit > 0 && tran.Debit > 0)
            {
                var result = new GridViewCellValidationResult();
                result.PropertyName = "Credit";
                result.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
                e.ValidationResults.Add(result);
                e.IsValid = false;
            }

            if (!e.IsValid)
            {
                e.Row.IsSelected = true;
               return;
            }

            (e.Source as RadGridView).RowValidating -= grid1_RowValidating;
        }



        /// <summary>
        /// Validates a top-level line. A blank line (no account, credit or debit) is valid and its
        /// tint is cleared. The remaining rules each run only while e.IsValid is still true, so at
        /// most one validation result is added per pass from this handler.
        /// </summary>
        void grid1_RowValidating(object sender, GridViewRowValidatingEventArgs e)
        {
            var tran = (e.Row as FrameworkElement).DataContext as DOFinBankStatementTran;

            if (tran.TransactionGLAccountID <= 0
               && tran.Credit <= 0
               && tran.Debit <= 0)
            {
                e.Row.Background = null;
                e.IsValid = true;
                return;
            }



            if (e.IsValid && tran.HasChildren)
            {
                // For a parent with children, the line is broadcast for insertion first, and its
                // IsValid afterwards decides the row's result.
                Mediator.Instance.NotifyColleagues<DOFinBankStatementTran>("Cashbook.InsertValidatedBankRecTransLine", tran); 

                if(!tran.IsValid)
                {
                    e.IsValid = false;
                }
                else
                {
                    e.Row.Background = null;
                }
            }


            if (e.IsValid && tran.Credit > 0 && tran.Debit > 0)
            {
                var result = new GridViewCellValidationResult();
                result.PropertyName = "Credit";
                result.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
                e.ValidationResults.Add(result);
                e.IsValid = false;
            }


            // Only unposted lines without children must carry a GL account and then a tax group.
            // When the account is missing, the tax check is skipped.
            if (e.IsValid && !tran.HasChildren && !tran.IsPosted)
            {
                if (tran.TransactionGLAccountID <= 0)
                {
                    var result = new GridViewCellValidationResult();
                    result.PropertyName = "Account";
                    result.ErrorMessage = "The GL Account cannot be empty.";
                    e.ValidationResults.Add(result);
                    e.IsValid = false;
                }

                if (e.IsValid && tran.TaxGroupID <= 0)
                {
                    var result = new GridViewCellValidationResult();
                    result.PropertyName = "Tax";                      
                    result.ErrorMessage = "The tax group cannot be empty.";
                    e.ValidationResults.Add(result);
                    e.IsValid = false;
                }
            }


            // Invalid rows are selected so the user lands on them. Valid rows lose any error
            // background.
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
        /// Passes the tax calculation to the view model, with DataContext read as
        /// CbBankRecViewModel.
        /// </summary>
        public decimal GetTheTaxComponent(DOFinBankStatementTran tran)
        {
            var existingStatementLines = this.DataContext as CbBankRecViewModel;

            return existingStatementLines.GetTheTaxComponent(tran);

        }

        
        void gridChildren_RowLoaded(object sender, RowLoadedEventArgs e)
        {
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;
            if (row != null)
            {
                var tran = (row as FrameworkElement).DataContext as DOFinBankStatementTran;
                // The nested grid is read-only whenever its parent line is posted. Each child also
                // copies the parent's ImageForIsEditable, so the edit indicator matches the
                // parent.
                gridChildren.IsReadOnly = tran.IsPosted;

                if (e != null && e.Row != null&& e.Row.DataContext != null && e.Row.DataContext is DOFinBankStatementTran)
                {
                    var currentTran = e.Row.DataContext as DOFinBankStatementTran;
                    currentTran.ImageForIsEditable = tran.ImageForIsEditable; 

                    // When the parent has exactly one child and that child's debit plus credit is
                    // zero, editing starts in the child's first cell and the parent row is
                    // selected.
                    if (currentTran.Debit + currentTran.Credit == 0 && (row as FrameworkElement).DataContext is DOFinBankStatementTran && ((row as FrameworkElement).DataContext as DOFinBankStatementTran).HasChildren && ((row as FrameworkElement).DataContext as DOFinBankStatementTran).Children.Count == 1)
                    {

                        var gridViewCellInfo = new GridViewCellInfo(currentTran, e.Row.Cells[0].Column, gridChildren);
                        gridChildren.CurrentCellInfo = gridViewCellInfo;
                        gridChildren.BeginEdit();
                        row.IsSelected = true;
                    }




                    // Only the parent's direction is shown. Credit greater than Debit shows the
                    // Credit column and hides Debit. Otherwise, including when they are equal,
                    // Debit is shown and Credit hidden. The change applies to the grid's columns,
                    // not just to this row.
                    if(tran.Credit > tran.Debit)
                    {
                        for (int i = 0; i < e.Row.Cells.Count; i++)
                        {
                            if (e.Row.Cells[i].Column.UniqueName == "Credit")
                            {
                                e.Row.Cells[i].Column.IsVisible = true;
                            }

                            if (e.Row.Cells[i].Column.UniqueName == "Debit")
                            {
                                e.Row.Cells[i].Column.IsVisible = false;
                            }
                        }

                    }
                    else
                    {
                        for (int i = 0; i < e.Row.Cells.Count; i++)
                        {
                            if (e.Row.Cells[i].Column.UniqueName == "Credit")
                            {
                                e.Row.Cells[i].Column.IsVisible = false;
                            }

                            if (e.Row.Cells[i].Column.UniqueName == "Debit")
                            {
                                e.Row.Cells[i].Column.IsVisible = true;
                            }
                        }
                    }
                }
            }
        }



        void gridChildren_SelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            var gridChildren = sender as RadGridView;
            var row = gridChildren.ParentRow;

                // Selecting inside a nested grid also selects its parent row, keeping the
                // top-level selection on the line being edited.
                if (row != null && !row.IsSelected)
                {
                    row.IsSelected = true;
                }
        }
    }
}

#pragma warning restore 1591
