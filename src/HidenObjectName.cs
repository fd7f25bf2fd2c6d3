/// <summary>
/// Kinds of hiding places; the names are also PlayerPrefs keys.
/// </summary>
public enum HidenObjectName
{
    Bad,
    Table,
    Shelf,
}
