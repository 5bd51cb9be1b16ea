// Stand-in for the business server's fixed-asset register (see InProcessServer.cs): asset types,
// locations and assets from Data/FixedAssets.xml, kept in memory with what the client saves.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.CommonUtilities.Exceptions;
    using Infusion.DataObjects.FixedAsset;

    public partial class InProcessServer
    {
        private List<DOFixedAssetType> assetTypes;
        private List<DOFixedAssetLocation> assetLocations;
        private List<DOFixedAsset> assets;
        private HashSet<int> labelledAssets;

        public List<DOFixedAssetType> GetFixedAssetTypes()
        {
            LoadFixedAssets();
            return assetTypes.OrderBy(x => x.Sequence).Select(Copy).ToList();
        }

        public void SaveFixedAssetTypeOrder(IList<DOFixedAssetType> types)
        {
            LoadFixedAssets();
            foreach (DOFixedAssetType type in types)
            {
                DOFixedAssetType stored = assetTypes.Single(x => x.FixedAssetTypeID == type.FixedAssetTypeID);
                stored.Sequence = type.Sequence;
                stored.ParentID = type.ParentID;
            }
        }

        public List<DOFixedAssetLocation> GetFixedAssetLocations()
        {
            LoadFixedAssets();
            return assetLocations.OrderBy(x => x.Sequence).Select(Copy).ToList();
        }

        public void SaveFixedAssetLocationOrder(IList<DOFixedAssetLocation> locations)
        {
            LoadFixedAssets();
            foreach (DOFixedAssetLocation location in locations)
            {
                DOFixedAssetLocation stored = assetLocations.Single(x => x.FixedAssetLocationID == location.FixedAssetLocationID);
                stored.Sequence = location.Sequence;
                stored.ParentID = location.ParentID;
            }
        }

        public List<DOFixedAsset> SearchFixedAssets(string searchText)
        {
            LoadFixedAssets();
            string text = (searchText ?? string.Empty).Trim();
            return assets.Select(Copy)
                .Where(x => new[] { x.AssetCode, x.Description, x.AssetTypeDescription, x.LocationDescription }
                    .Any(f => f != null && f.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderBy(x => x.AssetCode)
                .ToList();
        }

        public DOFixedAsset GetFixedAsset(int fixedAssetID)
        {
            LoadFixedAssets();
            return Copy(assets.Single(x => x.FixedAssetID == fixedAssetID));
        }

        public void SaveFixedAsset(DOFixedAsset asset)
        {
            LoadFixedAssets();
            DOFixedAsset stored = assets.SingleOrDefault(x => x.FixedAssetID == asset.FixedAssetID);
            if (stored == null)
            {
                stored = new DOFixedAsset { FixedAssetID = assets.Max(x => x.FixedAssetID) + 1 };
                assets.Add(stored);
                asset.FixedAssetID = stored.FixedAssetID;
            }

            stored.AssetCode = asset.AssetCode;
            stored.Description = asset.Description;
            stored.FixedAssetTypeID = asset.FixedAssetTypeID;
            stored.FixedAssetLocationID = asset.FixedAssetLocationID;
        }

        public List<DOFixedAssetLabel> GetFixedAssetLabels()
        {
            LoadFixedAssets();
            return assets.OrderBy(x => x.AssetCode)
                .Select(x => new DOFixedAssetLabel
                {
                    FixedAsset = Copy(x),
                    LabelQuantity = new DOLabelQuantity { Quantity = labelledAssets.Contains(x.FixedAssetID) ? 0 : 1 }
                })
                .ToList();
        }

        public int PrintFixedAssetLabels(IList<DOFixedAssetLabel> labels)
        {
            LoadFixedAssets();
            int count = 0;
            foreach (DOFixedAssetLabel label in labels.Where(x => x.LabelQuantity.Quantity > 0))
            {
                count += label.LabelQuantity.Quantity;
                labelledAssets.Add(label.FixedAsset.FixedAssetID);
            }

            return count;
        }

        public List<DOFixedAsset> GetFixedAssetsAtLocation(int fixedAssetLocationID)
        {
            LoadFixedAssets();
            var within = new HashSet<int> { fixedAssetLocationID };
            int before;
            do
            {
                before = within.Count;
                within.UnionWith(assetLocations.Where(x => within.Contains(x.ParentID)).Select(x => x.FixedAssetLocationID));
            }
            while (within.Count > before);

            return assets.Where(x => within.Contains(x.FixedAssetLocationID)).OrderBy(x => x.AssetCode).Select(Copy).ToList();
        }

        public void SaveAssetReconciliation(DateTime reconciliationDate, IList<DOFixedAssetRecLine> lines)
        {
            LoadFixedAssets();
            foreach (DOFixedAssetRecLine line in lines)
            {
                DOFixedAsset stored = assets.Single(x => x.FixedAssetID == line.FixedAsset.FixedAssetID);
                stored.IsMissing = !line.IsFound;
                if (line.IsFound)
                {
                    stored.LastSeenDate = reconciliationDate;
                }
            }
        }

        private void LoadFixedAssets()
        {
            if (assets != null)
            {
                return;
            }

            List<XElement> rows = LoadRows("FixedAssets").ToList();
            assetTypes = rows.Where(x => x.Name == "AssetType").Select(x => new DOFixedAssetType
            {
                FixedAssetTypeID = (int)x.Attribute("ID"),
                Description = (string)x.Attribute("Description"),
                ParentID = (int)x.Attribute("ParentID"),
                Sequence = (double)x.Attribute("Sequence"),
                AssetGLID = (string)x.Attribute("AssetGLID"),
                AccumDepGLID = (string)x.Attribute("AccumDepGLID"),
                ExpenseDepGLID = (string)x.Attribute("ExpenseDepGLID")
            }).ToList();
            assetLocations = rows.Where(x => x.Name == "AssetLocation").Select(x => new DOFixedAssetLocation
            {
                FixedAssetLocationID = (int)x.Attribute("ID"),
                Description = (string)x.Attribute("Description"),
                ParentID = (int)x.Attribute("ParentID"),
                Sequence = (double)x.Attribute("Sequence")
            }).ToList();
            List<XElement> assetRows = rows.Where(x => x.Name == "Asset").ToList();
            assets = assetRows.Select(x => new DOFixedAsset
            {
                FixedAssetID = (int)x.Attribute("ID"),
                AssetCode = (string)x.Attribute("Code"),
                Description = (string)x.Attribute("Description"),
                FixedAssetTypeID = (int)x.Attribute("TypeID"),
                FixedAssetLocationID = (int)x.Attribute("LocationID")
            }).ToList();
            labelledAssets = new HashSet<int>(assetRows.Where(x => (bool)x.Attribute("Labelled")).Select(x => (int)x.Attribute("ID")));
        }

        private static DOFixedAssetType Copy(DOFixedAssetType x)
        {
            return new DOFixedAssetType
            {
                FixedAssetTypeID = x.FixedAssetTypeID,
                Description = x.Description,
                ParentID = x.ParentID,
                Sequence = x.Sequence,
                AssetGLID = x.AssetGLID,
                AccumDepGLID = x.AccumDepGLID,
                ExpenseDepGLID = x.ExpenseDepGLID
            };
        }

        private static DOFixedAssetLocation Copy(DOFixedAssetLocation x)
        {
            return new DOFixedAssetLocation
            {
                FixedAssetLocationID = x.FixedAssetLocationID,
                Description = x.Description,
                ParentID = x.ParentID,
                Sequence = x.Sequence
            };
        }

        private DOFixedAsset Copy(DOFixedAsset x)
        {
            DOFixedAssetType type = assetTypes.FirstOrDefault(t => t.FixedAssetTypeID == x.FixedAssetTypeID);
            DOFixedAssetLocation location = assetLocations.FirstOrDefault(l => l.FixedAssetLocationID == x.FixedAssetLocationID);
            return new DOFixedAsset
            {
                FixedAssetID = x.FixedAssetID,
                AssetCode = x.AssetCode,
                Description = x.Description,
                FixedAssetTypeID = x.FixedAssetTypeID,
                FixedAssetLocationID = x.FixedAssetLocationID,
                IsMissing = x.IsMissing,
                LastSeenDate = x.LastSeenDate,
                AssetTypeDescription = type == null ? null : type.Description,
                LocationDescription = location == null ? null : location.Description
            };
        }
    }
}
