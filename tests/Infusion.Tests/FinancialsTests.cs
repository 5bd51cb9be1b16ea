/*
 * Exercises the financial view models: daily banking, journal batch entry, conversion and year
 * opening balances, budgets and the transaction list. Each test works through commands and
 * Mediator messages, then checks view model state, Messages and what Server holds. Journal tests
 * follow a set order: edit lines, call RecalculateVariance, reorder with SequenceOrder.MoveTo plus
 * "Financial.JournalBatchEntryReorder", then post with SaveCommand under a reference such as
 * JNL0005. EditCellSink registers with the Mediator to record which cell the journal view model
 * asks the view to edit.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cinch;
    using Infusion.CommonUtilities;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Financials;
    using Infusion.ViewModels;
    using Xunit;

    public class FinancialsTests : TestServer
    {
        /// <summary>
        /// The posting test shows Creditors, Rent and Cheque carrying codes 710, 430 and 800.
        /// </summary>
        private const int Sales = 1, Rent = 5, Creditors = 14, Cheque = 7, RetainedEarnings = 15;

        [Fact]
        public void TaggingDepositsChangesTheTaggedCountAndTotal()
        {
            var vm = Create<CbDailyBankingViewModel>("CbDailyBankingViewModel");
            Assert.Equal(4, vm.Deposits.Count);

            vm.Deposits[0].IsTagged = true;
            vm.Deposits[1].IsTagged = true;
            // The tagged figures are read only after this command runs, so the recount is tied to
            // the command rather than to setting IsTagged.
            vm.CheckBoxMouseUpCommand.Execute(true);
            Assert.Equal(2, vm.TaggedCount);
            // The two tagged deposits total 805.5. Untagging deposit 0 leaves 575.5, so deposit 0
            // is 230 and deposit 1 is 575.5.
            Assert.Equal(805.5, vm.TaggedTotal);

            vm.Deposits[0].IsTagged = false;
            vm.CheckBoxMouseUpCommand.Execute(true);
            Assert.Equal(1, vm.TaggedCount);
            Assert.Equal(575.5, vm.TaggedTotal);
        }

        [Fact]
        public void AJournalBalancesAfterLinesAreAddedAndReorderedAndPosts()
        {
            // The sink is registered before the view model is created, so it hears every edit-cell
            // request, including any made while loading.
            var cells = new EditCellSink();
            var vm = Create<FinJournalBatchAddEditViewModel>("FinJournalBatchAddEditViewModel");
            // A new batch starts with exactly one line, which Single enforces.
            DOFinJournal rent = vm.JournalLines.Single();
            rent.AccountID = Rent;
            rent.Debit = 100;
            vm.NewJournalCommand.Execute(true);
            DOFinJournal cheque = vm.SelectedJournalLine;
            cheque.AccountID = Cheque;
            cheque.Credit = 60;
            vm.RecalculateVariance();
            // The variance is debits minus credits: 100 − 60 = 40.
            Assert.Equal(40, vm.Variance);

            vm.NewJournalCommand.Execute(true);
            DOFinJournal creditors = vm.SelectedJournalLine;
            creditors.AccountID = Creditors;
            creditors.Credit = 40;
            vm.RecalculateVariance();
            // Each of the two NewJournalCommand runs asks for the new line's Account cell.
            Assert.Equal(new[] { "Account", "Account" }, cells.Cells);
            // 100 − (60 + 40) = 0, so the batch balances.
            Assert.Equal(0, vm.Variance);

            // The view's ReorderBehavior moves the dragged line onto the first, then the view tells the view model.
            SequenceOrder.MoveTo(vm.JournalLines, creditors, rent);
            Mediator.Instance.NotifyColleagues<IDOSequence>("Financial.JournalBatchEntryReorder", creditors);
            Assert.Equal(new[] { creditors, rent, cheque }, vm.JournalLines);
            Assert.Equal(new double[] { 1, 2, 3 }, vm.JournalLines.Select(x => x.Sequence));
            Assert.Equal(0, vm.Variance);

            vm.BatchDate = new DateTime(2024, 7, 1);
            vm.SaveCommand.Execute(null);
            Assert.Equal("Journal JNL0005 has been posted.", Messages.Single());
            List<DOFinTransaction> posted = Server.GetTransactions().Where(x => x.Reference == "JNL0005").ToList();
            // The posted lines follow the reordered batch: creditors 710, rent 430, cheque 800.
            Assert.Equal(new[] { "710", "430", "800" }, posted.Select(x => x.AccountCode));
            Assert.All(posted, x => Assert.Equal(new DateTime(2024, 7, 1), x.TransactionDate));
            // After posting, the batch is back to a single line.
            Assert.Single(vm.JournalLines);
        }

        [Fact]
        public void AJournalIsNotPostedUnbalancedOrWithAnUncodedAmount()
        {
            var cells = new EditCellSink();
            var vm = Create<FinJournalBatchAddEditViewModel>("FinJournalBatchAddEditViewModel");
            vm.JournalLines[0].AccountID = Rent;
            vm.JournalLines[0].Debit = 100;
            vm.NewJournalCommand.Execute(true);
            DOFinJournal uncoded = vm.SelectedJournalLine;
            uncoded.Credit = 90;
            vm.SelectedJournalLine = vm.JournalLines[0];
            cells.Cells.Clear();

            vm.SaveCommand.Execute(null);
            Assert.Equal("Each line with an amount needs an account.", Messages.Last());
            Assert.Same(uncoded, vm.SelectedJournalLine);
            Assert.Equal(new[] { "Account" }, cells.Cells);

            uncoded.AccountID = Cheque;
            vm.SaveCommand.Execute(null);
            // The debit of 100 against the credit of 90 leaves a difference of 10.00, so the save
            // stops before posting anything.
            Assert.Equal("The journal does not balance: its debits exceed its credits by 10.00.", Messages.Last());
            Assert.Equal(2, vm.JournalLines.Count);
            Assert.DoesNotContain(Server.GetTransactions(), x => x.Reference == "JNL0005");
        }

        [Fact]
        public void TheVarianceFollowsARemovedLineAndAnotherBatchsLineLeavesTheOrderAlone()
        {
            var vm = Create<FinJournalBatchAddEditViewModel>("FinJournalBatchAddEditViewModel");
            vm.JournalLines[0].Debit = 25;
            vm.NewJournalCommand.Execute(true);
            vm.JournalLines[1].Credit = 5;
            vm.RecalculateVariance();
            Assert.Equal(20, vm.Variance);

            // This line is not in JournalLines, so the handler must not renumber the batch for it.
            var stranger = new DOFinJournal { Sequence = 0.5 };
            vm.JournalLines[1].Sequence = 0.5;
            Mediator.Instance.NotifyColleagues<IDOSequence>("Financial.JournalBatchEntryReorder", stranger);
            // The batch keeps 1 and 0.5, which shows the view model ignored the message.
            Assert.Equal(new double[] { 1, 0.5 }, vm.JournalLines.Select(x => x.Sequence));

            vm.JournalLines.RemoveAt(0);
            // Removing the 25 debit leaves 0 − 5 = −5 without a call to RecalculateVariance, so
            // removal alone updates the variance.
            Assert.Equal(-5, vm.Variance);
        }

        [Fact]
        public void AConversionBalanceJournalMovesTheAccountToItsNewBalanceAgainstRetainedEarnings()
        {
            var vm = Create<EnterOpeningConversionBalancesViewModel>("EnterOpeningConversionBalancesViewModel");
            var cheque = vm.Accounts.Single(x => x.AccountID == Cheque);
            Assert.Equal(5000, cheque.Balance);
            // Retained earnings is not listed, because it takes the other side of every conversion
            // line.
            Assert.DoesNotContain(vm.Accounts, x => x.AccountID == RetainedEarnings);

            // As the view does on each edit of NewBalance: 5000 to 5600, then 5600 to 5400.
            vm.SaveEnabled = true;
            // The arguments are the new balance and then the previous balance.
            vm.CreateOpenConversionJournal(cheque, 5600, 5000);
            // The second edit changes the existing line instead of adding one: 5400 − 5000 gives a
            // single debit of 400.
            vm.CreateOpenConversionJournal(cheque, 5400, 5600);
            DOFinJournal line = vm.JournalLines.Single();
            Assert.Equal(400, line.Debit);
            Assert.Null(line.Credit);

            vm.SaveCommand.Execute(null);
            List<DOFinTransaction> posted = Server.GetTransactions().Where(x => x.Reference == "JNL0005").ToList();
            // The cheque debit of 400 is balanced by a credit of 400 to retained earnings.
            Assert.Equal(new[] { Tuple.Create(Cheque, 400.0, 0.0), Tuple.Create(RetainedEarnings, 0.0, 400.0) }, posted.Select(x => Tuple.Create(x.AccountID, x.Debit, x.Credit)));
            Assert.All(posted, x => Assert.Equal(new DateTime(2023, 3, 31), x.TransactionDate));
            // Posting updates the listed balance, clears the lines and turns SaveEnabled off.
            Assert.Equal(5400, vm.Accounts.Single(x => x.AccountID == Cheque).Balance);
            Assert.Empty(vm.JournalLines);
            Assert.False(vm.SaveEnabled);
        }

        [Fact]
        public void YearOpeningBalancesAreTheBalanceSheetAtTheEveOfTheYearAndAReturnedBalanceLeavesNoLine()
        {
            var vm = Create<EnterOpeningYearBalancesViewModel>("EnterOpeningYearBalancesViewModel");
            Assert.Equal(new[] { "610", "710", "800", "810" }, vm.Accounts.Select(x => x.AccountCode));
            var creditors = vm.Accounts.Single(x => x.AccountID == Creditors);
            Assert.Equal(6300, vm.Accounts.Single(x => x.AccountID == Cheque).Balance);
            // Creditors shows a negative balance, so a move from −700 to −900 is an extra credit
            // of 200.
            Assert.Equal(-700, creditors.Balance);

            vm.CreateOpenBalanceJournal(creditors, -900, -700);
            Assert.Equal(200, vm.JournalLines.Single().Credit);
            // Returning to −700 removes the line instead of leaving a zero line.
            vm.CreateOpenBalanceJournal(creditors, -700, -900);
            Assert.Empty(vm.JournalLines);

            vm.SaveCommand.Execute(null);
            // With no lines, the save only reports this message.
            Assert.Equal("The journal has no line with an amount.", Messages.Single());
        }

        [Fact]
        public void TheBudgetsAreTheProfitAndLossAccountsAndSavedBudgetsAreKept()
        {
            var vm = Create<FinManageBudgetsViewModel>("FinManageBudgetsViewModel");
            // Only the eight profit and loss accounts get budgets, listed by code.
            Assert.Equal(new[] { "100", "400", "410", "420", "430", "440", "500", "510" }, vm.Budgets.Select(x => x.Account.AccountCode));
            DOFinAccountBudget opening = vm.Budgets.Single(x => x.Account.FinObjectTypeID == FinancialObjectType.OpeningStock);
            DOFinAccountBudget closing = vm.Budgets.Single(x => x.Account.ClosingInventoryAccountID == opening.Account.AccountID);
            Assert.Equal(FinancialObjectType.ClosingStock, closing.Account.FinObjectTypeID);
            // As the view links them: the opening stock of period N is the closing stock of period N+1.
            Assert.Equal(opening.GetPeriods().Take(11), closing.GetPeriods().Skip(1));

            vm.Budgets.Single(x => x.Account.AccountID == Sales).Period2 = 2600;
            vm.SaveCommand.Execute(null);
            Assert.Equal("The budgets have been saved.", Messages.Single());
            // A fresh view model reads from Server, so this checks the stored value rather than
            // the edited object.
            Assert.Equal(2600, Create<FinManageBudgetsViewModel>("FinManageBudgetsViewModel").Budgets.Single(x => x.Account.AccountID == Sales).Period2);
        }

        [Fact]
        public void TheTransactionListHoldsThePostedLinesWithTheirAccounts()
        {
            var vm = Create<TransactionViewModel>("TransactionViewModel");
            // Twelve posted lines are listed; each carries the code and name of its account.
            Assert.Equal(12, vm.Transactions.Count);
            DOFinTransaction fees = vm.Transactions.Single(x => x.Reference == "JNL0004" && x.Debit > 0);
            Assert.Equal("440", fees.AccountCode);
            Assert.Equal("Bank fees", fees.AccountName);
            Assert.Equal(new DateTime(2024, 6, 1), fees.TransactionDate);
        }

        /// <summary>Stands for the journal view's receiver of Financial.JournalLineEditCell.</summary>
        private class EditCellSink
        {
            public readonly List<string> Cells = new List<string>();

            public EditCellSink()
            {
                // Register finds the private method below through its attribute, so no public
                // member is needed.
                Mediator.Instance.Register(this);
            }

            [MediatorMessageSink("Financial.JournalLineEditCell")]
            private void EditCell(string cellName)
            {
                // Requests are kept in arrival order, so the tests can compare whole sequences.
                Cells.Add(cellName);
            }
        }
    }
}
