/*
 * Hands a player's entry into this trigger collider to a GhostSceneController assigned in the
 * scene, in place of the base animate-and-destroy Play.
 */
using UnityEngine;

public class ActivationGhostTrigger : AnimatedObject
{
    [SerializeField] private GhostSceneController _ghostSceneController;
    public override void Play()
    {
        _ghostSceneController.Play();
    }

    private void OnTriggerEnter(Collider other) 
    {
        if (other.CompareTag(TrackName.Player.ToString()))
        {
            Play();
        }    
    }
}
