/*
 * Code-behind whose constructor only loads the XAML-defined view.
 */
using Cinch;
using System.Windows;

namespace Infusion.SyneLin
{
    public partial class FinJournalBatchesView : InfUserControl
    {
        public FinJournalBatchesView()
        {
            InitializeComponent();
        }
    }
}
