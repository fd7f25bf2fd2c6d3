/// <summary>
/// Shop items; the name is the item's save file name.
/// </summary>
public enum ItemId
{
    SkinOne,
    SkinTwo,
    SkinThree,
}
