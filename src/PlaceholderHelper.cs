/// <summary>
/// Holds no fields, so every instance behaves identically.
/// </summary>
internal sealed class PlaceholderHelper {
    public PlaceholderHelper() {
    }
}
