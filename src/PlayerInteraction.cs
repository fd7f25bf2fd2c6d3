/*
 * Finds what the player can interact with and acts on it. Each frame, a ray from the main camera's
 * centre, limited by _distanceForInteraction and _layerMask, caches the pick-up, involve or hide
 * component it hits and raises OnHaveIntaraction. When nothing usable is hit, it clears the cache
 * through EndIteract, which raises OnInteractionLost. Interact then acts on the cached component,
 * and PlayerController listens to these events to drive the UI and sound. A mouse click picks
 * items up directly, trigger events pass through when they match the player's tag, and collected
 * items are kept for permission checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerInteraction : MonoBehaviour
{
    [SerializeField]
    private LayerMask _layerMask;
    private RaycastHit _raycast;
    private PickUpComponent _pickUpComponent;
    private InvolveComponent _involveComponent;
    private HideComponent _hideComponent;
    [SerializeField]
    private float _distanceForInteraction = 5f;
    private bool _haveInteractObject;
    /// <summary>
    /// Items collected by pick-up or AddFoundItem, which involve components check for permission.
    /// Duplicates are kept.
    /// </summary>
    private List<Item> _foundItems = new List<Item>();

    public event Action<InvolveComponent> OnInvolve;
    public event Action<PickUpComponent> OnPickUp;
    public event Action<HideComponent> OnHide;
    public event Action<EventTrigger> OnEventTriggerEnter;
    public event Action<EventTrigger> OnEventTriggerExit;
    public event Action<SpriteAnimationController> OnNeedRequired;

    public event Action OnHaveIntaraction;
    public event Action OnInteractionLost;

    public PickUpComponent PickUpComponent { get { return _pickUpComponent; } }
    public InvolveComponent InvolveComponent { get { return _involveComponent; } }
    public HideComponent HideComponent { get { return _hideComponent; } }

    public List<Item> FoundItems { get { return _foundItems; } }

    public void Interact()
    {
        // Priority is pick-up, then involve, then hide, matching the button PlayerController
        // shows.
        if (_pickUpComponent != null)
        {
            _pickUpComponent.Up();
            _foundItems.Add(_pickUpComponent.Item);

            if (OnPickUp != null)
            {
                OnPickUp.Invoke(_pickUpComponent);
            }

            Debug.Log("Pick up: " + _pickUpComponent.name);
            EndIteract();
        }
        else if (_involveComponent != null)
        {            
            // Each held item is offered until one grants permission. With no items, only a
            // permission the component already had lets the involve go through.
            foreach(var item in _foundItems)
            {
                if (_involveComponent.GetInvolvePermission(item))
                    break;
            }

            if (_involveComponent.HaveInvolvePermission)
            {
                Debug.Log("Involve: " + _involveComponent.name);
                _involveComponent.Involve(true, () => { });

                if (OnInvolve != null)
                {
                    OnInvolve.Invoke(_involveComponent);
                }
            }                

            else
            {
                if (OnNeedRequired != null) 
                {
                    OnNeedRequired.Invoke(_involveComponent.NecessarySpriteAnimation);
                }                
            }

            EndIteract();
        }
        else if (_hideComponent != null)
        {
            // Entering a hiding place does not call EndIteract, and Update returns early while
            // hidden, so the cached hide component stays set for the next Interact, which leaves.
            if (!_hideComponent.HidedSome)
            {
                _hideComponent.Hide(transform);
            }
            else
            {
                Debug.Log("Inhiding DEBUG:");
                // Leaving while the enemy is within 2.7 units of the player ends in the shelter
                // kill instead of unhiding.
                if(EnemyController.Instance.IsInDistanceTo(PlayerController.Instance.transform, 2.7f))
                {
                    EnemyController.Instance.ButcherKillOnShelter();
                }
                else
                {
                    _hideComponent.UnHide();
                }
                EndIteract();
            }
            if (OnHide != null)
            {
                OnHide.Invoke(_hideComponent);
            }
        }
    }

    private void Update()
    {
        // While hidden, no raycasts run, so the cached hide component is neither replaced nor
        // cleared.
        if (_hideComponent != null && _hideComponent.HidedSome)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            // A click casts through the cursor rather than the screen centre. A pick-up hit there
            // is taken at once through PlayerController, which plays the animation before calling
            // Interact.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out _raycast, _distanceForInteraction, _layerMask))
            {
                _pickUpComponent = _raycast.transform.GetComponent<PickUpComponent>();
                if (_pickUpComponent)
                {
                    _haveInteractObject = true;
                    OnHaveIntaraction();

                    PlayerController.Instance.Interact();
                }
            }
        }
        // The centre ray runs every frame, even after a click, and overwrites all three cached
        // components. The involve lookup also searches parents, so child colliders of an involve
        // object count.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out _raycast, _distanceForInteraction, _layerMask))
        {
            GameObject go = _raycast.transform.gameObject;
            _pickUpComponent = go.GetComponent<PickUpComponent>();
            _involveComponent = go.GetComponent<InvolveComponent>() ?? go.GetComponentInParent<InvolveComponent>();
            _hideComponent = go.GetComponent<HideComponent>();
            // OnHaveIntaraction is raised every frame while a target stays under the ray, not only
            // when the target changes.
            if (_pickUpComponent)
            {
                _haveInteractObject = true;
                if (OnHaveIntaraction != null) 
                {
                    OnHaveIntaraction();
                }                
            }            
            else if (_involveComponent)
            {
                _haveInteractObject = true;
                if (OnHaveIntaraction != null) 
                {
                    OnHaveIntaraction();
                }
                    
            }                
            else if (_hideComponent)
            {
                _haveInteractObject = true;
                if (OnHaveIntaraction != null) 
                {
                    OnHaveIntaraction();
                }
            }                
            else
                EndIteract();
        }else
        {
            EndIteract();
        }
        Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * _distanceForInteraction);
    }

    public void EndIteract()
    {
        // Returning early when nothing is held makes OnInteractionLost fire once per lost target
        // rather than every frame.
        if (!_haveInteractObject)
            return;
        _pickUpComponent = null;
        _involveComponent = null;
        _hideComponent = null;
        _haveInteractObject = false;
        if(OnInteractionLost != null)
        {
            OnInteractionLost();
        }        
    }

    public void ChangeInteractionDistance(float dist)
    {
        _distanceForInteraction = dist;
    }

    private void OnTriggerEnter(Collider other)
    {
        EventTrigger eventTrigger = other.GetComponent<EventTrigger>();

        if (eventTrigger != null)
        {
            // The trigger's TrackName, as text, must equal this object's tag for the event to pass
            // on.
            if (CompareTag(eventTrigger.TrackName.ToString()))
            {
                if (OnEventTriggerEnter != null)
                {
                    OnEventTriggerEnter.Invoke(eventTrigger);
                }

                Debug.Log("OnEventTriggerEnter " + other.name);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        EventTrigger eventTrigger = other.GetComponent <EventTrigger>();

        if (eventTrigger != null)
        {
            if (CompareTag(eventTrigger.TrackName.ToString()))
            {
                if (OnEventTriggerExit != null)
                {
                    OnEventTriggerExit.Invoke(eventTrigger);
                }

                Debug.Log("OnEventTriggerExit " + other.name);
            }
        }
    }

    public void AddFoundItem(Item item)
    {
        // Logs the new item's description once for each item already held, then adds the new item.
        foreach (var oldItem in FoundItems)
        {
            Debug.Log(item.Description);
        }
        _foundItems.Add(item);
    }
}
