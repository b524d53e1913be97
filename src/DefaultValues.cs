internal sealed class DefaultValues {
    public DefaultValues() {
    }

    public static string DefaultName = GetDefaultName();
    public static string DefaultPath = GetDefaultPath();

    public static string GetDefaultName() {
        return ResourceStrings.Get(-1918089968);
    }

    public static string GetDefaultPath() {
        return ResourceStrings.Get(-1918089970);
    }
}
