namespace Infusion.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.CommonUtilities;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The custom fields: each value edited in the editor of its field type; new fields added by name and type.</summary>
    [ExportViewModel("ManageCustomFieldViewModel")]
    public class ManageCustomFieldViewModel : InfViewModelBase
    {
        private string newFieldName;

        public ManageCustomFieldViewModel()
        {
            DisplayName = "Custom fields";
            FieldTypes = Enum.GetValues(typeof(CustomFieldType)).Cast<CustomFieldType>().ToArray();
            AddCommand = new SimpleCommand<object, object>(x => Add());
            SaveCommand = new SimpleCommand<object, object>(x => Save());
            CustomFieldValues = new ObservableCollection<DOCustomFieldValue>(Server.GetCustomFieldValues());
        }

        public ObservableCollection<DOCustomFieldValue> CustomFieldValues { get; private set; }

        public CustomFieldType[] FieldTypes { get; private set; }

        public string NewFieldName
        {
            get { return newFieldName; }
            set
            {
                newFieldName = value;
                NotifyPropertyChanged("NewFieldName");
            }
        }

        public CustomFieldType NewFieldType { get; set; }

        public SimpleCommand<object, object> AddCommand { get; private set; }

        public SimpleCommand<object, object> SaveCommand { get; private set; }

        private void Add()
        {
            try
            {
                CustomFieldValues.Add(Server.AddCustomField(NewFieldName, NewFieldType));
                NewFieldName = null;
            }
            catch (ValidationException ex)
            {
                _messageBoxService.ShowError(ex.Message);
            }
        }

        private void Save()
        {
            Server.SaveCustomFieldValues(CustomFieldValues);
            _messageBoxService.ShowInformation("The custom fields are saved.");
        }
    }
}
