/// <summary>
/// Four font choices: white and black, each also in a small form.
/// </summary>
public enum E_FONT
{
    WHITE,
    BLACK,
    SMALL_WHITE,
    SMALL_BLACK
}
