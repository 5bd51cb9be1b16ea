/*
 * A user control with no behaviour of its own beyond loading its XAML-defined content.
 */
namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Interaction logic for ManageCustomFieldView.xaml
	/// </summary>
	public partial class ManageCustomFieldView : InfUserControl
	{
		public ManageCustomFieldView()
		{
			this.InitializeComponent();
		}
	}
}
