/*
 * A user control whose code-behind loads its XAML-defined content and checks whether it is running
 * inside a designer.
 */
namespace Infusion.SyneLin
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using Cinch;

	/// <summary>
	/// Interaction logic for PartyContactDetailsView.xaml
	/// </summary>
	public partial class PartyContactDetailsView : InfUserControl
	{
		public PartyContactDetailsView()
		{
			InitializeComponent();
			bool isInDesMode = DesignerProperties.GetIsInDesignMode(this);
		}

		private void country_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}
	}
}
