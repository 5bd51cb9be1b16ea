/*
 * Loads the SMS templates and their merge fields from the server once, when the view model is
 * made, and keeps a selected template that the view edits in place. New templates are added only
 * to the local list. A template reaches the server only when it is selected and
 * SaveTemplateCommand runs, which sends that one template.
 */
namespace Infusion.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The SMS templates, edited with the merge fields that their messages may hold.</summary>
    [ExportViewModel("AddEditSmsTemplateViewModel")]
    public class AddEditSmsTemplateViewModel : InfViewModelBase
    {
        private DOSmsTemplate selectedTemplate;

        public AddEditSmsTemplateViewModel()
        {
            DisplayName = "SMS templates";
            TemplateFields = Server.GetTemplateFields();
            Templates = new ObservableCollection<DOSmsTemplate>(Server.GetSmsTemplates());
            // With no templates the selection stays null, so the save command cannot run until a
            // template is added.
            SelectedTemplate = Templates.FirstOrDefault();
            NewTemplateCommand = new SimpleCommand<object, object>(x => NewTemplate());
            SaveTemplateCommand = new SimpleCommand<object, object>(x => SelectedTemplate != null, x => Server.SaveSmsTemplate(SelectedTemplate));
        }

        /// <summary>The merge fields, dragged or double-clicked into the message.</summary>
        public List<DOTemplateField> TemplateFields { get; private set; }

        public ObservableCollection<DOSmsTemplate> Templates { get; private set; }

        public DOSmsTemplate SelectedTemplate
        {
            get { return selectedTemplate; }
            set
            {
                selectedTemplate = value;
                NotifyPropertyChanged("SelectedTemplate");
            }
        }

        public SimpleCommand<object, object> NewTemplateCommand { get; private set; }

        public SimpleCommand<object, object> SaveTemplateCommand { get; private set; }

        private void NewTemplate()
        {
            // Message starts as an empty string, not null, and the template exists only in this
            // list until it is saved.
            var template = new DOSmsTemplate { Name = "New template", Message = string.Empty };
            Templates.Add(template);
            // Selecting it right away makes it the one the save command sends.
            SelectedTemplate = template;
        }
    }
}
