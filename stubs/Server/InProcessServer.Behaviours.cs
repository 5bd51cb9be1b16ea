namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.CommonUtilities;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects;

    /// <summary>The e-mail queue, the user-kept lookup lists and the custom fields, kept in Data/Behaviours.xml's rows.</summary>
    public partial class InProcessServer
    {
        private List<XElement> behaviourData;

        public List<DOEmailQueue> GetEmailQueue()
        {
            return BehaviourRows("Email")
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
            for (int i = 0; i < emails.Count; i++)
            {
                callBack.ReportProgress(string.Format("Saving e-mail {0} of {1}", i + 1, emails.Count));
                XElement row = BehaviourRow("Email", emails[i].Id);
                row.SetAttributeValue("Send", emails[i].Send);
            }
        }

        public void DeleteEmailQueue(IEnumerable<int> emailIds)
        {
            foreach (int id in emailIds)
            {
                XElement row = BehaviourRow("Email", id);
                behaviourData.Remove(row);
            }
        }

        public List<string> GetLookupCollectionTypes()
        {
            return BehaviourRows("Lookup").Select(x => (string)x.Attribute("CollectionType")).Distinct().OrderBy(x => x).ToList();
        }

        public List<DOLookupExternal> GetLookupExternals(string collectionType)
        {
            return BehaviourRows("Lookup")
                .Where(x => (string)x.Attribute("CollectionType") == collectionType)
                .Select(x => new DOLookupExternal
                {
                    Id = (int)x.Attribute("Id"),
                    CollectionType = collectionType,
                    Description = (string)x.Attribute("Description"),
                    Sequence = (double)x.Attribute("Sequence")
                })
                .OrderBy(x => x.Sequence)
                .ToList();
        }

        public void SaveLookupExternals(string collectionType, IList<DOLookupExternal> lookups)
        {
            if (lookups.Any(x => string.IsNullOrWhiteSpace(x.Description)))
            {
                throw new ValidationException("Each value of the list needs a description.");
            }

            foreach (DOLookupExternal lookup in lookups)
            {
                XElement row = BehaviourRow("Lookup", lookup.Id);
                if ((string)row.Attribute("CollectionType") != collectionType)
                {
                    throw new ValidationException(string.Format("'{0}' is not a value of the list {1}.", lookup.Description, collectionType));
                }

                row.SetAttributeValue("Description", lookup.Description.Trim());
                row.SetAttributeValue("Sequence", lookup.Sequence);
            }
        }

        public List<DOCustomFieldValue> GetCustomFieldValues()
        {
            return BehaviourRows("CustomField").Select(ToCustomFieldValue).OrderBy(x => x.CustomField.Name).ToList();
        }

        public DOCustomFieldValue AddCustomField(string name, CustomFieldType fieldType)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ValidationException("A custom field needs a name.");
            }

            if (BehaviourRows("CustomField").Any(x => string.Equals((string)x.Attribute("Name"), name.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                throw new ValidationException(string.Format("There is a custom field named '{0}' already.", name.Trim()));
            }

            var row = new XElement(
                "CustomField",
                new XAttribute("Id", BehaviourRows("CustomField").Select(x => (int)x.Attribute("Id")).DefaultIfEmpty().Max() + 1),
                new XAttribute("Name", name.Trim()),
                new XAttribute("FieldType", fieldType),
                new XAttribute("Value", string.Empty));
            behaviourData.Add(row);
            return ToCustomFieldValue(row);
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

                BehaviourRow("CustomField", value.CustomField.Id).SetAttributeValue("Value", stored);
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

        private IEnumerable<XElement> BehaviourRows(string kind)
        {
            if (behaviourData == null)
            {
                behaviourData = LoadRows("Behaviours").ToList();
            }

            return behaviourData.Where(x => x.Name == kind).ToList();
        }

        private XElement BehaviourRow(string kind, int id)
        {
            XElement row = BehaviourRows(kind).FirstOrDefault(x => (int)x.Attribute("Id") == id);
            if (row == null)
            {
                throw new ValidationException(string.Format("The record {0} no longer exists.", id));
            }

            return row;
        }
    }
}
