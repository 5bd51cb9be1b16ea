/*
 * Loads the custom field values from the server once, when the view model is built, into a
 * bindable collection, and sends that whole collection back when the save command runs.
 */
namespace Infusion.ViewModels
{
    using System.Collections.ObjectModel;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The custom fields: each value edited in the editor of its field type.</summary>
    [ExportViewModel("ManageCustomFieldViewModel")]
    public class ManageCustomFieldViewModel : InfViewModelBase
    {
        public ManageCustomFieldViewModel()
        {
            DisplayName = "Custom fields";
            // The lambda reads CustomFieldValues only when the command runs, so it is safe to
            // assign it before the collection is loaded, and it saves the edits made by then.
            SaveCommand = new SimpleCommand<object, object>(x => Server.SaveCustomFieldValues(CustomFieldValues));
            CustomFieldValues = new ObservableCollection<DOCustomFieldValue>(Server.GetCustomFieldValues());
        }

        public ObservableCollection<DOCustomFieldValue> CustomFieldValues { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }
    }
}
