namespace Infusion.ViewModels.Interfaces
{
    /// <summary>Marks an editor view model whose pane docks to the right of the main window.</summary>
    public interface IDockable
    {
    }
}
