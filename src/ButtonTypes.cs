/// <summary>
/// Navigation button kinds, with NotDefined as the zero default.
/// </summary>
public enum ButtonTypes
{
    NotDefined = 0,
    Previous,
    Next,
};
