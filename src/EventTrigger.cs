/*
 * Reports an enemy entering this trigger to the scene's quest system, then plays this object's
 * animation trigger and audio.
 */
using UnityEngine;

public class EventTrigger : MonoBehaviour
{
    [SerializeField] private TrackName _trackName;
    [SerializeField] private string _triggerName;
    MonoHelper _monoHelper = new MonoHelper();

    public TrackName TrackName
    {
        get{return _trackName;}
    }

    private void Awake(){
        _monoHelper.Init(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only triggers set to the Enemy track react, and only to colliders tagged Enemy; any
        // other _trackName makes this trigger ignore every entry.
        if (_trackName == TrackName.Enemy)
        {
            if (other.CompareTag(TrackName.Enemy.ToString()))
            {
                // The quest system gets this component itself, so it can read TrackName to tell
                // which trigger fired.
                SceneSingelton<QuestSystems.QuestSystem>.Instance.OnEventTriggerEnter(this);
                _monoHelper.PlayAnimation(_triggerName);
                _monoHelper.PlayAudio();
            }
        }
    }
}
