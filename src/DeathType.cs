/// <summary>
/// How the player died, which picks the death animation and the eye-close delay.
/// </summary>
public enum DeathType
{
    KillEnemy,
    KillOnFloor,
    FearStatue,
}
