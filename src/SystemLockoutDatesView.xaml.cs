namespace Infusion.SyneLin
{
    using System.Windows;
    using System.Windows.Controls;
    using Cinch;
    using CommonUtilities.Helpers;
    using Enums;

    /// <summary>
    /// Interaction logic for SystemLockoutDatesView.xaml
    /// </summary>
    public partial class SystemLockoutDatesView : InfUserControl
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemLockoutDatesView" /> class.
        /// </summary>
        public SystemLockoutDatesView()
        {
            // Loads the XAML and assigns the DaysBefore and DaysAfter fields; neither field is set
            // until this returns.
            this.InitializeComponent();
        }
    }
}
