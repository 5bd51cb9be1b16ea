// The financials part of the business server stand-in: GL accounts, posted transactions, budgets
// and receipts to bank from Data/Financials.xml; posted journals and saved budgets are kept for the run.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.CommonUtilities;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects.Financials;
    using Infusion.DataObjects.GridResults.Financials;

    public partial class InProcessServer
    {
        private List<DOFinAccountGLResult> finAccounts;
        private List<DOFinTransaction> finTransactions;
        private Dictionary<int, double[]> finBudgets;
        private List<DOCbDeposit> deposits;
        private DateTime conversionDate;
        private DateTime yearStart;

        public IList<DOCbDeposit> GetDepositsToBank()
        {
            LoadFinancials();
            return deposits.OrderBy(x => x.ReceiptDate).Select(x => new DOCbDeposit
            {
                ReceiptDate = x.ReceiptDate,
                Reference = x.Reference,
                Payer = x.Payer,
                PaymentType = x.PaymentType,
                Amount = x.Amount
            }).ToList();
        }

        public IList<DOFinAccountGLResult> GetJournalAccounts()
        {
            LoadFinancials();
            return AccountsAsAt(DateTime.MaxValue).ToList();
        }

        public string PostJournal(DateTime date, string description, IList<DOFinJournal> lines)
        {
            LoadFinancials();
            List<DOFinJournal> posted = lines.Where(x => x.HasAmount).OrderBy(x => x.Sequence).ToList();
            if (posted.Count == 0)
            {
                throw new ValidationException("The journal has no line with an amount.");
            }

            double variance = Variance(posted);
            if (variance != 0)
            {
                throw new ValidationException(string.Format(
                    "The journal does not balance: its {0} exceed its {1} by {2:N2}.",
                    variance > 0 ? "debits" : "credits", variance > 0 ? "credits" : "debits", Math.Abs(variance)));
            }

            int number = finTransactions.Select(x => x.Reference).Distinct().Count(x => x.StartsWith("JNL", StringComparison.Ordinal)) + 1;
            string reference = "JNL" + number.ToString("0000", CultureInfo.InvariantCulture);
            foreach (DOFinJournal line in posted)
            {
                finTransactions.Add(new DOFinTransaction
                {
                    TransactionDate = date.Date,
                    Reference = reference,
                    AccountID = line.AccountID,
                    Debit = line.Debit.GetValueOrDefault(),
                    Credit = line.Credit.GetValueOrDefault(),
                    Notes = string.IsNullOrWhiteSpace(line.Notes) ? description : line.Notes
                });
            }

            return reference;
        }

        public IList<DOFinAccountBudget> GetBudgets()
        {
            LoadFinancials();
            var budgets = new List<DOFinAccountBudget>();
            foreach (DOFinAccountGLResult account in AccountsAsAt(DateTime.MaxValue).Where(x => !IsBalanceSheet(x.FinObjectTypeID)))
            {
                double[] periods;
                var budget = new DOFinAccountBudget { Account = account };
                budget.SetPeriods(finBudgets.TryGetValue(account.AccountID, out periods) ? periods : new double[12]);
                budgets.Add(budget);
            }

            return budgets;
        }

        public void SaveBudgets(IList<DOFinAccountBudget> budgets)
        {
            LoadFinancials();
            foreach (DOFinAccountBudget budget in budgets)
            {
                finBudgets[budget.Account.AccountID] = budget.GetPeriods();
            }
        }

        public IList<DOFinAccountGLResult> GetOpeningBalances(bool conversion)
        {
            LoadFinancials();
            return AccountsAsAt(OpeningDate(conversion))
                .Where(x => x.FinObjectTypeID != FinancialObjectType.RetainedEarnings && (conversion || IsBalanceSheet(x.FinObjectTypeID)))
                .ToList();
        }

        public string PostOpeningBalances(bool conversion, IList<DOFinJournal> lines)
        {
            LoadFinancials();
            var journal = lines.ToList();
            var retained = new DOFinJournal
            {
                Sequence = journal.Count + 1,
                AccountID = finAccounts.Single(x => x.FinObjectTypeID == FinancialObjectType.RetainedEarnings).AccountID
            };
            retained.SetAmount(-Variance(journal));
            journal.Add(retained);

            return PostJournal(OpeningDate(conversion), conversion ? "Conversion balance" : "Opening balance", journal);
        }

        public IList<DOFinTransaction> GetTransactions()
        {
            LoadFinancials();
            return finTransactions.Select(x =>
            {
                DOFinAccountGLResult account = finAccounts.Single(a => a.AccountID == x.AccountID);
                return new DOFinTransaction
                {
                    TransactionDate = x.TransactionDate,
                    Reference = x.Reference,
                    AccountID = x.AccountID,
                    AccountCode = account.AccountCode,
                    AccountName = account.AccountName,
                    Debit = x.Debit,
                    Credit = x.Credit,
                    Notes = x.Notes
                };
            }).ToList();
        }

        /// <summary>The lines' debits less their credits.</summary>
        private static double Variance(IEnumerable<DOFinJournal> lines)
        {
            return Math.Round(lines.Sum(x => x.Debit.GetValueOrDefault() - x.Credit.GetValueOrDefault()), 2);
        }

        /// <summary>The conversion date, or the last day before the financial year.</summary>
        private DateTime OpeningDate(bool conversion)
        {
            return conversion ? conversionDate : yearStart.AddDays(-1);
        }

        private static bool IsBalanceSheet(FinancialObjectType type)
        {
            return type == FinancialObjectType.Bank || type == FinancialObjectType.Asset || type == FinancialObjectType.Liability || type == FinancialObjectType.RetainedEarnings;
        }

        /// <summary>Copies of the accounts in code order, each with its balance as at the end of the date.</summary>
        private IEnumerable<DOFinAccountGLResult> AccountsAsAt(DateTime date)
        {
            return finAccounts.OrderBy(x => x.AccountCode, StringComparer.Ordinal).Select(x =>
            {
                double balance = Math.Round(finTransactions.Where(t => t.AccountID == x.AccountID && t.TransactionDate <= date).Sum(t => t.Debit - t.Credit), 2);
                return new DOFinAccountGLResult
                {
                    AccountID = x.AccountID,
                    AccountCode = x.AccountCode,
                    AccountName = x.AccountName,
                    FinObjectTypeID = x.FinObjectTypeID,
                    ClosingInventoryAccountID = x.ClosingInventoryAccountID,
                    Balance = balance,
                    NewBalance = balance
                };
            });
        }

        private void LoadFinancials()
        {
            if (finAccounts != null)
            {
                return;
            }

            List<XElement> rows = LoadRows("Financials").ToList();
            XElement setup = rows.Single(x => x.Name == "Setup");
            conversionDate = (DateTime)setup.Attribute("ConversionDate");
            yearStart = (DateTime)setup.Attribute("YearStart");
            finAccounts = rows.Where(x => x.Name == "Account").Select(x => new DOFinAccountGLResult
            {
                AccountID = (int)x.Attribute("AccountID"),
                AccountCode = (string)x.Attribute("AccountCode"),
                AccountName = (string)x.Attribute("AccountName"),
                FinObjectTypeID = (FinancialObjectType)Enum.Parse(typeof(FinancialObjectType), (string)x.Attribute("FinObjectTypeID")),
                ClosingInventoryAccountID = (int?)x.Attribute("ClosingInventoryAccountID") ?? 0
            }).ToList();
            finTransactions = rows.Where(x => x.Name == "Transaction").Select(x => new DOFinTransaction
            {
                TransactionDate = (DateTime)x.Attribute("TransactionDate"),
                Reference = (string)x.Attribute("Reference"),
                AccountID = (int)x.Attribute("AccountID"),
                Debit = (double?)x.Attribute("Debit") ?? 0,
                Credit = (double?)x.Attribute("Credit") ?? 0,
                Notes = (string)x.Attribute("Notes")
            }).ToList();
            finBudgets = rows.Where(x => x.Name == "Budget").ToDictionary(
                x => (int)x.Attribute("AccountID"),
                x => ((string)x.Attribute("Periods")).Split(' ').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray());
            deposits = rows.Where(x => x.Name == "Deposit").Select(x => new DOCbDeposit
            {
                ReceiptDate = (DateTime)x.Attribute("ReceiptDate"),
                Reference = (string)x.Attribute("Reference"),
                Payer = (string)x.Attribute("Payer"),
                PaymentType = (string)x.Attribute("PaymentType"),
                Amount = (double)x.Attribute("Amount")
            }).ToList();
        }
    }
}
