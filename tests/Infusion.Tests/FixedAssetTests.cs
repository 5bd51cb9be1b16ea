/*
 * Drives the fixed-asset view models: the asset-type and location trees, search and refresh, add
 * and edit, label printing, and reconciliation. The tree tests act out a drop by setting ParentID
 * and a Sequence between neighbours, then send a reorder message that regroups the node at once.
 * Renumber then builds the resequence message, and a freshly created view model must show the
 * saved order. Listener records the view-bound messages that arrive. The reconciliation test
 * replaces InPopup to act on each popup and return the result it closes with.
 */
namespace Infusion.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Cinch;
    using Infusion.DataObjects;
    using Infusion.DataObjects.FixedAsset;
    using Infusion.ViewModels;
    using Infusion.ViewModels.FixedAssetModule;
    using Xunit;

    public class FixedAssetTests : TestServer
    {
        [Fact]
        public void AReorderIntoALeafMovesAnAssetTypeAtOnceAndTheResequenceKeepsIt()
        {
            // The listener is registered before the view model, so messages sent while loading and
            // reordering are heard too.
            var listener = new Listener();
            var types = Create<AssetTypeViewModel>("AssetTypeViewModel");
            // The set is taken at load time, before any move. Buildings has no children then, so
            // Renumber never visits Laptops beneath it.
            HashSet<DOFixedAssetType> expanded = WithChildren(types.TopLevel, x => x.Children);
            DOFixedAssetType buildings = types.TopLevel.Single(x => x.Description == "Buildings");
            DOFixedAssetType computers = types.TopLevel.Single(x => x.Description == "Computer equipment");
            DOFixedAssetType laptops = computers.Children.Single();

            // As the view drops Laptops inside Buildings, which has no children: before the next row.
            laptops.ParentID = buildings.FixedAssetTypeID;
            // The halfway value places Laptops after Buildings and before the next top-level row.
            laptops.Sequence = (buildings.Sequence + types.TopLevel[1].Sequence) / 2;
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", laptops);

            // The reorder handler moves the node at once: the Children lists and ParentType change
            // before any resequence is sent.
            Assert.Equal(new[] { laptops }, buildings.Children);
            Assert.Same(buildings, laptops.ParentType);
            Assert.Empty(computers.Children);

            // The list Renumber returns becomes the payload, holding the rows it numbered in
            // display order.
            Mediator.Instance.NotifyColleagues("FixedAsset.ResequenceAssetTypes", Renumber(types.TopLevel, x => x.Children, expanded));

            Assert.Contains("FixedAsset.AssetTypesExpand", listener.Heard);
            // A second view model loads from the store, so its tree shows what was saved.
            var saved = Create<AssetTypeViewModel>("AssetTypeViewModel");
            Assert.Equal(new[] { "Laptops" }, saved.TopLevel.Single(x => x.Description == "Buildings").Children.Select(x => x.Description));
            Assert.Empty(saved.TopLevel.Single(x => x.Description == "Computer equipment").Children);
        }

        [Fact]
        public void AReorderMovesALocationAtOnceAndTheResequenceSavesTheOrder()
        {
            var listener = new Listener();
            var locations = Create<AssetLocationViewModel>("AssetLocationViewModel");
            HashSet<DOFixedAssetLocation> expanded = WithChildren(locations.TopLevel, x => x.Children);
            DOFixedAssetLocation headOffice = locations.TopLevel[0];
            DOFixedAssetLocation warehouse = locations.TopLevel[1];
            DOFixedAssetLocation loadingBay = warehouse.Children.Single();

            // As the view drops Loading bay before Ground floor, the first row within Head office.
            loadingBay.ParentID = headOffice.FixedAssetLocationID;
            // The value falls between Head office and its first child, so Loading bay comes first
            // among the Head office children.
            loadingBay.Sequence = (headOffice.Sequence + headOffice.Children[0].Sequence) / 2;
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetLocations", loadingBay);

            Assert.Equal(new[] { "Loading bay", "Ground floor", "First floor" }, headOffice.Children.Select(x => x.Description));
            Assert.Same(headOffice, loadingBay.ParentLocation);
            Assert.Empty(warehouse.Children);

            Mediator.Instance.NotifyColleagues("FixedAsset.ResequenceAssetLocations", Renumber(locations.TopLevel, x => x.Children, expanded));

            Assert.Contains("FixedAsset.AssetLocationsExpand", listener.Heard);
            var saved = Create<AssetLocationViewModel>("AssetLocationViewModel");
            Assert.Equal(new[] { "Loading bay", "Ground floor", "First floor" }, saved.TopLevel[0].Children.Select(x => x.Description));
            Assert.Empty(saved.TopLevel[1].Children);
        }

        [Fact]
        public void ATypeDroppedInsideItsOwnChildSwapsWithIt()
        {
            var types = Create<AssetTypeViewModel>("AssetTypeViewModel");
            HashSet<DOFixedAssetType> expanded = WithChildren(types.TopLevel, x => x.Children);
            DOFixedAssetType vehicles = types.TopLevel.Single(x => x.Description == "Motor vehicles");
            DOFixedAssetType cars = vehicles.Children.Single(x => x.Description == "Cars");

            // As the view drops Motor vehicles inside Cars: Cars takes its place, then it goes under Cars.
            cars.ParentID = vehicles.ParentID;
            cars.Sequence = vehicles.Sequence;
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", cars);
            vehicles.ParentID = cars.FixedAssetTypeID;
            vehicles.Sequence = cars.Sequence;
            Mediator.Instance.NotifyColleagues<IDOSequence>("FixedAsset.ReorderAssetTypes", vehicles);
            Mediator.Instance.NotifyColleagues("FixedAsset.ResequenceAssetTypes", Renumber(types.TopLevel, x => x.Children, expanded));

            var saved = Create<AssetTypeViewModel>("AssetTypeViewModel");
            DOFixedAssetType top = saved.TopLevel.Single(x => x.Description == "Cars");
            Assert.Equal(new[] { "Motor vehicles" }, top.Children.Select(x => x.Description));
            // Trucks stays under Motor vehicles and moves down a level with it.
            Assert.Equal(new[] { "Trucks" }, top.Children.Single().Children.Select(x => x.Description));
        }

        [Fact]
        public void ARefreshKeepsTheScrollPositionAroundTheReloadedResults()
        {
            var search = Create<SearchFixedAssetViewModel>("SearchFixedAssetViewModel");
            // The listener is created after loading, so it hears only messages sent by the search.
            var listener = new Listener();
            var enabled = new List<bool>();
            search.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsGridEnabled")
                {
                    // Each change is recorded, so the list shows the grid switched off during the
                    // reload and back on afterwards.
                    enabled.Add(search.IsGridEnabled);
                }
            };

            search.SearchText = "laptop";
            search.SearchCommand.Execute(null);

            Assert.Equal(new[] { "FA004", "FA005" }, search.Results.Select(x => x.AssetCode));
            // The vertical scroll message is expected before the scroll message.
            Assert.Equal(new[] { "SetVerticalScrollFixedAsset", "ScrollFixedAsset" }, listener.Heard);
            Assert.Equal(new[] { false, true }, enabled);
        }

        [Fact]
        public void ANewAssetIsAddedInAddModeAndEditedWithItsCodeFixed()
        {
            var search = Create<SearchFixedAssetViewModel>("SearchFixedAssetViewModel");
            search.NewCommand.Execute(null);
            AssetDetailViewModel detail = search.AssetDetail;
            // NewCommand opens the detail in add mode, with a new Asset to fill in.
            Assert.Equal(ViewMode.AddMode, detail.CurrentViewMode);

            detail.Asset.AssetCode = "FA007";
            detail.Asset.Description = "Forklift";
            detail.Asset.FixedAssetTypeID = detail.AssetTypes.Single(x => x.Description == "Trucks").FixedAssetTypeID;
            detail.Asset.FixedAssetLocationID = detail.AssetLocations.Single(x => x.Description == "Loading bay").FixedAssetLocationID;
            detail.SaveCommand.Execute(null);

            // Saving closes the detail and puts the new asset among the search results.
            Assert.Null(search.AssetDetail);
            search.SelectedAsset = search.Results.Single(x => x.AssetCode == "FA007");
            Assert.Equal("Loading bay", search.SelectedAsset.LocationDescription);
            search.EditCommand.Execute(null);
            Assert.Equal(ViewMode.EditMode, search.AssetDetail.CurrentViewMode);
            // In edit mode the code is read-only, while the other fields load from the store.
            Assert.True(search.AssetDetail.IsCodeReadOnly);
            Assert.Equal("Forklift", search.AssetDetail.Asset.Description);
        }

        [Fact]
        public void LabelsArePrintedInTheQuantitiesAskedForAndThenNoMore()
        {
            var labels = Create<FixedAssetLabelViewModel>("FixedAssetLabelViewModel");
            // Only FA005 and FA006 start with a quantity of 1.
            Assert.Equal(new[] { "FA005", "FA006" }, labels.Labels.Where(x => x.LabelQuantity.Quantity == 1).Select(x => x.FixedAsset.AssetCode));

            labels.Labels.Single(x => x.FixedAsset.AssetCode == "FA001").LabelQuantity.Quantity = 2;
            labels.PrintCommand.Execute(null);

            Assert.All(labels.Labels, x => Assert.Equal(0, x.LabelQuantity.Quantity));
            // FA001's 2 plus 1 each for FA005 and FA006 gives the 4 in the message. Every quantity
            // is then reset to 0.
            Assert.Equal("4 label(s) printed.", Messages.Single());
        }

        [Fact]
        public void AReconciliationListsTheMissingAssetsAndRecordsTheCount()
        {
            var reconciliation = Create<AssetReconciliationViewModel>("AssetReconciliationViewModel");
            List<string> listed = null;
            InPopup = (key, state) =>
            {
                bool? result = null;
                var popup = (ViewModelBase)state;
                // The handler is attached before the popup's commands run, so result holds
                // whatever the popup closes with, or stays null if it is not closed.
                popup.CloseRequest += (s, e) => result = e.Result;
                var start = state as StartAssetReconciliationViewModel;
                if (start != null)
                {
                    // Starting with no location chosen gives the first expected message. The
                    // second StartCommand, with Head office chosen, proceeds.
                    start.StartCommand.Execute(null);
                    start.SelectedLocation = start.Locations.Single(x => x.Description == "Head office");
                    start.StartCommand.Execute(null);
                }
                else
                {
                    var missing = (MissingAssetRecViewModel)state;
                    // The codes are copied out before ConfirmCommand runs, so they keep what the
                    // popup listed.
                    listed = missing.MissingAssets.Select(x => x.FixedAsset.AssetCode).ToList();
                    missing.ConfirmCommand.Execute(null);
                }

                return result;
            };

            reconciliation.StartCommand.Execute(null);
            Assert.Equal(new[] { "FA001", "FA004", "FA005", "FA006" }, reconciliation.Lines.Select(x => x.FixedAsset.AssetCode));
            // Every asset except FA005 is marked found, which gives 3 found and 1 missing.
            foreach (DOFixedAssetRecLine line in reconciliation.Lines.Where(x => x.FixedAsset.AssetCode != "FA005"))
            {
                line.IsFound = true;
            }

            reconciliation.CompleteCommand.Execute(null);

            // The popups appear in order: the location choice, then the list of missing assets.
            Assert.Equal(new[] { "FixedAsset.StartReconciliationView", "FixedAsset.MissingAssetRecView" }, Popups);
            Assert.Equal(new[] { "FA005" }, listed);
            Assert.Equal(new[] { "Please choose the location to count.", "The count of Head office is recorded: 3 found, 1 missing." }, Messages);
            Assert.Empty(reconciliation.Lines);
            var register = Create<SearchFixedAssetViewModel>("SearchFixedAssetViewModel");
            Assert.True(register.Results.Single(x => x.AssetCode == "FA005").IsMissing);
            // Completing the count marks FA005 missing in the register and records today as
            // FA004's last-seen date.
            Assert.Equal(DateTime.Today, register.Results.Single(x => x.AssetCode == "FA004").LastSeenDate);
        }

        /// <summary>The nodes the tree views expand as they load: those with children.</summary>
        private static HashSet<T> WithChildren<T>(IEnumerable<T> level, Func<T, IEnumerable<T>> children)
        {
            // Nodes at this level with any child are collected, and the loop descends into every
            // node's children, so the set covers all depths. An empty level gives an empty set.
            var nodes = new HashSet<T>(level.Where(x => children(x).Any()));
            foreach (T item in level)
            {
                nodes.UnionWith(WithChildren(children(item), children));
            }

            return nodes;
        }

        /// <summary>
        /// Numbers the rows the tree views show 0, 2, 4, … in display order, as they do: the rows
        /// under the nodes expanded as they loaded.
        /// </summary>
        private static List<T> Renumber<T>(IEnumerable<T> topLevel, Func<T, IEnumerable<T>> children, HashSet<T> expanded)
            where T : IDOSequence
        {
            var rows = new List<T>();
            void Add(IEnumerable<T> level)
            {
                foreach (T item in level)
                {
                    // Sequence is set from the count before the row is added, so rows get 0, 2, 4
                    // in display order.
                    item.Sequence = rows.Count * 2;
                    rows.Add(item);
                    // A node outside the expanded set contributes no children, so nothing beneath
                    // it is numbered or returned.
                    Add(expanded.Contains(item) ? children(item) : Enumerable.Empty<T>());
                }
            }

            Add(topLevel);
            return rows;
        }

        /// <summary>Hears the messages the fixed-asset views receive.</summary>
        private class Listener
        {
            /// <summary>
            /// Message names are kept in arrival order, so the search test can check the scroll
            /// sequence exactly.
            /// </summary>
            public readonly List<string> Heard = new List<string>();

            public Listener()
            {
                // Register finds the private attributed methods below, and each one records the
                // name of the message it receives.
                Mediator.Instance.Register(this);
            }

            [MediatorMessageSink("FixedAsset.AssetTypesExpand")]
            private void TypesExpand(bool dummy) => Heard.Add("FixedAsset.AssetTypesExpand");

            [MediatorMessageSink("FixedAsset.AssetLocationsExpand")]
            private void LocationsExpand(bool dummy) => Heard.Add("FixedAsset.AssetLocationsExpand");

            [MediatorMessageSink("SetVerticalScrollFixedAsset")]
            private void SetVerticalScroll(bool dummy) => Heard.Add("SetVerticalScrollFixedAsset");

            [MediatorMessageSink("ScrollFixedAsset")]
            private void Scroll(bool dummy) => Heard.Add("ScrollFixedAsset");
        }
    }
}
