namespace Infusion.DataObjects.Financials
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A line of a bank account's statement, from the cashbook's side: a debit is money in, a
    /// credit money out. A split line holds its parts as Children, each with its own account and
    /// tax group, on the same side as the line.
    /// </summary>
    public class DOFinBankStatementTran : DOBase
    {
        private int bankStatementTranID;
        private int bankAccountID;
        private int parentStatementTranID;
        private DateTime transactionDate;
        private string payee;
        private int transactionGLAccountID;
        private DOFinGLAccount transactionGLAccount;
        private string accountCode;
        private int taxGroupID;
        private decimal taxAmount;
        private double debit;
        private double credit;
        private double quantity;
        private int transferBankAccountID;
        private double foreignAmount;
        private bool isPosted;
        private bool isReconciled;
        private bool hasChildren;
        private ObservableCollection<DOFinBankStatementTran> children;
        private string imageForIsEditable;
        private bool isValid = true;

        /// <summary>The line's id; a line not yet saved has a negative one.</summary>
        public int BankStatementTranID
        {
            get { return bankStatementTranID; }
            set { SetField(ref bankStatementTranID, value); }
        }

        public int BankAccountID
        {
            get { return bankAccountID; }
            set { SetField(ref bankAccountID, value); }
        }

        /// <summary>The id of the split line this is a part of; 0 for a line of its own.</summary>
        public int ParentStatementTranID
        {
            get { return parentStatementTranID; }
            set { SetField(ref parentStatementTranID, value); }
        }

        public DateTime TransactionDate
        {
            get { return transactionDate; }
            set { SetField(ref transactionDate, value); }
        }

        /// <summary>Who paid or was paid.</summary>
        public string Payee
        {
            get { return payee; }
            set { SetField(ref payee, value); }
        }

        /// <summary>The GL account the line is coded to; 0 when none.</summary>
        public int TransactionGLAccountID
        {
            get { return transactionGLAccountID; }
            set { SetField(ref transactionGLAccountID, value); }
        }

        public DOFinGLAccount TransactionGLAccount
        {
            get { return transactionGLAccount; }
            set { SetField(ref transactionGLAccount, value); }
        }

        /// <summary>The account code as typed or chosen in the account cell.</summary>
        public string AccountCode
        {
            get { return accountCode; }
            set { SetField(ref accountCode, value); }
        }

        /// <summary>The tax group of the line; 0 when none.</summary>
        public int TaxGroupID
        {
            get { return taxGroupID; }
            set { SetField(ref taxGroupID, value); }
        }

        /// <summary>The tax included in the line's amount.</summary>
        public decimal TaxAmount
        {
            get { return taxAmount; }
            set { SetField(ref taxAmount, value); }
        }

        /// <summary>Money in.</summary>
        public double Debit
        {
            get { return debit; }
            set { SetField(ref debit, value); }
        }

        /// <summary>Money out.</summary>
        public double Credit
        {
            get { return credit; }
            set { SetField(ref credit, value); }
        }

        /// <summary>The quantity of stock the line pays for or is paid for.</summary>
        public double Quantity
        {
            get { return quantity; }
            set { SetField(ref quantity, value); }
        }

        /// <summary>For a funds transfer, the bank account on the other side; 0 otherwise.</summary>
        public int TransferBankAccountID
        {
            get { return transferBankAccountID; }
            set { SetField(ref transferBankAccountID, value); }
        }

        /// <summary>For a funds transfer, the amount in the other bank account's currency.</summary>
        public double ForeignAmount
        {
            get { return foreignAmount; }
            set { SetField(ref foreignAmount, value); }
        }

        /// <summary>Posted to the general ledger: only its reconciled tick may change.</summary>
        public bool IsPosted
        {
            get { return isPosted; }
            set { SetField(ref isPosted, value); }
        }

        public bool IsReconciled
        {
            get { return isReconciled; }
            set { SetField(ref isReconciled, value); }
        }

        /// <summary>The line is split into Children.</summary>
        public bool HasChildren
        {
            get { return hasChildren; }
            set { SetField(ref hasChildren, value); }
        }

        public ObservableCollection<DOFinBankStatementTran> Children
        {
            get { return children; }
            set { SetField(ref children, value); }
        }

        /// <summary>The icon that shows whether the line may be edited; null for an editable line.</summary>
        public string ImageForIsEditable
        {
            get { return imageForIsEditable; }
            set { SetField(ref imageForIsEditable, value); }
        }

        /// <summary>For a split line, whether its parts were last found to balance it.</summary>
        public bool IsValid
        {
            get { return isValid; }
            set { SetField(ref isValid, value); }
        }

        /// <summary>A copy of the line and its parts, with none of this line's listeners.</summary>
        public DOFinBankStatementTran Copy()
        {
            return new DOFinBankStatementTran
            {
                bankStatementTranID = bankStatementTranID,
                bankAccountID = bankAccountID,
                parentStatementTranID = parentStatementTranID,
                transactionDate = transactionDate,
                payee = payee,
                transactionGLAccountID = transactionGLAccountID,
                transactionGLAccount = transactionGLAccount,
                accountCode = accountCode,
                taxGroupID = taxGroupID,
                taxAmount = taxAmount,
                debit = debit,
                credit = credit,
                quantity = quantity,
                transferBankAccountID = transferBankAccountID,
                foreignAmount = foreignAmount,
                isPosted = isPosted,
                isReconciled = isReconciled,
                hasChildren = hasChildren,
                children = children == null ? null : new ObservableCollection<DOFinBankStatementTran>(children.Select(x => x.Copy())),
                imageForIsEditable = imageForIsEditable,
                isValid = isValid
            };
        }
    }
}
