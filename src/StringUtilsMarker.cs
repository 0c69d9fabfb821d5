/// <summary>
/// Holds no members.
/// </summary>
internal class StringUtilsMarker
{
    public StringUtilsMarker()
    {
    }
}
