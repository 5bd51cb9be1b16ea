/*
 * Loads the standard notes once and keeps a selected note that the view edits in place. New notes
 * live only in the local list until SaveNoteCommand sends the selected note to the server.
 */
namespace Infusion.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using MEFedMVVM.ViewModelLocator;

    /// <summary>The standard notes, each a title and a rich text.</summary>
    [ExportViewModel("ManageStandardNotesViewModel")]
    public class ManageStandardNotesViewModel : InfViewModelBase
    {
        private DOStandardNote selectedNote;

        public ManageStandardNotesViewModel()
        {
            DisplayName = "Standard notes";
            Notes = new ObservableCollection<DOStandardNote>(Server.GetStandardNotes());
            // An empty list leaves the selection null, so the save command cannot run until a note
            // is added.
            SelectedNote = Notes.FirstOrDefault();
            NewNoteCommand = new SimpleCommand<object, object>(x => NewNote());
            SaveNoteCommand = new SimpleCommand<object, object>(x => SelectedNote != null, x => Server.SaveStandardNote(SelectedNote));
        }

        public ObservableCollection<DOStandardNote> Notes { get; private set; }

        public DOStandardNote SelectedNote
        {
            get { return selectedNote; }
            set
            {
                selectedNote = value;
                NotifyPropertyChanged("SelectedNote");
            }
        }

        public SimpleCommand<object, object> NewNoteCommand { get; private set; }

        public SimpleCommand<object, object> SaveNoteCommand { get; private set; }

        private void NewNote()
        {
            // Only the title is set. The note is selected at once so it is the one the save
            // command sends.
            var note = new DOStandardNote { Title = "New note" };
            Notes.Add(note);
            SelectedNote = note;
        }
    }
}
