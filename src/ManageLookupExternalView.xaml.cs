/*
 * A user control that turns a reorder drag into a mediator message carrying the dragged item and
 * its view model's lookup collection type.
 */
namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using Cinch;
	using Infusion.ViewModels;
	using Infusion.SyneLin.DP_s.AttachedBehaviours;

	/// <summary>
	/// Interaction logic for ManageLookupExternalView.xaml
	/// </summary>
	public partial class ManageLookupExternalView : InfUserControl
	{
		public ManageLookupExternalView()
		{
			this.InitializeComponent();
		}

		#region Reorder Methods
		/// <summary>
		/// Only the first dragged item is sent, and the DataContext must be a
		/// ManageLookupExternalViewModel for the collection type to be read.
		/// </summary>
		private void ReorderBehavior_Reordering(object sender, ReorderingEventArgs e)
		{
			object[] args = new object[2];
			args[0] = e.DraggedItems[0];
			args[1] = (this.DataContext as ManageLookupExternalViewModel).LookupCollectionType;
			Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", args);
		}
		#endregion
	}
}
