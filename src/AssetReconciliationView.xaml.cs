namespace Infusion.SyneLin
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for AssetReconciliationView.xaml
    /// </summary>
    public partial class AssetReconciliationView : InfUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssetReconciliationView"/> class.
        /// </summary>
        public AssetReconciliationView()
        {
            this.InitializeComponent();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Commits the cell currently being edited into its bound row, so a pending edit is not
            // lost when the button is pressed.
            this.grid1.CommitEdit();
        }
    }
}
