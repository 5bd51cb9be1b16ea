/*
 * Code-behind for a WPF view that edits bank statement transactions in a Telerik hierarchical
 * grid, where a transaction can be split into child lines shown in a nested grid under its row.
 * The constructor wires the main grid's events and registers the view with the Cinch mediator so
 * the message sink methods receive focus requests by key. Cell edits, row edits and validation
 * results are passed to the view model in DataContext, and rows that fail a check are selected or
 * painted pale violet red. Posted transactions cannot be deleted or edited, except in the
 * IsReconciled column. Nested grid handlers keep the parent row selected, add a new blank split
 * when the last one is filled, and show only the Credit or Debit column that matches the parent's
 * side.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Cinch;
using System.Windows.Threading;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using Infusion.ViewModels;
using Infusion.DataObjects.Financials;


namespace Infusion.SyneLin
{
	/// <summary>
	/// Interaction logic for CbBankRecPaymentView.xaml
	/// </summary>
	public partial class CbBankRecPaymentView : InfUserControl
	{
		public CbBankRecPaymentView()
		{
			InitializeComponent();
			// Registration lets the methods marked with MediatorMessageSink receive the matching
			// mediator messages.
			Mediator.Instance.Register(this);

			this.grid1.RowIsExpandedChanged += new EventHandler<RowEventArgs>(grid1_RowIsExpandedChanged);
			this.grid1.SelectionChanged += new EventHandler<SelectionChangeEventArgs>(grid1_SelectionChanged);
			this.grid1.RowValidating += new EventHandler<GridViewRowValidatingEventArgs>(grid1_RowValidating);
			this.grid1.Deleting += new EventHandler<GridViewDeletingEventArgs>(grid1_Deleting);
			this.grid1.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(grid1_PreviewMouseLeftButtonUp);
		}

		/// <summary>
		/// Hit tests the release point and, if it lies inside a RadComboBox whose list is closed,
		/// opens the list so one click on a combo cell shows its choices. Any exception from
		/// opening it is swallowed.
		/// </summary>
		void grid1_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			RadGridView gd = sender as RadGridView;
			UIElement item = gd.InputHitTest(e.GetPosition(gd)) as UIElement;
			RadComboBox cb = TreeHelper.TryFindParent<RadComboBox>(item);
			if (cb != null && !cb.IsDropDownOpen)
			{
				try
				{
					cb.IsDropDownOpen = true;
				}
				catch (Exception)
				{
				}
			}
		}

		private void grid1_Deleting(object sender, Telerik.Windows.Controls.GridViewDeletingEventArgs e)
		{
			// The cast assumes SelectedItem is a DOFinBankStatementTran; posted transactions
			// cancel the delete.
			if ((grid1.SelectedItem as DOFinBankStatementTran).IsPosted)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Pushes a finished cell edit to the CbBankRecPaymentViewModel, drops splits whose side no
		/// longer matches the parent, runs the cell edit command unless it must be skipped, and
		/// always refreshes the balance.
		/// </summary>
		private void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
		{
			DOFinBankStatementTran tran = (DOFinBankStatementTran)((FrameworkElement)e.Cell).DataContext;
			Telerik.Windows.Controls.GridViewColumn column = e.Cell.Column;
			CbBankRecPaymentViewModel vm = this.DataContext as CbBankRecPaymentViewModel;
			bool runCellEditEndedCommand = true;

			if (column.UniqueName == "TransactionGLAccount.AccountCode")
			{
				vm.UpdateTran(tran);
				// The command is skipped only when the selected statement line is the sole line in
				// the source, i.e. IndexOf returns 0 and Count is 1.
				if (vm.SelectedStatementLine != null &&
					vm.StatementLinesSource != null && vm.StatementLinesSource.IndexOf(vm.SelectedStatementLine) == 0 && vm.StatementLinesSource.Count == 1)
				{
					runCellEditEndedCommand = false;
				}
			}

			// Only the first split decides which side the splits are on. Example: Credit edited to
			// 50 while Children[0] has Debit 20 and Credit 0, so 20 > 0 and the splits are
			// cleared.
			if (column.UniqueName == "Credit" && tran.HasChildren && tran.Credit > 0.0 &&
				tran.Children[0].Debit > tran.Children[0].Credit)
			{
				//remove splits because of amount changes
				tran.Children = null;
				tran.HasChildren = false;
			}

			if (column.UniqueName == "Debit" && tran.HasChildren && tran.Debit > 0.0 && tran.Children[0].Debit < tran.Children[0].Credit)
			{
				//remove splits because of amount changes
				tran.Children = null;
				tran.HasChildren = false;
			}

			if (runCellEditEndedCommand)
			{
				vm.CellEditEndedCommand.Execute(true);
			}

			// Runs whether or not the command ran.
			vm.RefreshBalance();
		}

		private void grid1_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
		{
		}

		/// <summary>
		/// While the view model flags FocusOnPayeeTextBox, entering the GL account cell is
		/// cancelled and focus goes to the payee box; clearing the flag makes this happen once per
		/// request.
		/// </summary>
		private void grid1_BeginningEdit(object sender, GridViewBeginningEditRoutedEventArgs e)
		{
			CbBankRecPaymentViewModel vm = this.DataContext as CbBankRecPaymentViewModel;
			if (e.Cell.Column.UniqueName == "TransactionGLAccount.AccountCode" && vm.FocusOnPayeeTextBox)
			{
				e.Cancel = true;
				((UIElement)this.PayeeTextBox).Focus();
				vm.FocusOnPayeeTextBox = false;
			}

			DOFinBankStatementTran tran = (DOFinBankStatementTran)((FrameworkElement)e.Row).DataContext;
			// Posted rows may only change IsReconciled; every other column cancels the edit.
			if (tran.IsPosted && e.Cell.Column.UniqueName != "IsReconciled")
			{
				e.Cancel = true;
			}
		}

		private void grid1_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
		{
			GridViewRow gridViewRow = e.Row as GridViewRow;
			DOFinBankStatementTran localTran = e.DataElement as DOFinBankStatementTran;

			if (gridViewRow != null && localTran != null)
			{
				// Only transactions with children get an expand toggle.
				gridViewRow.IsExpandable = localTran.HasChildren;
			}

			// Split lines have a positive ParentStatementTranID; they are collapsed in the main
			// grid so they appear only inside the parent's nested grid.
			if (localTran != null && localTran.ParentStatementTranID > 0)
			{
				gridViewRow.Visibility = System.Windows.Visibility.Collapsed;
			}
		}

		#region red line column tax settings

		private void gridChildren_DataLoaded(object sender, EventArgs e)
		{
		}

		#endregion red line column tax settings

		#region IMessageSink Members

		/// <summary>
		/// Puts the main grid into edit on column 0 of the requested row, clamped to the last row.
		/// Example: 5 rows and index 9 gives focusTo 4. With no source or no items it starts
		/// editing the current cell as is.
		/// </summary>
		[MediatorMessageSink("Cashbook.BankStatementNewLineFocus")]
		void Cashbook_BankStatementNewLineFocusMessageSink(int currentRowIndex)
		{
			if (grid1.ItemsSource != null && grid1.Items.Count > 0)
			{
				int focusTo = grid1.Items.Count - 1;
				currentRowIndex = (currentRowIndex > focusTo) ? focusTo : currentRowIndex;
				object selectedItem = grid1.Items[currentRowIndex];
				Telerik.Windows.Controls.GridViewColumn c = grid1.Columns[0];
				GridViewCellInfo cellInfo = new GridViewCellInfo(selectedItem, c, grid1);
				grid1.CurrentCellInfo = cellInfo;
				grid1.BeginEdit();
			}
			else
			{
				grid1.BeginEdit();
			}
		}

		/// <summary>
		/// Receives the refresh message but does nothing with it.
		/// </summary>
		[MediatorMessageSink("Cashbook.StatementLineRefresh")]
		void Cashbook_StatementLineRefreshMessageSink(bool dummy)
		{
		}

		#endregion IMessageSink Members

		/// <summary>
		/// Expanding or collapsing a row selects it, so SelectedItem follows the row acted on; the
		/// child focus sink compares rows against SelectedItem.
		/// </summary>
		private void grid1_RowIsExpandedChanged(object sender, RowEventArgs e)
		{
			e.Row.IsSelected = true;
		}

		#region IMessageSink Members

		/// <summary>
		/// Expands the requested row, then defers the rest through the dispatcher so the expanded
		/// row and its nested grid exist before they are searched.
		/// </summary>
		[MediatorMessageSink("Cashbook.ChildStatementLineFocus")]
		void Cashbook_ChildStatementLineFocusMessageSink(int currentRowIndex)
		{
			if (grid1.ItemsSource != null && currentRowIndex < grid1.Items.Count)
			{
				grid1.ExpandHierarchyItem(grid1.Items[currentRowIndex]);

				Dispatcher.BeginInvoke(new Action(() =>
					{
						foreach (GridViewRow row in grid1.ChildrenOfType<GridViewRow>())
						{
							// Only the selected row is sent for split validation; the listener's
							// result is read back from tran.IsValid to color the row.
							if (row.DataContext == grid1.SelectedItem)
							{
								DOFinBankStatementTran tran = row.DataContext as DOFinBankStatementTran;
								Mediator.Instance.NotifyColleagues<DOFinBankStatementTran>("Cashbook.InsertValidatedBankRecTransLine", tran);
								if (!tran.IsValid)
								{
									// Called on the dispatcher thread, Invoke runs the delegate at
									// once.
									Dispatcher.Invoke(new Action(() =>
									{
										row.Background = Brushes.PaleVioletRed;
									}));
								}
								else
								{
									row.Background = null;
								}
							}

							// Focus moves into the child grid of the requested row only, when it is the
							// selected item. Editing starts on the first split at column 1.
							if (row.DataContext == grid1.SelectedItem && grid1.SelectedItem == grid1.Items[currentRowIndex])
							{
								RadGridView rg = row.ChildrenOfType<RadGridView>().FirstOrDefault();
								if (rg != null)
								{
									rg.SelectedItem = rg.Items[0];
									Telerik.Windows.Controls.GridViewColumn c = rg.Columns[1];
									GridViewCellInfo cellInfo = new GridViewCellInfo(rg.SelectedItem, c, rg);
									rg.CurrentCellInfo = cellInfo;
									rg.BeginEdit();
								}
							}
						}
					}));
			}
		}

		#endregion IMessageSink Members

		#region Button Events

		private void Detail_Click(object sender, RoutedEventArgs e)
		{
			// Commits any pending cell edit in the main grid.
			this.grid1.CommitEdit();
		}

		/// <summary>
		/// After a split row edit, rechecks the parent with CbBankRecViewModel.IsParentValid and
		/// colors it. If the edited row is the last split and holds an account or an amount, a new
		/// split is added and editing moves to it, so filling the last line always opens another.
		/// </summary>
		private void gridChildren_RowEditEnded(object sender, GridViewRowEditEndedEventArgs e)
		{
			CbBankRecViewModel vm = this.DataContext as CbBankRecViewModel;
			RadGridView rg = sender as RadGridView;

			GridViewRow parent = rg.ParentRow;

			bool splitsHasMainAcct, splitsDebitAndCreditNotZero;

			if (parent != null)
			{
				if (!vm.IsParentValid((DOFinBankStatementTran)parent.DataContext, out splitsHasMainAcct, out splitsDebitAndCreditNotZero))
				{
					parent.Background = Brushes.PaleVioletRed;
				}
				else
				{
					parent.Background = null;
				}
			}

			// Example: 3 splits give maxIndex 2; an empty grid gives -1, clamped to 0.
			int maxIndex = (sender as RadGridView).Items.Count - 1;
			if (maxIndex < 0)
			{
				maxIndex = 0;
			}
			DOFinBankStatementTran tran = (DOFinBankStatementTran)(sender as RadGridView).Items[maxIndex];
			// Rows are matched by BankStatementTranID, not by reference.
			if ((e.Row.Item as DOFinBankStatementTran).BankStatementTranID == tran.BankStatementTranID)
			{
				if (tran.TransactionGLAccountID > 0 || tran.Credit > 0.0 || tran.Debit > 0.0)
				{
					vm.AddChildLineCommand.Execute(true);

					(sender as RadGridView).Rebind();

					// After Rebind the count includes the added line, so the last item is the new
					// split.
					int dataRow = (sender as RadGridView).Items.Count;
					object selectedItem = (sender as RadGridView).Items[dataRow - 1];
					Telerik.Windows.Controls.GridViewColumn c = (sender as RadGridView).Columns[0];
					GridViewCellInfo cellInfo = new GridViewCellInfo(selectedItem, c, sender as RadGridView);
					(sender as RadGridView).CurrentCellInfo = cellInfo;
					(sender as RadGridView).BeginEdit();
				}
			}
		}

		/// <summary>
		/// A blank split, with no account and no amounts, is accepted at once. Otherwise the tax
		/// group, a nonzero amount and one side only are each checked; the checks are not gated, so
		/// one row can collect several messages.
		/// </summary>
		private void gridChildren_RowValidating(object sender, GridViewRowValidatingEventArgs e)
		{
			DOFinBankStatementTran tran = e.Row.DataContext as DOFinBankStatementTran;
			RadGridView rg = sender as RadGridView;

			GridViewRow parent = rg.ParentRow;

			if (tran.TransactionGLAccountID <= 0 && tran.Credit <= 0.0 && tran.Debit <= 0.0)
			{
				e.IsValid = true;
				(e.Source as RadGridView).RowValidating -= new EventHandler<GridViewRowValidatingEventArgs>(grid1_RowValidating);
				return;
			}

			if (tran.TaxGroupID <= 0)
			{
				GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
				gridViewCellValidationResult.PropertyName = "Tax";
				gridViewCellValidationResult.ErrorMessage = "The tax group cannot be empty.";
				e.ValidationResults.Add(gridViewCellValidationResult);
				e.IsValid = false;
			}

			if (tran.Credit <= 0.0 && tran.Debit <= 0.0)
			{
				// The field named comes from the parent's side. Example: parent Debit 100, Credit
				// 0 gives "Debit" and "The debit value must be greater than zero."; without a
				// parent, both zeros give "Credit".
				string emptyProperty = tran.Debit > tran.Credit ? "Debit" : "Credit";
				if (parent != null)
				{
					DOFinBankStatementTran splitParent = parent.DataContext as DOFinBankStatementTran;
					emptyProperty = splitParent.Debit > splitParent.Credit ? "Debit" : "Credit";
				}

				GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
				gridViewCellValidationResult.PropertyName = emptyProperty;
				gridViewCellValidationResult.ErrorMessage = string.Format("The {0} value must be greater than zero.", emptyProperty.ToLower());
				e.ValidationResults.Add(gridViewCellValidationResult);
				e.IsValid = false;

				// Walks cells from last to first and focuses the last visible one; setting i to -1
				// ends the loop.
				for (int i = e.Row.Cells.Count - 1; i >= 0; i--)
				{
					if (e.Row.Cells[i].Column.IsVisible)
					{
						((UIElement)e.Row.Cells[i]).Focus();
						i = -1;
					}
				}
			}

			if (tran.Credit > 0.0 && tran.Debit > 0.0)
			{
				GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
				gridViewCellValidationResult.PropertyName = "Credit";
				gridViewCellValidationResult.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
				e.ValidationResults.Add(gridViewCellValidationResult);
				e.IsValid = false;
			}

			if (!e.IsValid)
			{
				e.Row.IsSelected = true;
			}
			else
			{
				(e.Source as RadGridView).RowValidating -= new EventHandler<GridViewRowValidatingEventArgs>(grid1_RowValidating);
			}
		}

		/// <summary>
		/// Validates a main grid row. Blank rows are valid and lose their red background. Each
		/// later check runs only while the row is still valid, so at most one new message is added.
		/// </summary>
		private void grid1_RowValidating(object sender, GridViewRowValidatingEventArgs e)
		{
			DOFinBankStatementTran tran = e.Row.DataContext as DOFinBankStatementTran;
			if (tran.TransactionGLAccountID <= 0 && tran.Credit <= 0.0 && tran.Debit <= 0.0)
			{
				e.Row.Background = null;
				e.IsValid = true;
			}
			else
			{
				// if there are split lines insert validated bankrec trans line makes sure that the split amount equal the parent amount

				if (e.IsValid && tran.HasChildren)
				{
					// The listener checks that the splits add up to the parent; its verdict is
					// read from tran.IsValid.
					Mediator.Instance.NotifyColleagues<DOFinBankStatementTran>("Cashbook.InsertValidatedBankRecTransLine", tran);

					if (!tran.IsValid)
					{
						e.IsValid = false;
					}
					else
					{
						e.Row.Background = null;
					}
				}

				if (e.IsValid && tran.Credit > 0.0 && tran.Debit > 0.0)
				{
					GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
					gridViewCellValidationResult.PropertyName = "Credit";
					gridViewCellValidationResult.ErrorMessage = "The credit and debit cannot both have values greater than zero.";
					e.ValidationResults.Add(gridViewCellValidationResult);
					e.IsValid = false;
				}

				// Unsplit, unposted rows need a GL account first, then a tax group.
				if (e.IsValid && !tran.HasChildren && !tran.IsPosted)
				{
					if (tran.TransactionGLAccountID <= 0)
					{
						GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
						gridViewCellValidationResult.PropertyName = "Account";
						gridViewCellValidationResult.ErrorMessage = "The GL Account cannot be empty.";
						e.ValidationResults.Add(gridViewCellValidationResult);
						e.IsValid = false;
					}

					if (e.IsValid && tran.TaxGroupID <= 0)
					{
						GridViewCellValidationResult gridViewCellValidationResult = new GridViewCellValidationResult();
						gridViewCellValidationResult.PropertyName = "Tax";
						gridViewCellValidationResult.ErrorMessage = "The tax group cannot be empty.";
						e.ValidationResults.Add(gridViewCellValidationResult);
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
		}

		#endregion Button Events

		#region methods

		/// <summary>
		/// Returns the tax component worked out by the CbBankRecViewModel in DataContext.
		/// </summary>
		public decimal GetTheTaxComponent(DOFinBankStatementTran tran)
		{
			CbBankRecViewModel vm = this.DataContext as CbBankRecViewModel;
			return vm.GetTheTaxComponent(tran);
		}

		#endregion methods

		#region Other events

		/// <summary>
		/// Prepares each loaded split row from its parent: the nested grid turns read-only for
		/// posted parents and each split copies the parent's ImageForIsEditable.
		/// </summary>
		private void gridChildren_RowLoaded(object sender, Telerik.Windows.Controls.GridView.RowLoadedEventArgs e)
		{
			RadGridView rg = sender as RadGridView;

			GridViewRow parent = rg.ParentRow;
			if (parent != null)
			{
				DOFinBankStatementTran ptran = (DOFinBankStatementTran)parent.DataContext;
				rg.IsReadOnly = ptran.IsPosted;

				if (e != null && e.Row != null && e.Row.DataContext != null && e.Row.DataContext is DOFinBankStatementTran)
				{
					DOFinBankStatementTran tran = e.Row.DataContext as DOFinBankStatementTran;

					tran.ImageForIsEditable = ptran.ImageForIsEditable;

					// A zero split that is the parent's only child goes straight into edit at
					// column 0, and the parent row is selected.
					if (tran.Debit + tran.Credit == 0 && ((DOFinBankStatementTran)parent.DataContext).HasChildren &&
						((DOFinBankStatementTran)parent.DataContext).Children.Count == 1)
					{
						GridViewCellInfo cellInfo = new GridViewCellInfo(tran, e.Row.Cells[0].Column, rg);
						rg.CurrentCellInfo = cellInfo;
						rg.BeginEdit();
						parent.IsSelected = true;
					}

					// Column visibility applies to the whole nested grid. Example: parent Credit
					// 80, Debit 0 shows Credit; equal amounts, including both zero, show Debit.
					if (ptran.Credit > ptran.Debit)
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

		/// <summary>
		/// Selecting a split also selects its parent row, so the main grid's SelectedItem stays on
		/// the transaction being split.
		/// </summary>
		private void gridChildren_SelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangeEventArgs e)
		{
			RadGridView rg = sender as RadGridView;

			GridViewRow parent = rg.ParentRow;

			if (parent != null && !parent.IsSelected)
			{
				parent.IsSelected = true;
			}
		}

		#endregion Other events
	}
}
