internal sealed class ProductInfo {
    public ProductInfo() {
    }

    public static string GetProductName() {
        return ResourceStrings.Get(-1918075701);
    }

    public static string GetVendorName() {
        return ResourceStrings.Get(-1918075675);
    }

    public static string GetSupportEmail() {
        return ResourceStrings.Get(-1918075631);
    }

    /// <summary>
    /// The full title is the product name, then a separator string, then the vendor name.
    /// </summary>
    public static string GetFullTitle() {
        return GetProductName() + ResourceStrings.Get(-1918076648) + GetVendorName();
    }
}
