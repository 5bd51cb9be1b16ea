// Stand-in for the business server's sales and stock members, over Data/SalesStock.xml.
namespace BusinessServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Infusion.DataObjects.Products;
    using Infusion.DataObjects.Sales;

    public partial class InProcessServer
    {
        private List<XElement> salesStockRows;

        public List<DOProduct> GetProducts()
        {
            return SalesStockRows("Product").Select(x => new DOProduct
            {
                ProductCode = (string)x.Attribute("Code"),
                Description = (string)x.Attribute("Description"),
                LatestPurchaseCost = (decimal)x.Attribute("PurchaseCost"),
                LatestShippingCost = (decimal)x.Attribute("ShippingCost"),
                TaxRate = (decimal)x.Attribute("TaxRate"),
                Weight = (decimal)x.Attribute("Weight"),
                Cubic = (decimal)x.Attribute("Cubic")
            }).ToList();
        }

        public List<DOProductPricingMethod> GetProductPricingMethods()
        {
            return SalesStockRows("PricingMethod").Select(x => new DOProductPricingMethod
            {
                ProductPricingMethodID = (int)x.Attribute("ID"),
                Description = (string)x.Attribute("Description"),
                Basis = (PricingBasis)Enum.Parse(typeof(PricingBasis), (string)x.Attribute("Basis"))
            }).ToList();
        }

        /// <summary>Each stored level priced by its method from the product's latest costs, in price-level order.</summary>
        public List<DOProductPricingLevel> GetProductPricingLevels(string productCode)
        {
            DOProduct product = GetProducts().Single(x => x.ProductCode == productCode);
            List<DOProductPricingMethod> methods = GetProductPricingMethods();
            var levels = new List<DOProductPricingLevel>();
            foreach (XElement priceLevel in SalesStockRows("PriceLevel"))
            {
                XElement row = SalesStockRows("ProductPricingLevel").FirstOrDefault(
                    x => (string)x.Attribute("Product") == product.ProductCode && (string)x.Attribute("Level") == (string)priceLevel.Attribute("Name"));
                if (row == null)
                {
                    continue;
                }

                var level = new DOProductPricingLevel
                {
                    PriceLevelName = (string)priceLevel.Attribute("Name"),
                    DefaultPercentage = (decimal)priceLevel.Attribute("DefaultPercentage"),
                    PricingMethodID = (int)row.Attribute("MethodID"),
                    UseDefaults = (bool?)row.Attribute("UseDefaults") ?? false,
                    Percentage = (decimal?)row.Attribute("Percentage") ?? 0,
                    Amount = (decimal?)row.Attribute("Amount") ?? 0,
                    Price = (decimal?)row.Attribute("Price") ?? 0
                };
                level.Recalculate(methods.SingleOrDefault(x => x.ProductPricingMethodID == level.PricingMethodID), product.Cost);
                levels.Add(level);
            }

            return levels;
        }

        public List<DOProductBarcode> GetProductBarcodes()
        {
            Dictionary<string, DOProduct> products = GetProducts().ToDictionary(x => x.ProductCode);
            return SalesStockRows("Barcode").Select(x => new DOProductBarcode
            {
                Barcode = (string)x.Attribute("Code"),
                ProductObject = products[(string)x.Attribute("Product")],
                PackQuantity = (decimal)x.Attribute("PackQuantity")
            }).ToList();
        }

        public List<DOCustomer> GetCustomers()
        {
            return SalesStockRows("Customer").Select(x => new DOCustomer
            {
                CustomerCode = (string)x.Attribute("Code"),
                Name = (string)x.Attribute("Name"),
                PriceLevel = (string)x.Attribute("PriceLevel")
            }).ToList();
        }

        public List<DOPickListItem> GetCustomerProducts(string customerCode)
        {
            Dictionary<string, DOProduct> products = GetProducts().ToDictionary(x => x.ProductCode);
            return SalesStockRows("CustomerProduct")
                .Where(x => (string)x.Attribute("Customer") == customerCode)
                .Select(x => new DOPickListItem(
                    (string)x.Attribute("Product"), products[(string)x.Attribute("Product")].Description, (decimal)x.Attribute("ContractRate")))
                .ToList();
        }

        public decimal GetDefaultTaxRate()
        {
            return (decimal)SalesStockRows("Setting").Single().Attribute("DefaultTaxRate");
        }

        /// <summary>The rows of SalesStock.xml named so, read once.</summary>
        private IEnumerable<XElement> SalesStockRows(string name)
        {
            if (salesStockRows == null)
            {
                salesStockRows = LoadRows("SalesStock").ToList();
            }

            return salesStockRows.Where(x => x.Name.LocalName == name);
        }
    }
}
