using UnityEngine;

/// <summary>
/// Преграда-пень
/// </summary>
public class InvolveStump : InvolveComponent
{
    /// <summary>
    /// Инициализация
    /// </summary>
    private void Awake()
    {
        Init();
        MonoHelper.Init(this.gameObject);

    }

    /// <summary>
    /// взаимодействие
    /// </summary>
    /// <param name="makeNoize"></param>
    /// <param name="callback"></param>
    public override void Involve(bool makeNoize = true, System.Action callback = null)
    {
        // Ignores permission and raises no OnInvolved, so listeners never hear of a stump being
        // cleared.
        if (callback != null)
        {
            callback();
        }

        Destroy(this.gameObject);
    }
}
