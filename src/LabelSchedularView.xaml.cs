namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for LabelSchedularView.xaml
    /// </summary>
    public partial class LabelSchedularView : InfUserControl
    {
        /// <summary>
        /// Only loads the XAML layout; this code-behind adds no other logic.
        /// </summary>
        public LabelSchedularView()
        {
            InitializeComponent();
        }
    }
}
