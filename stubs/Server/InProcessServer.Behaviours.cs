// The behaviours part of the business server stand-in: the e-mail queue, the lookup lists and the
// custom fields from Data/Behaviours.xml, with the row store the tools share; saved rows are kept for the run.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.CommonUtilities;
    using Infusion.DataObjects;

    /// <summary>
    /// The e-mail queue, the user-kept lookup lists and the custom fields, kept in Data/Behaviours.xml's
    /// rows; and the rows of the tools' and behaviours' data files, which keep what is saved into them.
    /// </summary>
    public partial class InProcessServer
    {
        private readonly Dictionary<string, List<XElement>> keptRows = new Dictionary<string, List<XElement>>();

        public List<DOEmailQueue> GetEmailQueue()
        {
            return KeptRows("Behaviours", "Email")
                .Select(x => new DOEmailQueue
                {
                    Id = (int)x.Attribute("Id"),
                    Recipient = (string)x.Attribute("Recipient"),
                    Subject = (string)x.Attribute("Subject"),
                    Created = (DateTime)x.Attribute("Created"),
                    Send = (bool)x.Attribute("Send")
                })
                .OrderBy(x => x.Created)
                .ToList();
        }

        public void SaveEmailQueueSendFlags(IList<DOEmailQueue> emails, ClientCallBack callBack)
        {
            foreach (DOEmailQueue email in emails)
            {
                callBack.ReportProgress("Saving the e-mail to " + email.Recipient);
                KeptRow("Behaviours", "Email", email.Id).SetAttributeValue("Send", email.Send);
            }
        }

        public void DeleteEmailQueue(IEnumerable<int> emailIds)
        {
            foreach (int id in emailIds)
            {
                keptRows["Behaviours"].Remove(KeptRow("Behaviours", "Email", id));
            }
        }

        public List<string> GetLookupCollectionTypes()
        {
            return KeptRows("Behaviours", "Lookup").Select(x => (string)x.Attribute("CollectionType")).Distinct().OrderBy(x => x).ToList();
        }

        public List<DOLookupExternal> GetLookupExternals(string collectionType)
        {
            return KeptRows("Behaviours", "Lookup")
                .Where(x => (string)x.Attribute("CollectionType") == collectionType)
                .Select(x => new DOLookupExternal
                {
                    Id = (int)x.Attribute("Id"),
                    Description = (string)x.Attribute("Description"),
                    Sequence = (double)x.Attribute("Sequence")
                })
                .OrderBy(x => x.Sequence)
                .ToList();
        }

        public void SaveLookupExternals(IList<DOLookupExternal> lookups)
        {
            foreach (DOLookupExternal lookup in lookups)
            {
                XElement row = KeptRow("Behaviours", "Lookup", lookup.Id);
                row.SetAttributeValue("Description", lookup.Description);
                row.SetAttributeValue("Sequence", lookup.Sequence);
            }
        }

        public List<DOCustomFieldValue> GetCustomFieldValues()
        {
            return KeptRows("Behaviours", "CustomField").Select(ToCustomFieldValue).OrderBy(x => x.CustomField.Name).ToList();
        }

        public void SaveCustomFieldValues(IList<DOCustomFieldValue> values)
        {
            foreach (DOCustomFieldValue value in values)
            {
                string stored;
                switch (value.CustomField.FieldType)
                {
                    case CustomFieldType.Numeric:
                    case CustomFieldType.Currency:
                        stored = value.NumberValue.HasValue ? value.NumberValue.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        break;
                    case CustomFieldType.Date:
                        stored = value.DateValue.HasValue ? value.DateValue.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : string.Empty;
                        break;
                    case CustomFieldType.TickBox:
                        stored = value.TickValue ? "true" : "false";
                        break;
                    default:
                        stored = value.TextValue ?? string.Empty;
                        break;
                }

                KeptRow("Behaviours", "CustomField", value.CustomField.Id).SetAttributeValue("Value", stored);
            }
        }

        private static DOCustomFieldValue ToCustomFieldValue(XElement row)
        {
            var field = new DOCustomField
            {
                Id = (int)row.Attribute("Id"),
                Name = (string)row.Attribute("Name"),
                FieldType = (CustomFieldType)Enum.Parse(typeof(CustomFieldType), (string)row.Attribute("FieldType"))
            };
            string stored = (string)row.Attribute("Value");
            var value = new DOCustomFieldValue { CustomField = field };
            if (stored.Length == 0)
            {
                return value;
            }

            switch (field.FieldType)
            {
                case CustomFieldType.Numeric:
                case CustomFieldType.Currency:
                    value.NumberValue = decimal.Parse(stored, CultureInfo.InvariantCulture);
                    break;
                case CustomFieldType.Date:
                    value.DateValue = DateTime.Parse(stored, CultureInfo.InvariantCulture);
                    break;
                case CustomFieldType.TickBox:
                    value.TickValue = bool.Parse(stored);
                    break;
                default:
                    value.TextValue = stored;
                    break;
            }

            return value;
        }

        /// <summary>The rows of one kind in Data/{file}.xml, which is loaded once and kept for the run.</summary>
        private List<XElement> KeptRows(string file, string kind)
        {
            List<XElement> rows;
            if (!keptRows.TryGetValue(file, out rows))
            {
                rows = LoadRows(file).ToList();
                keptRows.Add(file, rows);
            }

            return rows.Where(x => x.Name == kind).ToList();
        }

        private XElement KeptRow(string file, string kind, int id)
        {
            return KeptRows(file, kind).Single(x => (int)x.Attribute("Id") == id);
        }

        /// <summary>The row of the id; for an id of no row (a record not saved before), a new row with the next id.</summary>
        private XElement SavedRow(string file, string kind, int id)
        {
            List<XElement> rows = KeptRows(file, kind);
            XElement row = rows.FirstOrDefault(x => (int)x.Attribute("Id") == id);
            if (row == null)
            {
                row = new XElement(kind, new XAttribute("Id", rows.Select(x => (int)x.Attribute("Id")).DefaultIfEmpty().Max() + 1));
                keptRows[file].Add(row);
            }

            return row;
        }
    }
}
