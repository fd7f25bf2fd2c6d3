using UnityEngine;

/// <summary>
/// Тригер открытия двери
/// </summary>
public class TriggerOpenDoor : MonoBehaviour
{
    /// <summary>
    /// Имя трека
    /// </summary>
    [SerializeField] private TrackName _trackName;

    /// <summary>
    /// Компонент взаимодействия
    /// </summary>
    [SerializeField] private InvolveComponent _involveComponent;

    /// <summary>
    /// Использован ли тригер
    /// </summary>
    private bool _used;

    /// <summary>
    /// Имя трека
    /// </summary>
    public TrackName TrackName
    {
        get
        {
            return _trackName;
        }
    }

    /// <summary>
    /// Активация тригера
    /// по попаданию в область действия
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Only the player track acts, once per trigger. The bottle case does nothing.
        switch (TrackName)
        {
            case TrackName.Player:
                {
                    if (other.CompareTag(TrackName.Player.ToString()) && !_used)
                    {
                        _used = true;
                        _involveComponent.Involve();
                    }
                    break;
                }
            case TrackName.InvolveBottle:
                {
                    break;
                }
        }
    }
}
