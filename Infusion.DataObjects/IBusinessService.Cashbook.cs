namespace Infusion.DataObjects
{
    using System;
    using System.Collections.Generic;
    using Infusion.DataObjects.Financials;

    /// <summary>The cashbook's members: bank accounts, their statement lines, and what codes them.</summary>
    public partial interface IBusinessService
    {
        IList<DOFinBankAccountResult> GetBankAccounts();

        IList<DOFinGLAccount> GetGLAccounts();

        IList<DOFinTaxGroup> GetTaxGroups();

        /// <summary>The payees of the statement lines so far, each once, in order.</summary>
        IList<string> GetPayees();

        /// <summary>The bank account's statement lines dated up to endDate (all when null), with their parts, in date order.</summary>
        IList<DOFinBankStatementTran> GetBankStatementLines(int bankAccountID, DateTime? endDate);

        /// <summary>
        /// Keeps the bank account's lines (those with a negative id are new and get an id) and
        /// removes the unposted lines whose ids are in deletedIDs.
        /// </summary>
        void SaveBankStatementLines(int bankAccountID, IList<DOFinBankStatementTran> lines, IList<int> deletedIDs);

        /// <summary>Whether the date falls in the period closed to entries, and that period.</summary>
        bool IsInLockOutPeriod(DateTime date, out DateTime lockedFrom, out DateTime lockedTo);
    }
}
