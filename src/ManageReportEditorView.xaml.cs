/*
 * Sets up a user control by loading its XAML-defined content; the class adds no behaviour of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.ViewModels;


namespace Infusion.SyneLin
{
    /// <summary>
    /// Interaction logic for ManageReportEditorView.xaml
    /// </summary>
    public partial class ManageReportEditorView : InfUserControl
    {
        public ManageReportEditorView()
        {
            InitializeComponent();
        }
    }
}
