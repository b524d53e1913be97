internal sealed class DefaultCodes {
    public DefaultCodes() {
    }

    private static int defaultCode = 129;
}
