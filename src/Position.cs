/// <summary>
/// Enumerates three placement choices, with Middle as the default zero value.
/// </summary>
public enum Position
{
    Middle,
    Bottom,
    Bottom02
}
