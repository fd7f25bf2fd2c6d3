/*
 * Wraps one event trigger: Init hides its GameObject, Activate shows it, and enter and exit both
 * run the callback for this trigger alone, with no once-only guard, so they fire on every matching
 * event.
 */
namespace QuestSystems
{
    [System.Serializable]
    public class EventTriggerPart : QuestPart
    {
        public EventTrigger Trigger;

        public override void Init()
        {
            Trigger.gameObject.SetActive(false);
        }

        public override void Activate()
        {
            Trigger.gameObject.SetActive(true);
        }

        public override void OnEventTriggerEnter(EventTrigger eventTrigger, System.Action callBack)
        {
            if (eventTrigger == Trigger)
                callBack();
        }

        public override void OnEventTriggerExit(EventTrigger eventTrigger, System.Action callBack)
        {
            if (eventTrigger == Trigger)
                callBack();
        }
    }
}
