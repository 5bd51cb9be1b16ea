// The cashbook part of the business server stand-in: tax groups, GL accounts, bank accounts and
// their statement lines from Data/Cashbook.xml; saved lines are kept for the run.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.DataObjects;
    using Infusion.DataObjects.Financials;

    public partial class InProcessServer
    {
        private List<DOFinTaxGroup> taxGroups;
        private List<DOFinGLAccount> glAccounts;
        private List<DOFinBankAccount> bankAccounts;
        private List<DOFinBankStatementTran> statementLines;
        private DateTime lockOutFrom;
        private DateTime lockOutTo;
        private int nextStatementTranID;

        public IList<DOFinBankAccountResult> GetBankAccounts()
        {
            LoadCashbook();
            return bankAccounts.Select(x => new DOFinBankAccountResult { BankAccount = x }).ToList();
        }

        public IList<DOFinGLAccount> GetGLAccounts()
        {
            LoadCashbook();
            return glAccounts.ToList();
        }

        public IList<DOFinTaxGroup> GetTaxGroups()
        {
            LoadCashbook();
            return taxGroups.ToList();
        }

        public IList<string> GetPayees()
        {
            LoadCashbook();
            return statementLines.Select(x => x.Payee).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().OrderBy(x => x).ToList();
        }

        public IList<DOFinBankStatementTran> GetBankStatementLines(int bankAccountID, DateTime? endDate)
        {
            LoadCashbook();
            return statementLines
                .Where(x => x.BankAccountID == bankAccountID && (endDate == null || x.TransactionDate <= endDate.Value))
                .OrderBy(x => x.TransactionDate)
                .ThenBy(x => x.BankStatementTranID)
                .Select(x => x.Copy())
                .ToList();
        }

        public void SaveBankStatementLines(int bankAccountID, IList<DOFinBankStatementTran> lines, IList<int> deletedIDs)
        {
            LoadCashbook();
            statementLines.RemoveAll(x => x.BankAccountID == bankAccountID && !x.IsPosted && deletedIDs.Contains(x.BankStatementTranID));
            foreach (DOFinBankStatementTran line in lines)
            {
                DOFinBankStatementTran kept = statementLines.FirstOrDefault(x => x.BankStatementTranID == line.BankStatementTranID);
                if (kept != null && kept.IsPosted)
                {
                    // A posted line is in the ledger already: only its reconciled tick changes.
                    kept.IsReconciled = line.IsReconciled;
                    continue;
                }

                DOFinBankStatementTran copy = line.Copy();
                copy.BankAccountID = bankAccountID;
                copy.ParentStatementTranID = 0;
                Keep(copy);
                if (copy.Children != null)
                {
                    foreach (DOFinBankStatementTran child in copy.Children)
                    {
                        child.BankAccountID = bankAccountID;
                        child.ParentStatementTranID = copy.BankStatementTranID;
                        Keep(child);
                    }
                }

                statementLines.Remove(kept);
                statementLines.Add(copy);
            }
        }

        public bool IsInLockOutPeriod(DateTime date, out DateTime lockedFrom, out DateTime lockedTo)
        {
            LoadCashbook();
            lockedFrom = lockOutFrom;
            lockedTo = lockOutTo;
            return date.Date >= lockOutFrom && date.Date <= lockOutTo;
        }

        /// <summary>Gives a new line an id and codes it to the server's own account record.</summary>
        private void Keep(DOFinBankStatementTran line)
        {
            if (line.BankStatementTranID <= 0)
            {
                line.BankStatementTranID = nextStatementTranID++;
            }

            line.TransactionGLAccount = glAccounts.FirstOrDefault(x => x.AccountID == line.TransactionGLAccountID);
            line.AccountCode = line.TransactionGLAccount == null ? null : line.TransactionGLAccount.AccountCode;
        }

        private void LoadCashbook()
        {
            if (statementLines != null)
            {
                return;
            }

            List<XElement> rows = LoadRows("Cashbook").ToList();
            taxGroups = rows.Where(x => x.Name == "TaxGroup").Select(x => new DOFinTaxGroup
            {
                TaxGroupID = (int)x.Attribute("TaxGroupID"),
                TaxGroupCode = (string)x.Attribute("TaxGroupCode"),
                Rate = (decimal)x.Attribute("Rate")
            }).ToList();
            // The GL accounts are the financials' own (Data/Financials.xml).
            glAccounts = LoadRows("Financials").Where(x => x.Name == "Account").Select(x => new DOFinGLAccount
            {
                AccountID = (int)x.Attribute("AccountID"),
                AccountCode = (string)x.Attribute("AccountCode"),
                AccountName = (string)x.Attribute("AccountName"),
                DefaultTaxGroupID = (int)x.Attribute("DefaultTaxGroupID")
            }).ToList();
            bankAccounts = rows.Where(x => x.Name == "BankAccount").Select(x => new DOFinBankAccount
            {
                BankAccountID = (int)x.Attribute("BankAccountID"),
                BankAccountName = (string)x.Attribute("BankAccountName"),
                CurrencyCode = (string)x.Attribute("CurrencyCode"),
                OpeningBankRecBal = (double)x.Attribute("OpeningBankRecBal")
            }).ToList();

            List<DOFinBankStatementTran> all = rows.Where(x => x.Name == "StatementLine").Select(x => new DOFinBankStatementTran
            {
                BankStatementTranID = (int)x.Attribute("BankStatementTranID"),
                BankAccountID = (int)x.Attribute("BankAccountID"),
                ParentStatementTranID = (int?)x.Attribute("ParentStatementTranID") ?? 0,
                TransactionDate = (DateTime)x.Attribute("TransactionDate"),
                Payee = (string)x.Attribute("Payee"),
                TransactionGLAccountID = (int?)x.Attribute("TransactionGLAccountID") ?? 0,
                TaxGroupID = (int?)x.Attribute("TaxGroupID") ?? 0,
                Debit = (double?)x.Attribute("Debit") ?? 0,
                Credit = (double?)x.Attribute("Credit") ?? 0,
                Quantity = (double?)x.Attribute("Quantity") ?? 0,
                TransferBankAccountID = (int?)x.Attribute("TransferBankAccountID") ?? 0,
                ForeignAmount = (double?)x.Attribute("ForeignAmount") ?? 0,
                IsPosted = (bool?)x.Attribute("IsPosted") ?? false,
                IsReconciled = (bool?)x.Attribute("IsReconciled") ?? false
            }).ToList();
            statementLines = new List<DOFinBankStatementTran>();
            nextStatementTranID = all.Max(x => x.BankStatementTranID) + 1;
            foreach (DOFinBankStatementTran line in all)
            {
                Keep(line);
                List<DOFinBankStatementTran> parts = all.Where(x => x.ParentStatementTranID == line.BankStatementTranID).ToList();
                if (parts.Count > 0)
                {
                    line.Children = new ObservableCollection<DOFinBankStatementTran>(parts);
                    line.HasChildren = true;
                }
            }

            statementLines.AddRange(all.Where(x => x.ParentStatementTranID == 0));

            XElement lockOut = rows.First(x => x.Name == "LockOut");
            lockOutFrom = (DateTime)lockOut.Attribute("From");
            lockOutTo = (DateTime)lockOut.Attribute("To");
        }
    }
}
