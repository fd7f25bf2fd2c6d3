/*
 * Keeps the hint pointer of one object and ends the hint when that object is involved or picked
 * up: Awake subscribes UnOutline to whichever of InvolveComponent and PickUpComponent is present,
 * and OnDestroy unsubscribes.
 */
using UnityEngine;

public class SecondSightHelper : MonoBehaviour
{
    InvolveComponent _involve;
    PickUpComponent _pickUp;
    Pointer _pointer;

    private void Awake()
    {
        _involve = GetComponent<InvolveComponent>();
        if (_involve)
        {
            _involve.OnInvolved += UnOutline;
        }

        _pickUp = GetComponent<PickUpComponent>();
        if (_pickUp)
        {
            _pickUp.OnPickuped += UnOutline;
        }
    }

    private void OnDestroy()
    {
        if (_involve) _involve.OnInvolved -= UnOutline;
        if (_pickUp) _pickUp.OnPickuped -= UnOutline;
    }

    public void AddPointer(Pointer pointer)
    {
        _pointer = pointer;
    }

    public void DestroyPointer()
    {
        // Deleting twice is harmless, because the reference is cleared after the first delete.
        if (_pointer != null)
        {
            SceneSingelton<PointersController>.Instance.DeletePointer(_pointer);
            _pointer = null;
        }
    }

    public void ExternalUnOutline()
    {
        UnOutline();
    }

    private void UnOutline()
    {
        // SecondSight.UnOutline destroys this helper and clears its pointer, so the DestroyPointer
        // that follows finds nothing to delete.
        SceneSingelton<SecondSight>.Instance.UnOutline(gameObject);
        DestroyPointer();
    }
}
