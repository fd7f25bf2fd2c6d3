/*
 * Adds one lock to a main door and tracks its key item. Init prepares the key pickup and registers
 * the lock on the door, keeping the returned identificator so Activate can switch that same lock
 * on. OnPickUp and OnInvolve each fire their callback once, matched by Identificator strings for
 * the key item and the main door.
 */
using UnityEngine;

namespace QuestSystems
{
    [System.Serializable]
    public class MainDoor : QuestPart
    {
        public PickUp PickUp;
        public InvolveLock InvolveLock;

        public InvolveMainDoor _mainDoor;

        private bool _involved;

        private bool _pickUped;

        private string _lockIdentificator;

        bool Involved { get => _involved; }
        bool PickUped { get => _pickUped; }

        public override void Init()
        {
            PickUp.Init();
            // Must run before Activate, which needs the identificator returned here.
            _lockIdentificator = _mainDoor.AddLock(InvolveLock, PickUp.Item);
        }

        public override void Activate()
        {
            PickUp.Activate();
            _mainDoor.ActivateLock(_lockIdentificator);
        }

        public void RemoveLock(Item item)
        {
            // Asks the door for permission with the given item, then calls Involve with true and
            // no callback.
            _mainDoor.GetInvolvePermission(item);
            _mainDoor.Involve(true, null);
        }

        public override void OnPickUp(PickUpComponent pickUp, System.Action callBack)
        {
            if (_pickUped)
                return;

            // Matches by Identificator string, so any item with the same identificator counts, not
            // only this exact object.
            if (pickUp.Item.Identificator == PickUp.Item.Identificator)
            {
                _pickUped = true;
                Debug.Log("Main door: Pick up required oject:" + pickUp.Item.Identificator);
                callBack();
            }
        }

        public override void OnInvolve(InvolveComponent involve, System.Action callBack)
        {
            if(_involved)
                return;
            
            // Matches the main door itself, not the lock added in Init.
            if (involve.Identificator == _mainDoor.Identificator)
            {
                _involved = true;
                Debug.Log("Main door: Involve object:" + involve.Identificator);
                callBack();
            }     
        }
    }
}
