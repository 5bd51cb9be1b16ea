/*
 * Code-behind for a WPF view that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.ViewModels;
using Telerik.Windows.Controls;

namespace Infusion.SyneLin
{
	public partial class DisassembleKitsetView : InfUserControl
	{
		public DisassembleKitsetView()
		{
			InitializeComponent();
		}
	}
}
