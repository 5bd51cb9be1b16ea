/*
 * Keeps each opening-stock budget row paired with its closing-stock row: a value entered in one
 * row's period is copied into the partner row's neighbouring period. The pair is found through
 * ClosingInventoryAccountID, whose value on the closing-stock row equals the opening-stock row's
 * AccountID. Opening Period n maps to closing Period n+1, and closing Period n maps back to
 * opening Period n-1. Example: opening Period3 = 500 sets closing Period4 = 500, and closing
 * Period4 = 700 sets opening Period3 = 700. The button handler commits any cell still in edit
 * mode.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using Infusion.DataObjects.Financials;
using Infusion.ViewModels;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Infusion.SyneLin
{
    public partial class FinManageBudgetsView : InfUserControl
    {
        public FinManageBudgetsView()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Pushes an in-progress cell edit into its row.
            grid1.CommitEdit();
        }

        private void grid1_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            // This compares object references, so it skips only when both values are the same
            // instance or both are null.
            if (e.NewData != e.OldData)
            {
                TextBox editingElement = e.EditingElement as TextBox;
                if (editingElement != null)
                {
                    double newValue;
                    // Parses the editor's text rather than using NewData; text that does not parse
                    // as a double copies nothing.
                    if (double.TryParse(editingElement.Text, out newValue))
                    {
                        DOFinAccountBudget item = e.Cell.DataContext as DOFinAccountBudget;
                        if (item != null)
                        {
                            var budgets = grid1.ItemsSource as ObservableCollection<DOFinAccountBudget>;
                            
                            // Only opening-stock and closing-stock accounts are mirrored; budgets
                            // for other account types change only themselves.
                            if (item.Account.FinObjectTypeID == FinancialObjectType.OpeningStock)
                            {
                                UpdateOpeningStockBudget(budgets, item, e.Cell.Column.UniqueName, newValue);
                            }
                            else if (item.Account.FinObjectTypeID == FinancialObjectType.ClosingStock)
                            {
                                UpdateClosingStockBudget(budgets, item, e.Cell.Column.UniqueName, newValue);
                            }
                        }
                    }
                }
            }
        }

        private void UpdateOpeningStockBudget(ObservableCollection<DOFinAccountBudget> budgets, DOFinAccountBudget budget, string columnName, double newValue)
        {
            // The partner is the row whose ClosingInventoryAccountID points at the edited account.
            // No match returns null, and more than one match throws InvalidOperationException.
            var closingAccount = budgets.SingleOrDefault(x => x.Account.ClosingInventoryAccountID == budget.Account.AccountID);

            if (closingAccount != null)
            {
                switch (columnName)
                {
                    // Each period is written one period later on the partner row; the partner is
                    // set directly, not through a grid edit.
                    case "Period1":
                        closingAccount.Period2 = newValue;
                        break;
                    case "Period2":
                        closingAccount.Period3 = newValue;
                        break;
                    case "Period3":
                        closingAccount.Period4 = newValue;
                        break;
                    case "Period4":
                        closingAccount.Period5 = newValue;
                        break;
                    case "Period5":
                        closingAccount.Period6 = newValue;
                        break;
                    case "Period6":
                        closingAccount.Period7 = newValue;
                        break;
                    case "Period7":
                        closingAccount.Period8 = newValue;
                        break;
                    case "Period8":
                        closingAccount.Period9 = newValue;
                        break;
                    case "Period9":
                        closingAccount.Period10 = newValue;
                        break;
                    case "Period10":
                        closingAccount.Period11 = newValue;
                        break;
                    case "Period11":
                        closingAccount.Period12 = newValue;
                        break;
                    // Period12 has no following period, so it and any non-period column copy
                    // nothing.
                    default:
                        break;
                }   
            }
        }

        private void UpdateClosingStockBudget(ObservableCollection<DOFinAccountBudget> budgets, DOFinAccountBudget budget, string columnName, double newValue)
        {
            // The lookup runs the other way: the partner's AccountID must equal the edited row's
            // ClosingInventoryAccountID.
            var closingAccount = budgets.SingleOrDefault(x => x.Account.AccountID == budget.Account.ClosingInventoryAccountID);

            if (closingAccount != null)
            {
                switch (columnName)
                {

                    // Each period is written one period earlier on the partner row; Period1 has no
                    // case because there is no earlier period.
                    case "Period2":
                        closingAccount.Period1 = newValue;
                        break;
                    case "Period3":
                        closingAccount.Period2 = newValue;
                        break;
                    case "Period4":
                        closingAccount.Period3 = newValue;
                        break;
                    case "Period5":
                        closingAccount.Period4 = newValue;
                        break;
                    case "Period6":
                        closingAccount.Period5 = newValue;
                        break;
                    case "Period7":
                        closingAccount.Period6 = newValue;
                        break;
                    case "Period8":
                        closingAccount.Period7 = newValue;
                        break;
                    case "Period9":
                        closingAccount.Period8 = newValue;
                        break;
                    case "Period10":
                        closingAccount.Period9 = newValue;
                        break;
                    case "Period11":
                        closingAccount.Period10 = newValue;
                        break;
                    case "Period12":
                        closingAccount.Period11 = newValue;
                        break;
                    // Period1 and any non-period column copy nothing.
                    default:
                        break;
                }
            }
        }
    }
}
