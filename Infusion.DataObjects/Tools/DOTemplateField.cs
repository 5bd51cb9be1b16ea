namespace Infusion.DataObjects
{
    /// <summary>A merge field of a message template, written into the message as [[DisplayName]].</summary>
    public class DOTemplateField : DOBase
    {
        public string DisplayName { get; set; }
    }

    /// <summary>An SMS message template.</summary>
    public class DOSmsTemplate : DOBase
    {
        private string name;
        private string message;

        public int TemplateId { get; set; }

        public string Name
        {
            get { return name; }
            set { SetField(ref name, value); }
        }

        public string Message
        {
            get { return message; }
            set { SetField(ref message, value); }
        }
    }
}
