/*
 * A user control with no behaviour of its own beyond loading its XAML-defined content.
 */
namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using Telerik.Windows.Controls;
	
	/// <summary>
	/// Interaction logic for NotesView.xaml
	/// </summary>
	public partial class NotesView : InfUserControl
	{
		public NotesView()
		{
			this.InitializeComponent();         
		}
	}
}
