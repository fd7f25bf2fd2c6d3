/// <summary>
/// What a trigger reacts to; Player and Enemy are also the tags of those objects.
/// </summary>
public enum TrackName
{
    Player,
    Enemy,
    InvolveBottle,
}
