internal sealed class ProductInfo {
    public ProductInfo() {
    }

    public static string GetProductName() {
        return ResourceStrings.GetString(-1918075701);
    }

    public static string GetVendorName() {
        return ResourceStrings.GetString(-1918075675);
    }

    public static string GetSupportEmail() {
        return ResourceStrings.GetString(-1918075631);
    }

    public static string GetFullTitle() {
        return GetProductName() + ResourceStrings.GetString(-1918076648) + GetVendorName();
    }
}
