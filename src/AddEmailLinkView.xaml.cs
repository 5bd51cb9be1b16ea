/*
 * Code-behind for a popup window whose constructor only loads its XAML layout; the class attribute
 * pairs the key "Common.AddEmailLinkView" with this view type.
 */
using System.Windows.Controls;
using System.Windows;
using Cinch;
using System.Windows.Media.Animation;

namespace Infusion.SyneLin
{
     [PopupNameToViewLookupKeyMetadata("Common.AddEmailLinkView", typeof(AddEmailLinkView))]
    public partial class AddEmailLinkView : InfWindowBase
    {
        public AddEmailLinkView()
        {
            InitializeComponent();

        }

    }
}
