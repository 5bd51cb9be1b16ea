namespace Infusion.SyneLin.Popups.Cashbook
{
    using System.Windows;
    using System.Windows.Controls;
    using Cinch;

    /// <summary>A dialog window around one of the cashbook's popup views, titled by its view model.</summary>
    public abstract class CashbookPopupWindow : InfWindowBase
    {
        protected CashbookPopupWindow(UserControl view)
        {
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            SetBinding(TitleProperty, "DisplayName");
            Content = view;
        }
    }

    /// <summary>Splits a statement line (CbBankRecViewModel.SplitLineCommand).</summary>
    [PopupNameToViewLookupKeyMetadata("Cashbook.SplitStatementLineView", typeof(SplitStatementLineWindow))]
    public class SplitStatementLineWindow : CashbookPopupWindow
    {
        public SplitStatementLineWindow()
            : base(new CbSplitStatementLineView())
        {
        }
    }

    /// <summary>Codes a statement line's parts (CbBankRecViewModel.StatementLineDetailCommand).</summary>
    [PopupNameToViewLookupKeyMetadata("Cashbook.StatementLineDetailView", typeof(StatementLineDetailWindow))]
    public class StatementLineDetailWindow : CashbookPopupWindow
    {
        public StatementLineDetailWindow()
            : base(new CbStatementLineDetailView())
        {
        }
    }

    /// <summary>Edits a foreign funds transfer's amounts (CbBankRecViewModel.EditFundsTransferCommand).</summary>
    [PopupNameToViewLookupKeyMetadata("Cashbook.BankRecFundsTransferView", typeof(BankRecFundsTransferWindow))]
    public class BankRecFundsTransferWindow : CashbookPopupWindow
    {
        public BankRecFundsTransferWindow()
            : base(new CbBankRecFundsTransferView())
        {
        }
    }
}
