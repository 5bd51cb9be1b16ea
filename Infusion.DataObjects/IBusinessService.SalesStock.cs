namespace Infusion.DataObjects
{
    using System.Collections.Generic;
    using Infusion.DataObjects.Products;
    using Infusion.DataObjects.Sales;

    /// <summary>The sales and stock members of the business server.</summary>
    public partial interface IBusinessService
    {
        List<DOProduct> GetProducts();

        List<DOProductPricingMethod> GetProductPricingMethods();

        /// <summary>The product's price at each price level, worked out from its latest costs.</summary>
        List<DOProductPricingLevel> GetProductPricingLevels(string productCode);

        /// <summary>Every product barcode, each with its product.</summary>
        List<DOProductBarcode> GetProductBarcodes();

        List<DOCustomer> GetCustomers();

        /// <summary>The products that the customer buys at a contract rate (the item's value).</summary>
        List<DOPickListItem> GetCustomerProducts(string customerCode);

        /// <summary>Tax percentage of misc charge lines and of freight.</summary>
        decimal GetDefaultTaxRate();
    }
}
