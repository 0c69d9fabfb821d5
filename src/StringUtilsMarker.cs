/// <summary>
/// Holds no members and is not referenced by any of the other shown files.
/// </summary>
internal class StringUtilsMarker
{
    public StringUtilsMarker()
    {
    }
}
