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
        private readonly List<string> progress = new List<string>();

        public BehaviourTests()
        {
            InfViewModelBase._uiVisualizerService = new ProgressDialogStandIn(this);
        }

        [Fact]
        public void SavingTheQueueStoresTheSendFlagsUnderTheProgressDialog()
        {
            var queue = Create<EmailQueueViewModel>("EmailQueueViewModel");
            queue.Emails[1].Send = true;
            queue.Emails[2].Send = false;
            queue.SaveEnabled = true;

            queue.SaveCommand.Execute(null);

            Assert.False(queue.SaveEnabled);
            Assert.Equal(new[] { true, true, false, false }, Server.GetEmailQueue().Select(x => x.Send));
            Assert.Equal(new[] { "Saving the e-mail queue", "Saving e-mail 1 of 4", "Saving e-mail 4 of 4" }, new[] { progress[0], progress[1], progress.Last() });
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
            Assert.Equal(new[] { 2, 3 }, queue.Emails.Select(x => x.Id));
            Assert.Equal(new[] { 2, 3 }, Server.GetEmailQueue().Select(x => x.Id));
        }

        [Fact]
        public void AFailedSaveIsShownAndLeavesSaveEnabled()
        {
            var queue = Create<EmailQueueViewModel>("EmailQueueViewModel");
            Server.DeleteEmailQueue(new[] { 3 });
            queue.SaveEnabled = true;

            queue.SaveCommand.Execute(null);

            Assert.True(queue.SaveEnabled);
            Assert.Equal("The record 3 no longer exists.", Messages.Single());
        }

        [Fact]
        public void ALookupDraggedOntoAnotherTakesItsPlaceAndTheOrderIsStored()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            Assert.Equal(new[] { "Contact title", "Payment method" }, lookups.LookupCollectionTypes);
            DOLookupExternal dr = lookups.Lookups[3];

            // What ReorderBehavior does on the drop of "Dr" onto "Mrs", then what the view sends.
            SequenceOrder.MoveTo(lookups.Lookups, dr, lookups.Lookups[1]);
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { dr, lookups.LookupCollectionType });

            Assert.Equal(new[] { "Mr", "Dr", "Mrs", "Ms" }, lookups.Lookups.Select(x => x.Description));
            Assert.Equal(new[] { 1d, 2, 3, 4 }, lookups.Lookups.Select(x => x.Sequence));
            Assert.Same(dr, lookups.SelectedLookup);
            Assert.Equal(new[] { "Mr", "Dr", "Mrs", "Ms" }, Server.GetLookupExternals("Contact title").Select(x => x.Description));
        }

        [Fact]
        public void ALookupDraggedOntoTheLastOrTheFirstGoesToThatEnd()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            DOLookupExternal mr = lookups.Lookups[0];

            SequenceOrder.MoveTo(lookups.Lookups, mr, lookups.Lookups[3]);
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, lookups.LookupCollectionType });
            Assert.Equal(new[] { "Mrs", "Ms", "Dr", "Mr" }, lookups.Lookups.Select(x => x.Description));

            SequenceOrder.MoveTo(lookups.Lookups, mr, lookups.Lookups[0]);
            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, lookups.LookupCollectionType });
            Assert.Equal(new[] { "Mr", "Mrs", "Ms", "Dr" }, Server.GetLookupExternals("Contact title").Select(x => x.Description));
        }

        [Fact]
        public void AReorderOfAnotherListIsLeftToItsOwnScreen()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            DOLookupExternal mr = lookups.Lookups[0];
            mr.Sequence = 9;

            Mediator.Instance.NotifyColleagues<object[]>("Common.ReorderLookupExternals", new object[] { mr, "Payment method" });

            Assert.Same(mr, lookups.Lookups[0]);
            Assert.Equal("Mr", Server.GetLookupExternals("Contact title")[0].Description);
        }

        [Fact]
        public void EditedDescriptionsAreStored()
        {
            var lookups = Create<ManageLookupExternalViewModel>("ManageLookupExternalViewModel");
            lookups.LookupCollectionType = "Payment method";
            lookups.Lookups[2].Description = "Direct credit / EFT";
            lookups.SaveCommand.Execute(null);

            Assert.Equal(new[] { "Cash", "Cheque", "Direct credit / EFT" }, Server.GetLookupExternals("Payment method").Select(x => x.Description));
        }

        [Fact]
        public void CustomFieldValuesAreStoredEachByItsType()
        {
            var fields = Create<ManageCustomFieldViewModel>("ManageCustomFieldViewModel");
            Dictionary<string, DOCustomFieldValue> byName = fields.CustomFieldValues.ToDictionary(x => x.CustomField.Name);
            Assert.Equal(new DateTime(2024, 9, 30), byName["Warrant of fitness due"].DateValue);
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
            Assert.Null(stored["Replacement cost"].NumberValue);
        }

        /// <summary>Runs a ProgressJob as the progress dialog does: the job's messages become status text, what it throws becomes Error.</summary>
        private class ProgressDialogStandIn : IUIVisualizerService, IProgressContext
        {
            private readonly BehaviourTests test;

            public ProgressDialogStandIn(BehaviourTests test)
            {
                this.test = test;
            }

            public Exception Error { get; set; }

            public void Register(string key, Type winType) { }

            public bool? ShowDialog(string key, object state)
            {
                test.Popups.Add(key);
                var job = state as ProgressJob;
                if (key == "Common.ProgressDialog" && job != null)
                {
                    job.ClientCallBack.ProgressUpdate += (s, e) => UpdateStatus(e.Message);
                    try
                    {
                        job.Work(this);
                    }
                    catch (Exception ex)
                    {
                        Error = ex;
                    }
                }

                return true;
            }

            public void UpdateStatus(string status) { test.progress.Add(status); }

            public void UpdateIndeterminate(bool isIndeterminate) { }
        }
    }
}
