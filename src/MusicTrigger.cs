using UnityEngine;

/// <summary>
/// Тригер для изменения музыки на игровом уровне
/// </summary>
public class MusicTrigger : MonoBehaviour
{
    /// <summary>
    /// Звук
    /// </summary>
    public AudioClip _music;

    /// <summary>
    /// При попадании игрока в зону тригера - 
    /// изменить музыку на игровом уровне
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other)
    {
        // Entering sets the clip given here; leaving restores the default. Overlapping triggers
        // reset the music as soon as the player leaves any one of them.
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            SceneSingelton<PlayerController>.Instance.AudioController.ChangeGameMusic(_music);
        }
    }

    /// <summary>
    /// Когад игрок выходит из зоны тригера
    /// - сменить музыку на дефолтную
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            SceneSingelton<PlayerController>.Instance.AudioController.ResetGameMusic();
        }
    }
}
