/*
 * Ties an interactable object to the item it needs. Init gives the scene object that item,
 * sprites, a button sprite and no audio, then hides the item's object until Activate shows it;
 * OnInvolve runs its callback once, on the first interaction with this object.
 */
using UnityEngine;

namespace QuestSystems
{
    [System.Serializable]
    public class Involve : QuestPart
    {
        public Sprite InvolveButtonSprite;
        public SpriteAnimationController NecessarySprites;

        public InvolveComponent SceneInvolve;
        public GameObject RequiredGameObject;

        private bool _involved;

        public bool Involved => _involved;

        /// <summary>
        /// Read from the required object's PickUpComponent on every access.
        /// </summary>
        public Item Required { get => RequiredGameObject.GetComponent<PickUpComponent>().Item; }

        public override void Init()
        {
            SceneInvolve.Init(Required, NecessarySprites, InvolveButtonSprite, null);
            RequiredGameObject.SetActive(false);
        }

        public override void Activate()
        {
            RequiredGameObject.SetActive(true);
        }

        public override void OnInvolve(InvolveComponent involve, System.Action callBack)
        {
            // Once involved, later interactions are ignored even on the same object.
            if (_involved)
                return;
            if (involve == SceneInvolve)
            {
                _involved = true;
                Debug.Log("Involve object:" + involve.Identificator);
                callBack();
            }
        }
    }
}
