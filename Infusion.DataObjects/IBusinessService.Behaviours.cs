namespace Infusion.DataObjects
{
    using System.Collections.Generic;

    /// <summary>The e-mail queue, the user-kept lookup lists and the custom fields.</summary>
    public partial interface IBusinessService
    {
        /// <summary>The queued e-mails, oldest first.</summary>
        List<DOEmailQueue> GetEmailQueue();

        /// <summary>Stores each e-mail's Send flag, telling the call-back as it goes.</summary>
        void SaveEmailQueueSendFlags(IList<DOEmailQueue> emails, ClientCallBack callBack);

        /// <summary>Removes the e-mails from the queue.</summary>
        void DeleteEmailQueue(IEnumerable<int> emailIds);

        /// <summary>The names of the lookup lists.</summary>
        List<string> GetLookupCollectionTypes();

        /// <summary>The values of a lookup list, in Sequence order.</summary>
        List<DOLookupExternal> GetLookupExternals(string collectionType);

        /// <summary>Stores the description and sequence of each value of a lookup list.</summary>
        void SaveLookupExternals(IList<DOLookupExternal> lookups);

        /// <summary>The custom fields with their values.</summary>
        List<DOCustomFieldValue> GetCustomFieldValues();

        /// <summary>Stores the values of the custom fields.</summary>
        void SaveCustomFieldValues(IList<DOCustomFieldValue> values);
    }
}
