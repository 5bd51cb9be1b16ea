/*
 * Drives the cashbook view models through their commands and checks the lines, totals, messages
 * and popups they produce against the data that TestServer provides. The constructor replaces
 * InPopup so that a test can act inside a popup through userInPopup. It also registers a
 * FocusMessages sink with the shared Mediator, which records the row indexes the view models ask
 * the view to focus. Helpers open the bank reconciliation at an end date, find lines by ID, and
 * enter an account and amounts on the last line of a receipt or payment the way the grid would.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Cinch;
    using Infusion.DataObjects.Financials;
    using Infusion.ViewModels;
    using Xunit;

    /// <summary>The cashbook: bank reconciliation, receipts, payments, split lines and their detail.</summary>
    public class BankRecTests : TestServer
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with empty focus lists.
        /// </summary>
        private readonly FocusMessages focus = new FocusMessages();
        /// <summary>
        /// A test sets this before running a command that opens a popup; the default does nothing,
        /// so the popup gives null unless its view model closes itself.
        /// </summary>
        private Action<object> userInPopup = state => { };

        public BankRecTests()
        {
            // A popup's result is what its view model closes it with.
            InPopup = (key, state) =>
            {
                // result ?? e.Result keeps the first close, so a later CloseRequest from the same
                // callback, such as a second OkCommand, cannot change the popup's result.
                bool? result = null;
                ((ViewModelBase)state).CloseRequest += (s, e) => result = result ?? e.Result;
                userInPopup(state);
                return result;
            };
            // Registering lets the Mediator deliver the focus messages to the MediatorMessageSink
            // methods of FocusMessages.
            Mediator.Instance.Register(focus);
        }

        private CbBankRecViewModel OpenBankRec(string endDate = "2024-06-30")
        {
            var vm = Create<CbBankRecViewModel>("CbBankRecViewModel");
            // EndDate is set after creation, and it decides which statement lines are shown.
            vm.EndDate = DateTime.Parse(endDate);
            return vm;
        }

        private static DOFinBankStatementTran Line(CbBankRecViewModel vm, int id)
        {
            // Single throws if the ID is not among the shown lines, so a hidden line fails the
            // test.
            return vm.StatementLinesSource.Single(x => x.BankStatementTranID == id);
        }

        private static int[] IDs(CbBankRecViewModel vm)
        {
            return vm.StatementLinesSource.Select(x => x.BankStatementTranID).ToArray();
        }

        /// <summary>
        /// Mimics the grid on the last (blank) line. The account is set and passed to UpdateTran
        /// before the amounts. Ending the cell edit then adds a new blank line when this one is
        /// complete. Finally RefreshBalance brings Total and TaxTotal up to date.
        /// </summary>
        private static void Enter(CbBankRecEntryViewModel vm, string accountCode, double debit, double credit)
        {
            DOFinBankStatementTran line = vm.StatementLinesSource.Last();
            vm.SelectedStatementLine = line;
            line.AccountCode = accountCode;
            vm.UpdateTran(line);
            line.Debit = debit;
            line.Credit = credit;
            vm.CellEditEndedCommand.Execute(true);
            vm.RefreshBalance();
        }

        [Fact]
        public async Task TickingLinesReconciledMovesTheClosingBalanceAndSavingKeepsTheTicksButNotTheBlankParts()
        {
            CbBankRecViewModel vm = OpenBankRec();
            Assert.Equal(1110, vm.ClosingBalance);

            Line(vm, 3).IsReconciled = true;
            Line(vm, 7).IsReconciled = true;
            await vm.CalculateStatementClosingBalanceAsync(vm.SelectedBankAccount.BankAccount.OpeningBankRecBal);
            Assert.Equal(1110 + 460 - 600, vm.ClosingBalance);
            vm.SelectedStatementLine = Line(vm, 4);
            vm.AddChildLineCommand.Execute(true);

            vm.SaveCommand.Execute(null);
            CbBankRecViewModel reopened = OpenBankRec();
            Assert.True(Line(reopened, 3).IsReconciled && Line(reopened, 7).IsReconciled);
            Assert.Equal(new[] { 5, 6 }, Line(reopened, 4).Children.Select(x => x.BankStatementTranID));
            Assert.Equal(970, reopened.ClosingBalance);
        }

        [Fact]
        public void EndDateShowAllSearchAndBankAccountChooseTheLinesShown()
        {
            CbBankRecViewModel vm = OpenBankRec("2024-05-15");
            Assert.Equal(new[] { 1, 2, 3, 4 }, IDs(vm));
            Assert.Equal(new[] { 5, 6 }, Line(vm, 4).Children.Select(x => x.BankStatementTranID));

            vm.ShowAll = true;
            Assert.Equal(new[] { 1, 2, 3, 4, 7, 8, 9 }, IDs(vm));
            vm.SearchText = "harbour";
            Assert.Equal(new[] { 1, 3 }, IDs(vm));

            vm.SearchText = null;
            vm.SelectedBankAccount = vm.BankAccounts[1];
            // Clearing the search and choosing the second bank account shows only that account's
            // lines, 10 and 11.
            Assert.Equal(new[] { 10, 11 }, IDs(vm));
        }

        [Fact]
        public void IsParentValidNeedsCompletePartsOnTheLinesSideThatAddUpToIt()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = Line(vm, 4);
            DOFinBankStatementTran part = line.Children[1];
            bool complete, balance;
            Assert.True(vm.IsParentValid(line, out complete, out balance));

            line.Children.Add(new DOFinBankStatementTran());
            Assert.True(vm.IsParentValid(line, out complete, out balance));

            // Changing the amount to 100 keeps the parts complete, but they no longer add up to
            // the line, so balance is false and the line is marked invalid.
            part.Credit = 100;
            Assert.False(vm.IsParentValid(line, out complete, out balance));
            Assert.True(complete);
            Assert.False(balance);
            Assert.False(line.IsValid);

            // With the amount back at 115, the parts balance again, but a part without a tax group
            // counts as incomplete.
            part.Credit = 115;
            part.TaxGroupID = 0;
            Assert.False(vm.IsParentValid(line, out complete, out balance));
            Assert.False(complete);
            Assert.True(balance);

            // Moving the 115 from credit to debit puts the part on the other side from its line,
            // which also counts as incomplete.
            part.TaxGroupID = 1;
            part.Credit = 0;
            part.Debit = 115;
            Assert.False(vm.IsParentValid(line, out complete, out balance));
            Assert.False(complete);
        }

        [Fact]
        public void ADateInTheLockOutPeriodFailsTheCheckAndTellsTheUserUnlessSilent()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = Line(vm, 8);

            line.TransactionDate = new DateTime(2024, 4, 15);
            // true means the date falls in the lock-out period; with silent true no message is
            // posted, and with silent false one message is posted.
            Assert.True(vm.DoLockOutDateCheck(line, true));
            Assert.Empty(Messages);
            Assert.True(vm.DoLockOutDateCheck(line, false));
            Assert.Contains("closed to entries", Messages.Single());

            line.TransactionDate = new DateTime(2024, 5, 1);
            // A date outside the period returns false and adds no message.
            Assert.False(vm.DoLockOutDateCheck(line, false));
            Assert.Single(Messages);
        }

        [Fact]
        public void TheNextStatementDateIsTheLatestOtherLineUpToEndDateElseEndDate()
        {
            CbBankRecViewModel vm = OpenBankRec();
            vm.SelectedStatementLine = Line(vm, 8);
            Assert.Equal(new DateTime(2024, 5, 20), vm.GetNextStatementLineDate());

            vm.ShowAll = true;
            // With ShowAll, lines after EndDate count too, so a later date is found.
            Assert.Equal(new DateTime(2024, 7, 2), vm.GetNextStatementLineDate());

            vm.ShowAll = false;
            vm.SelectedBankAccount = vm.BankAccounts[1];
            vm.EndDate = new DateTime(2024, 5, 1);
            // This account has no other line on or before this EndDate, so EndDate itself is
            // returned.
            Assert.Equal(new DateTime(2024, 5, 1), vm.GetNextStatementLineDate());
        }

        [Fact]
        public void TheTaxComponentComesFromTheTaxGroupRateAndForASplitLineFromItsParts()
        {
            CbBankRecViewModel vm = OpenBankRec();
            Assert.Equal(75m, vm.GetTheTaxComponent(Line(vm, 8)));
            Assert.Equal(0m, vm.GetTheTaxComponent(new DOFinBankStatementTran { Debit = 100 }));
            Assert.Equal(45m, vm.GetTheTaxComponent(Line(vm, 4)));
        }

        [Fact]
        public void AddChildLineGivesTheSelectedLineANewPartWithAnIDOfItsOwn()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = vm.SelectedStatementLine = Line(vm, 8);
            vm.AddChildLineCommand.Execute(true);
            vm.AddChildLineCommand.Execute(true);

            Assert.True(line.HasChildren);
            // Each new part gets its own negative ID, so two adds give two distinct IDs.
            Assert.Equal(2, line.Children.Select(x => x.BankStatementTranID).Where(x => x < 0).Distinct().Count());
            Assert.All(line.Children, x => Assert.True(x.ParentStatementTranID == 8 && x.TransactionDate == line.TransactionDate));
        }

        [Fact]
        public void ANewLineIsFocusedAndTheAccountTypedBecomesItsAccountWithTheDefaultTaxGroup()
        {
            CbBankRecViewModel vm = OpenBankRec();
            vm.NewLineCommand.Execute(null);
            DOFinBankStatementTran line = vm.SelectedStatementLine;
            // The new line is the last row, so its index is Count - 1.
            Assert.Equal(vm.StatementLinesSource.Count - 1, focus.NewLine.Single());
            Assert.Equal(new DateTime(2024, 6, 14), line.TransactionDate);

            line.Credit = 115;
            line.AccountCode = "410";
            // Account code 410 resolves to GL account 3 with default tax group 1, and 15 is the
            // tax included in 115.
            vm.StatementLineTransactionAccountChanged(line);
            Assert.Equal(3, line.TransactionGLAccountID);
            Assert.Equal("Stationery", line.TransactionGLAccount.AccountName);
            Assert.Equal(1, line.TaxGroupID);
            Assert.Equal(15m, line.TaxAmount);

            line.AccountCode = "999";
            // An unknown code is refused: the previous code 410 is restored and a message names
            // 999.
            vm.StatementLineTransactionAccountChanged(line);
            Assert.Equal("410", line.AccountCode);
            Assert.Contains("999", Messages.Single());
        }

        [Fact]
        public void AForeignFundsTransfersAmountsAreEditedInTheTransferDialog()
        {
            CbBankRecViewModel vm = OpenBankRec();
            Assert.True(vm.IsTransactionLineForeignFundsTransfer(Line(vm, 7)));
            Assert.False(vm.IsTransactionLineForeignFundsTransfer(Line(vm, 8)));

            userInPopup = state =>
            {
                var transfer = (CbBankRecFundsTransferViewModel)state;
                // The first OK, with a foreign amount of 0, is refused with a message; the second
                // OK is accepted, and 620 × 0.6 = 384.4.
                Assert.Equal(0.6, transfer.ExchangeRate);
                transfer.Amount = 620;
                transfer.ForeignAmount = 0;
                transfer.OkCommand.Execute(null);
                transfer.ForeignAmount = 384.4;
                transfer.OkCommand.Execute(null);
            };
            vm.SelectedStatementLine = Line(vm, 7);
            vm.EditFundsTransferCommand.Execute(true);

            Assert.Equal("Cashbook.BankRecFundsTransferView", Popups.Single());
            Assert.Single(Messages);
            Assert.Equal(620, Line(vm, 7).Credit);
            Assert.Equal(384.4, Line(vm, 7).ForeignAmount);
        }

        [Fact]
        public void TheViewsMessagesAreAnsweredBeforeNotifyColleaguesReturns()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = Line(vm, 4);
            line.Children[0].Credit = 200;
            Mediator.Instance.NotifyColleagues("Cashbook.InsertValidatedBankRecTransLine", line);
            Assert.False(line.IsValid);

            Mediator.Instance.NotifyColleagues("Cashbook.ShowHideQuantityColumns", true);
            Assert.True(vm.ShowQuantityColumns);
        }

        [Fact]
        public void AReceiptsLinesAndTotalFollowTheEntryAndSavingMakesThemStatementLines()
        {
            var vm = Create<CbBankRecReceiptViewModel>("CbBankRecReceiptViewModel");
            Assert.True(vm.FocusOnPayeeTextBox);
            vm.Payee = "Harbour Cafe";

            Enter(vm, "100", 230, 0);
            Enter(vm, "420", 115, 0);
            // Each completed entry adds a blank line and asks for it to be focused, at index 1 and
            // then 2; that is why there are three lines.
            Assert.Equal(new[] { 1, 2 }, focus.NewLine);
            Assert.Equal(3, vm.StatementLinesSource.Count);
            // 230 + 115 = 345, and the tax is 30 + 15 = 45, which is 15/115 of each amount.
            Assert.Equal(345, vm.Total);
            Assert.Equal(45m, vm.TaxTotal);

            vm.SaveCommand.Execute(null);
            Assert.Contains("345.00", Messages.Single());
            // IDs above 11 are the lines added by this save, since the test data ends at 11.
            var saved = Server.GetBankStatementLines(1, null).Where(x => x.BankStatementTranID > 11).ToList();
            Assert.Equal(new double[] { 230, 115 }, saved.Select(x => x.Debit));
            Assert.All(saved, x => Assert.True(x.Payee == "Harbour Cafe" && x.TransactionDate == DateTime.Today));
            // After saving, the entry is reset to one blank line with a zero total.
            Assert.Single(vm.StatementLinesSource);
            Assert.Equal(0, vm.Total);
        }

        [Fact]
        public void APaymentIsMoneyOutAndIsNotSavedWithAnIncompleteLine()
        {
            var vm = Create<CbBankRecPaymentViewModel>("CbBankRecPaymentViewModel");
            Enter(vm, "430", 0, 1150);
            Assert.Equal(1150, vm.Total);
            // 150 is 15/115 of 1150, and the payment puts its amount on the credit side.
            Assert.Equal(150m, vm.TaxTotal);

            vm.StatementLinesSource.Last().AccountCode = "440";
            vm.UpdateTran(vm.StatementLinesSource.Last());
            // After re-coding the line to 440, saving is refused with a message, and no line
            // reaches the server.
            vm.SaveCommand.Execute(null);
            Assert.Single(Messages);
            Assert.Equal(7, Server.GetBankStatementLines(1, null).Count);
        }

        [Fact]
        public void CellEditEndedAddsALineOnlyWhenTheLastLineIsComplete()
        {
            var vm = Create<CbBankRecReceiptViewModel>("CbBankRecReceiptViewModel");
            Enter(vm, "100", 0, 0);
            // With both amounts at zero the line is not complete, so no new line is added.
            Assert.Single(vm.StatementLinesSource);

            Enter(vm, "100", 50, 0);
            vm.SelectedStatementLine = vm.StatementLinesSource[0];
            // Ending an edit while the first line is selected adds nothing, because the last line
            // is still blank; only the one focus request, for index 1, is made.
            vm.CellEditEndedCommand.Execute(true);
            Assert.Equal(2, vm.StatementLinesSource.Count);
            Assert.Equal(new[] { 1 }, focus.NewLine);
        }

        [Fact]
        public void TheSplitDialogSplitsOffAnAmountToAnAccountAndLeavesTheRestToCode()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = vm.SelectedStatementLine = Line(vm, 8);
            userInPopup = state =>
            {
                var split = (CbSplitStatementLineViewModel)state;
                split.SplitAmount = 600;
                split.OkCommand.Execute(null);
                split.SplitAmount = 460;
                split.AccountCode = "430";
                split.OkCommand.Execute(null);
            };
            vm.SplitLineCommand.Execute(null);

            Assert.Equal("Cashbook.SplitStatementLineView", Popups.Single());
            Assert.Single(Messages);
            Assert.Equal(new double[] { 460, 115 }, line.Children.Select(x => x.Debit));
            Assert.Equal(new[] { 5, 0 }, line.Children.Select(x => x.TransactionGLAccountID));
            // After the split the line carries no account, and its tax of 60 is 15/115 of 460.
            Assert.True(line.TransactionGLAccountID == 0 && line.TaxAmount == 60m);
            Assert.Equal(vm.StatementLinesSource.IndexOf(line), focus.ChildLine.Single());
        }

        [Fact]
        public void TheDetailDialogCodesALinesPartsAndKeepsThemOnlyWhenTheyAddUp()
        {
            CbBankRecViewModel vm = OpenBankRec();
            DOFinBankStatementTran line = vm.SelectedStatementLine = Line(vm, 8);
            userInPopup = state =>
            {
                var detail = (CbStatementLineDetailViewModel)state;
                // The dialog starts with a single part carrying the line's account 100; entering
                // 400 leaves 575 - 400 = 175 remaining.
                Assert.Equal("100", detail.Lines.Single().AccountCode);
                detail.Lines[0].Debit = 400;
                Assert.Equal(175, detail.Remaining);
                detail.NewLineCommand.Execute(null);
                Assert.Equal(new[] { 1 }, focus.DetailNewLine);
                detail.Lines[1].Debit = 170;
                detail.Lines[1].AccountCode = "420";
                // Parts of 400 + 170 = 570 do not reach 575, so this OK is refused with the
                // message checked below; raising the second part to 175 lets the next OK keep the
                // parts.
                detail.OkCommand.Execute(null);
                detail.Lines[1].Debit = 175;
                detail.OkCommand.Execute(null);
            };
            vm.StatementLineDetailCommand.Execute(null);

            Assert.Contains("add up to 570.00", Messages.Single());
            Assert.Equal(new[] { 1, 4 }, line.Children.Select(x => x.TransactionGLAccountID));
            // 52.17 and 22.83 are 15/115 of 400 and of 175, rounded to cents.
            Assert.Equal(new[] { 52.17m, 22.83m }, line.Children.Select(x => x.TaxAmount));
            Assert.True(line.HasChildren && line.IsValid);
        }

        /// <summary>
        /// The Mediator finds these private methods through their MediatorMessageSink attributes,
        /// and each one records the row index it is sent.
        /// </summary>
        private class FocusMessages
        {
            public readonly List<int> NewLine = new List<int>();
            public readonly List<int> ChildLine = new List<int>();
            public readonly List<int> DetailNewLine = new List<int>();

            [MediatorMessageSink("Cashbook.BankStatementNewLineFocus")]
            private void OnNewLine(int index) { NewLine.Add(index); }

            [MediatorMessageSink("Cashbook.ChildStatementLineFocus")]
            private void OnChildLine(int index) { ChildLine.Add(index); }

            [MediatorMessageSink("Cashbook.BankStatementDetailNewLineFocus")]
            private void OnDetailNewLine(int index) { DetailNewLine.Add(index); }
        }
    }
}
