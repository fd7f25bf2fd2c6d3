/*
 * Pairs a key object with the door it opens. Init gives the door the key's item, sprites, button
 * sprite and audio, then hides the key; Activate shows the key and shuts the door if it is open.
 * OnPickUp and OnInvolve each run their callback once, on the key's item and on this door.
 */
using UnityEngine;

namespace QuestSystems
{
    [System.Serializable]
    public class DoorKey : QuestPart
    {
        public LocalizatedAudio InvolveAudio;
        public Sprite InvolveButtonSprite;
        public SpriteAnimationController NecessarySprites;

        public InvolveDoor SceneInvolve;
        public GameObject KeyGameObject;

        private bool _involved;

        private bool _pickUped;

        /// <summary>
        /// Read from the key's PickUpComponent on every access rather than stored.
        /// </summary>
        public Item Key { get => KeyGameObject.GetComponent<PickUpComponent>().Item; }
        bool Involved { get => _involved; }
        bool PickUped { get => _pickUped; }


        public override void Init()
        {
            SceneInvolve.Init(Key, NecessarySprites, InvolveButtonSprite, InvolveAudio);
            KeyGameObject.SetActive(false);
        }

        public override void Activate()
        {
            KeyGameObject.SetActive(true);
            // OpenCloseDoor is called only when the door reports open, so a closed door is left as
            // it is.
            if (SceneInvolve.IsOpened) SceneInvolve.OpenCloseDoor();
        }

        public override void OnPickUp(PickUpComponent pickUp, System.Action callBack)
        {
            if (_pickUped)
                return;
            // Matches by the Item itself with ==, whereas MainDoor compares Identificator strings.
            if (pickUp.Item == this.Key)
            {
                _pickUped = true;
                Debug.Log("Door pick up key oject:" + pickUp.Item.Identificator);
                callBack();
            }
        }

        public override void OnInvolve(InvolveComponent involve, System.Action callBack)
        {
            if (_involved)
                return;
            // Compares the component with the door instance, so only this part's door fires the
            // callback.
            if (involve == SceneInvolve)
            {
                _involved = true;
                Debug.Log("Involve door object:" + involve.Identificator);
                callBack();
            }
        }
    }
}
