namespace Infusion.DataObjects
{
    using System.Collections.Generic;
    using Infusion.DataObjects.Financials;
    using Infusion.DataObjects.GridResults.Financials;

    /// <summary>The financials' members: daily banking, journals, budgets, opening balances and the ledger.</summary>
    public partial interface IBusinessService
    {
        /// <summary>The receipts not yet banked, in date order.</summary>
        IList<DOCbDeposit> GetDepositsToBank();

        /// <summary>The GL accounts that journal lines are coded to, in code order.</summary>
        IList<DOFinAccountGLResult> GetJournalAccounts();

        /// <summary>
        /// Posts the journal dated date: its lines with an amount, debits equal to credits (else a
        /// ValidationException). Returns the journal's reference.
        /// </summary>
        string PostJournal(System.DateTime date, string description, IList<DOFinJournal> lines);

        /// <summary>Each profit and loss account's budget for the twelve periods of the financial year.</summary>
        IList<DOFinAccountBudget> GetBudgets();

        void SaveBudgets(IList<DOFinAccountBudget> budgets);

        /// <summary>
        /// The accounts that take opening balances, with their balance as at the opening date: the
        /// conversion date, or the eve of the financial year (balance sheet accounts only).
        /// </summary>
        IList<DOFinAccountGLResult> GetOpeningBalances(bool conversion);

        /// <summary>
        /// Posts the opening balance journal at the opening date, balanced against retained
        /// earnings. Returns the journal's reference.
        /// </summary>
        string PostOpeningBalances(bool conversion, IList<DOFinJournal> lines);

        /// <summary>Every posted GL transaction line.</summary>
        IList<DOFinTransaction> GetTransactions();
    }
}
