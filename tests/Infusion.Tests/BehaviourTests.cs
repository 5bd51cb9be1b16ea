/*
 * Drives the e-mail queue, lookup-list and custom-field view models through their commands and
 * Mediator messages, then reads Server back to see what each save stored. The constructor replaces
 * InPopup so that a ProgressJob handed to a popup runs at once against the dialog field. The queue
 * tests then inspect that field's recorded status lines and cancel flag. The reorder tests move an
 * item with SequenceOrder.MoveTo before sending "Common.ReorderLookupExternals", because the
 * handler works from the order the collection already holds.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using Infusion.ViewModels;
    using Xunit;

    /// <summary>The e-mail queue, the lookup lists with their reordering, and the custom fields.</summary>
    public class BehaviourTests : TestServer
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Status and CancelAt start empty for every
        /// test.
        /// </summary>
        private readonly ProgressDialogStandIn dialog = new ProgressDialogStandIn();

        public BehaviourTests()
        {
            // A ProgressJob runs as the progress dialog runs it: the job's messages become status text.
            InPopup = (key, state) =>
            {
                // Any other popup state makes this cast yield null, so such popups only get the
                // true result below.
                var job = state as ProgressJob;
                if (job != null)
                {
                    // The handler is attached before Work starts so that every message, including
                    // the first, reaches Status, where a cancel line can set Canceled.
                    job.ClientCallBack.ProgressUpdate += (s, e) => dialog.UpdateStatus(e.Message);
                    job.Work(dialog);
                }

                // True is returned whatever the state, so a queued job's popup always reads as
                // confirmed.
                return true;
            };
        }

        [Fact]
        public void SavingTheQueueStoresTheSendFlagsUnderTheProgressDialog()
        {
            // The view model loads the queue from Server when it is created, so Emails holds the
            // stored entries in their stored order.
            var queue = Create<EmailQueueViewModel>("EmailQueueViewModel");
            // Only entries 1 and 2 are set here, so the stored flags true, true, false, false
            // expect entries 0 and 3 to keep their loaded values.
            queue.Emails[1].Send = true;
            queue.Emails[2].Send = false;
            queue.SaveEnabled = true;

            queue.SaveCommand.Execute(null);

            Assert.False(queue.SaveEnabled);
            Assert.Equal(new[] { true, true, false, false }, Server.GetEmailQueue().Select(x => x.Send));
            // The first status line is for the queue as a whole, and each later line names one
            // e-mail; Last checks that the save reached the final entry.
            Assert.Equal(
                new[] { "Saving the e-mail queue", "Saving the e-mail to accounts@harbourfreight.co.nz", "Saving the e-mail to payroll@harbourfreight.co.nz" },
                new[] { dialog.Status[0], dialog.Status[1], dialog.Status.Last() });
        }

        [Fact]
        public void ACancelStopsTheSaveBeforeTheNextEmailAndLeavesSaveEnabled()
        {
            var queue = Create<EmailQueueViewModel>("EmailQueueViewModel");
            foreach (DOEmailQueue email in queue.Emails)
            {
                // Every flag is cleared, so any true in the store below shows an entry the save
                // never wrote.
                email.Send = false;
            }

            queue.SaveEnabled = true;
            // When this line arrives, UpdateStatus sets Canceled. The expected store keeps entry 2
            // true, so the job stops before writing that e-mail.
            dialog.CancelAt = "Saving the e-mail to j.tane@xtra.co.nz";

            queue.SaveCommand.Execute(null);

            // A cancelled save leaves SaveEnabled on, unlike the completed save above, which turns
            // it off.
            Assert.True(queue.SaveEnabled);
            Assert.Equal(new[] { false, false, true, false }, Server.GetEmailQueue().Select(x => x.Send));
        }

        [Fact]
        public void DeletingRemovesTheTaggedEmailsFromTheQueue()
        {
            var queue = Create<EmailQueueViewModel>("EmailQueueViewModel");
            queue.Emails[0].Tagged = true;
            queue.Emails[3].Tagged = true;
            queue.DeleteEnabled = true;

            queue.DeleteCommand.Execute(null);

            Assert.False(queue.DeleteEnabled);
            // Removing entries 0 and 3 leaves the entries with Ids 2 and 3, both in the view model
            // and in the store.
            Assert.Equal(new[] { 2, 3 }, queue.Emails.Select(x => x.Id));
            Assert.Equal(new[] { 2, 3 }, Server.GetEmailQueue().Select(x => x.Id));
        }

        [Fact]
        public void ALookupDraggedOntoAnotherTakesItsPlaceAndTheOrderIsStored()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            // Contact title is the collection in use here, as the Server read at the end of this
            // test shows.
            Assert.Equal(new[] { "Contact title", "Payment method" }, lookups.LookupCollectionTypes);
            // The list loads as Mr, Mrs, Ms, Dr, so index 3 is Dr and index 1 is Mrs.
            DOLookupExternal dr = lookups.Lookups[3];

            // What ReorderBehavior does on the drop of "Dr" onto "Mrs", then what the view sends.
            SequenceOrder.MoveTo(lookups.Lookups, dr, lookups.Lookups[1]);
            // The message carries the moved item first and the collection type name second; the
            // handler renumbers, selects and stores the list.
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { dr, lookups.LookupCollectionType });

            Assert.Equal(new[] { "Mr", "Dr", "Mrs", "Ms" }, lookups.Lookups.Select(x => x.Description));
            // The sequences come back as 1 to 4 in the new order, whatever values they had before.
            Assert.Equal(new[] { 1d, 2, 3, 4 }, lookups.Lookups.Select(x => x.Sequence));
            Assert.Same(dr, lookups.SelectedLookup);
            Assert.Equal(new[] { "Mr", "Dr", "Mrs", "Ms" }, Server.GetLookupExternals("Contact title").Select(x => x.Description));
        }

        [Fact]
        public void ALookupDraggedOntoTheLastOrTheFirstGoesToThatEnd()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            DOLookupExternal mr = lookups.Lookups[0];

            // Mr at index 0 dropped onto Dr at index 3 gives Mrs, Ms, Dr, Mr: Mr goes to the end,
            // and the rest close up.
            SequenceOrder.MoveTo(lookups.Lookups, mr, lookups.Lookups[3]);
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, lookups.LookupCollectionType });
            Assert.Equal(new[] { "Mrs", "Ms", "Dr", "Mr" }, lookups.Lookups.Select(x => x.Description));

            // Dropped onto Mrs, now first, Mr returns to the front, and the stored order shows the
            // second reorder was saved too.
            SequenceOrder.MoveTo(lookups.Lookups, mr, lookups.Lookups[0]);
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, lookups.LookupCollectionType });
            Assert.Equal(new[] { "Mr", "Mrs", "Ms", "Dr" }, Server.GetLookupExternals("Contact title").Select(x => x.Description));
        }

        [Fact]
        public void AReorderOfAnotherListIsLeftToItsOwnScreen()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            DOLookupExternal mr = lookups.Lookups[0];
            // A Sequence of 9 would send Mr to the end if this view model acted on the message.
            mr.Sequence = 9;

            // The type named here differs from the list on screen, so the handler leaves the list
            // and the store as they were.
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, "Payment method" });

            Assert.Same(mr, lookups.Lookups[0]);
            Assert.Equal("Mr", Server.GetLookupExternals("Contact title")[0].Description);
        }

        [Fact]
        public void EditedDescriptionsAreStored()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            // Setting the collection type reloads Lookups with the Payment method entries, of
            // which index 2 is the third.
            lookups.LookupCollectionType = "Payment method";
            lookups.Lookups[2].Description = "Direct credit / EFT";
            lookups.SaveCommand.Execute(null);

            Assert.Equal(new[] { "Cash", "Cheque", "Direct credit / EFT" }, Server.GetLookupExternals("Payment method").Select(x => x.Description));
        }

        [Fact]
        public void CustomFieldValuesAreStoredEachByItsType()
        {
            var fields = Create<ManageCustomFieldViewModel>("ManageCustomFieldViewModel");
            // ToDictionary throws on a repeated key, so this test relies on each custom field name
            // being unique.
            Dictionary<string, DOCustomFieldValue> byName = fields.CustomFieldValues.ToDictionary(x => x.CustomField.Name);
            Assert.Equal(new DateTime(2024, 9, 30), byName["Warrant of fitness due"].DateValue);
            // One edit is made for each value kind: text, number, date and tick, plus a number
            // cleared to null.
            byName["Vehicle registration"].TextValue = "LMP204";
            byName["Seats"].NumberValue = 7;
            byName["Warrant of fitness due"].DateValue = new DateTime(2025, 3, 31);
            byName["Company vehicle"].TickValue = false;
            byName["Replacement cost"].NumberValue = null;

            fields.SaveCommand.Execute(null);

            Dictionary<string, DOCustomFieldValue> stored = Server.GetCustomFieldValues().ToDictionary(x => x.CustomField.Name);
            Assert.Equal("LMP204", stored["Vehicle registration"].TextValue);
            Assert.Equal(7m, stored["Seats"].NumberValue);
            Assert.Equal(new DateTime(2025, 3, 31), stored["Warrant of fitness due"].DateValue);
            Assert.False(stored["Company vehicle"].TickValue);
            // A cleared number must come back as null rather than zero.
            Assert.Null(stored["Replacement cost"].NumberValue);
        }

        /// <summary>The progress dialog as a job sees it: its status lines, and Cancel pressed as a given line shows.</summary>
        private class ProgressDialogStandIn : IProgressContext
        {
            public readonly List<string> Status = new List<string>();

            public string CancelAt;

            public Exception Error { get; set; }

            public bool Canceled { get; private set; }

            public void UpdateStatus(string status)
            {
                Status.Add(status);
                // The or-assignment keeps Canceled set once it is raised, so later status lines
                // cannot clear it.
                Canceled |= status == CancelAt;
            }

            /// <summary>
            /// The indeterminate state is not recorded, because no test checks it.
            /// </summary>
            public void UpdateIndeterminate(bool isIndeterminate) { }
        }
    }
}
