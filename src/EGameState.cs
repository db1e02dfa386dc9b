/// <summary>
/// Game phases in their order, with Init as the zero value.
/// </summary>
public enum EGameState
{
    Init = 0,
    Ready,
    Play,
    End,
};
