/// <summary>
/// Hidden-object states None, InList and Founded, with None as the zero default.
/// </summary>
public enum HiddenObjectState
{
    None,
    InList,
    Founded,
}
