namespace Infusion.DataObjects
{
    using System;
    using Infusion.CommonUtilities;

    /// <summary>A custom field: its name and the kind of value it holds.</summary>
    public class DOCustomField : DOBase
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public CustomFieldType FieldType { get; set; }
    }

    /// <summary>
    /// The value of a custom field, in the property that its field type uses: TextValue
    /// (AlphaNumeric), NumberValue (Numeric, Currency), DateValue (Date) or TickValue (TickBox).
    /// </summary>
    public class DOCustomFieldValue : DOBase
    {
        private string textValue;
        private decimal? numberValue;
        private DateTime? dateValue;
        private bool tickValue;

        public DOCustomField CustomField { get; set; }

        public string TextValue
        {
            get { return textValue; }
            set { SetField(ref textValue, value); }
        }

        public decimal? NumberValue
        {
            get { return numberValue; }
            set { SetField(ref numberValue, value); }
        }

        public DateTime? DateValue
        {
            get { return dateValue; }
            set { SetField(ref dateValue, value); }
        }

        public bool TickValue
        {
            get { return tickValue; }
            set { SetField(ref tickValue, value); }
        }
    }
}
