namespace Infusion.SyneLin
{
    using System.Windows;

    /// <summary>Base of the client's popup windows, which open centred over their owner.</summary>
    public class InfWindowBase : Window
    {
        public InfWindowBase()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
