/*
 * Tracks one collectible object: Init hides it, Activate shows it, and OnPickUp runs its callback
 * only the first time that object's item is picked up, after which PickUped stays true for checks
 * such as ChangeBlowtorchToFull.
 */
using UnityEngine;

namespace QuestSystems
{
    [System.Serializable]
    public class PickUp : QuestPart
    {
        public GameObject SceneObject;

        private bool _pickUped;

        public bool PickUped => _pickUped;

        /// <summary>
        /// Looked up on the scene object every time it is read.
        /// </summary>
        public Item Item { get => SceneObject.GetComponent<PickUpComponent>().Item; }

        public override void Init()
        {
            SceneObject.SetActive(false);
        }

        public override void Activate()
        {
            SceneObject.SetActive(true);
        }

        public override void OnPickUp(PickUpComponent pickUp, System.Action callback)
        {
            if (_pickUped)
                return;
            if (pickUp.Item == this.Item)
            {
                _pickUped = true;
                Debug.Log("Pick up item oject:" + pickUp.Item.Identificator);
                callback();
            }
        }
    }
}
