/*
 * Chooses a DataTemplate for each custom field value by its field type, returning whichever
 * template property was set for that type. An item that is not a DOCustomFieldValue gets null.
 * Types not listed fall back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Infusion.CommonUtilities;
using Infusion.DataObjects;

namespace Infusion.SyneLin.TemplateSelectors
{
    public class CustomFieldTypeSelector : DataTemplateSelector
    {
        public DataTemplate AlphaNumeric { get; set; }
        public DataTemplate Numeric { get; set; }
        public DataTemplate Date { get; set; }
        public DataTemplate TickBox { get; set; }
        public DataTemplate Currency { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DOCustomFieldValue customFieldValue = item as DOCustomFieldValue;
            if (customFieldValue == null)
            {
                return null;
            }

            // CustomField must be non-null here or this throws. A template property left unset
            // makes its type return null.
            switch (customFieldValue.CustomField.FieldType)
            {
                case CustomFieldType.AlphaNumeric:
                    return AlphaNumeric;
                case CustomFieldType.Numeric:
                    return Numeric;
                case CustomFieldType.Date:
                    return Date;
                case CustomFieldType.TickBox:
                    return TickBox;
                case CustomFieldType.Currency:
                    return Currency;
                default:
                    return base.SelectTemplate(item, container);
            }
        }
    }
}
