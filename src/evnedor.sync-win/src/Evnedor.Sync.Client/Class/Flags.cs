internal sealed class Flags {
    public Flags() {
    }

    private static bool isSet = false;
}
