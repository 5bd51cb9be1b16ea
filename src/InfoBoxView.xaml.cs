/*
 * A user control that holds a string in a bindable Text dependency property, empty by default.
 */
namespace Infusion.SyneLin
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media.Animation;
	using Cinch;

	/// <summary>
	/// Interaction logic for InfoBoxView.xaml
	/// </summary>
	public partial class InfoBoxView : InfUserControl
	{
		public InfoBoxView()
		{
			this.InitializeComponent();
		}

		#region Text


		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		/// <summary>
		/// Registered with an empty-string default, so an unset info box holds no text rather than
		/// null.
		/// </summary>
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(InfoBoxView), new UIPropertyMetadata(string.Empty));
		#endregion
	}
}
