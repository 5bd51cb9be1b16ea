namespace Infusion.CommonUtilities
{
    /// <summary>What a general ledger account stands for, which decides how the ledger treats it.</summary>
    public enum FinancialObjectType
    {
        Bank = 1,
        Asset = 2,
        Liability = 3,

        /// <summary>The equity account that opening balance journals are balanced against.</summary>
        RetainedEarnings = 4,
        Income = 5,
        Expense = 6,

        /// <summary>Stock at the start of a period; its budget for period N is linked with the closing stock budget for period N+1.</summary>
        OpeningStock = 7,

        /// <summary>Stock at the end of a period; linked to its opening stock account by ClosingInventoryAccountID.</summary>
        ClosingStock = 8
    }
}
