/*
 * Shows and sets the next number of an audit number sequence. Load reads the stored number into
 * both savedNumber and NextNumber. Save writes NextNumber back unless it is below the stored
 * number and reductions are not allowed. Choosing another sequence reloads it and drops any
 * unsaved edit.
 */
namespace Infusion.ViewModels
{
    using Cinch;
    using Infusion.CommonUtilities;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The next number of one auto-number sequence, set by the user.</summary>
    [ExportViewModel("AutoGenerateNumberViewModel")]
    public class AutoGenerateNumberViewModel : InfViewModelBase
    {
        private AuditNumType autoNumType;
        private int nextNumber;
        /// <summary>
        /// The number last read from or written to the server; NextNumber may not go below it while
        /// reductions are off.
        /// </summary>
        private int savedNumber;

        public AutoGenerateNumberViewModel()
        {
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            // This runs before AutoNumType is set, so it reads the number for the enum's default
            // value.
            Load();
        }

        /// <summary>The sequence; setting it loads its next number.</summary>
        public AuditNumType AutoNumType
        {
            get { return autoNumType; }
            set
            {
                autoNumType = value;
                NotifyPropertyChanged("AutoNumType");
                Load();
            }
        }

        /// <summary>Whether the next number may be set below the one stored.</summary>
        public bool AllowAutoNumReduction { get; set; }

        public int NextNumber
        {
            get { return nextNumber; }
            set
            {
                nextNumber = value;
                NotifyPropertyChanged("NextNumber");
            }
        }

        /// <summary>Stores NextNumber as the sequence's next number.</summary>
        public SimpleCommand<object, object> SaveCommand { get; private set; }

        private void Load()
        {
            savedNumber = Server.GetNextAuditNumber(AutoNumType);
            NextNumber = savedNumber;
        }

        private void Save()
        {
            // For example, with 120 stored and 100 typed while reductions are off, the error names
            // 120 and NextNumber goes back to 120. If 130 is typed instead, it is stored and
            // becomes the new floor.
            if (NextNumber < savedNumber && !AllowAutoNumReduction)
            {
                _messageBoxService.ShowError(string.Format("The next number cannot be set below {0}.", savedNumber));
                NextNumber = savedNumber;
                return;
            }

            Server.SetNextAuditNumber(AutoNumType, NextNumber);
            savedNumber = NextNumber;
        }
    }
}
