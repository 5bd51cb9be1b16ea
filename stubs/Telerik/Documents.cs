// Stand-in for the Telerik RadControls for WPF document model (Telerik.Windows.Documents.Model). Callers only
// import the namespace; RadDocument is an empty document.
namespace Telerik.Windows.Documents.Model
{
    public sealed class RadDocument
    {
    }
}
