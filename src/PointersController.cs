/*
 * Creates Pointer markers for world targets as children of this scene singleton and keeps a list
 * of them so they can be destroyed one at a time or all together. Every new pointer gets the
 * camera and canvas set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class PointersController : SceneSingelton<PointersController>
{
    [SerializeField] private Camera _camera = null;
    [SerializeField] private Canvas _canvas = null;

    [SerializeField] private GameObject _pointerPrefab = null;

    private List<Pointer> _pointers = new List<Pointer>();

    private void Awake()
    {
        InitSingelton();
    }

    public Pointer CreatePointer(GameObject target)
    {
        // The prefab needs an Image component, because Pointer.Init looks it up on the same
        // object.
        GameObject point = Instantiate(_pointerPrefab);

        // After the new object is reparented under this controller, the prefab's local position,
        // scale and rotation are copied over it.
        point.transform.SetParent(transform);
        point.transform.localPosition = _pointerPrefab.transform.localPosition;
        point.transform.localScale = _pointerPrefab.transform.localScale;
        point.transform.localRotation = _pointerPrefab.transform.localRotation;

        Pointer pointer = point.AddComponent<Pointer>();

        pointer.Init(target, _camera, _canvas);
        _pointers.Add(pointer);
        return pointer;
    }

    public void DeletePointer(Pointer delete)
    {
        if (_pointers.Count > 0)
        {
            int index = _pointers.IndexOf(delete);
            Destroy(_pointers[index].gameObject);
            _pointers.RemoveAt(index);
        }
    }

    public void DeleteAllPointers()
    {
        if (_pointers.Count > 0)
        {
            // Destroy takes effect at the end of the frame; the list is replaced at once so
            // callers never see the destroyed pointers.
            foreach(Pointer pointer in _pointers)
            {
                Destroy(pointer.gameObject);
            }
            _pointers = new List<Pointer>();
        }
    }
}
