namespace Infusion.DataObjects
{
    /// <summary>A standard note: a rich text kept ready to put on documents.</summary>
    public class DOStandardNote : DOBase
    {
        private string title;
        private byte[] noteRtf;

        public int NoteId { get; set; }

        public string Title
        {
            get { return title; }
            set { SetField(ref title, value); }
        }

        /// <summary>The note's text as RTF.</summary>
        public byte[] NoteRtf
        {
            get { return noteRtf; }
            set { SetField(ref noteRtf, value); }
        }
    }

    /// <summary>The system's mail settings.</summary>
    public class DOSystemMailSettings : DOBase
    {
        private string attachmentFolder;

        /// <summary>The folder where the attachments of the mail sent are kept.</summary>
        public string AttachmentFolder
        {
            get { return attachmentFolder; }
            set { SetField(ref attachmentFolder, value); }
        }
    }
}
