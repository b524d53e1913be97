internal sealed class DefaultValues {
    public DefaultValues() {
    }

    public static string StartDate = GetDefaultStartDate();
    public static string EndDate = GetDefaultEndDate();

    public static string GetDefaultStartDate() {
        return ResourceStrings.Get(-1918089968);
    }

    public static string GetDefaultEndDate() {
        return ResourceStrings.Get(-1918089970);
    }
}
