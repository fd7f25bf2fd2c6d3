/*
 * Base for quest parts with every hook empty, so a subclass overrides only the events it uses. A
 * quest passes each event to its parts, and the parts compare it against their own objects before
 * running the callback.
 */
using UnityEngine;

namespace QuestSystems
{
    [System.Serializable]
    public class QuestPart
    {
        public virtual void Init()
        {
        }

        public virtual void Activate()
        {
        }

        public virtual void OnPickUp(PickUpComponent pickUp, System.Action callBack)
        {
        }

        public virtual void OnInvolve(InvolveComponent involve, System.Action callBack)
        {
        }

        public virtual void OnHide(HideComponent hide, System.Action callBack)
        {
        }

        public virtual void OnEventTriggerEnter(EventTrigger eventTrigger, System.Action callBack)
        {
        }

        public virtual void OnEventTriggerExit(EventTrigger eventTrigger, System.Action callBack)
        {
        }
    }
}
