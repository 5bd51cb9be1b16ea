namespace Infusion.SyneLin
{
    using System.Windows;
    using System.Windows.Controls;
    using Cinch;
    using CommonUtilities.Helpers;
    using Enums;
    using Infusion.ViewModels.ViewModels.Setup.System;

    /// <summary>
    /// Interaction logic for SystemMainView.xaml
    /// </summary>
    public partial class SystemMainView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemMainView" /> class.
        /// </summary>
        public SystemMainView()
        {
            // Loads the XAML for this view; members declared in markup exist only after this call
            // returns.
            this.InitializeComponent();
        }
    }
}
