/*
 * First-run tutorial that shows hint panels in response to player input and interaction events.
 * StartTutorial runs only while the WatchTutorial key is absent: it subscribes the handlers,
 * writes the key at once, and shows the joystick hint. Moving and then rotating leads to the task
 * hint, while pick-up, involve and hide each get one hint the first time they are used. Using the
 * chosen door ends the tutorial: EndTutorial removes the handlers and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CnControls;
using System;

public class TutorialController : MonoBehaviour
{
    [SerializeField] private PlayerController _playerController;
    [SerializeField] private PlayerInteraction _playerInteraction;
    [SerializeField] private InventoryUIController _inventoryUiController;

    [SerializeField] private InvolveComponent _involveDoor;

    [SerializeField] private Transform _table;

    private float _distToTable;
    private bool _rotatedToTable;

    [SerializeField] private GameObject _helpJoystik;

    /// <summary>
    /// _moved and _rotated together decide whether the task hint follows the rotation.
    /// </summary>
    private bool _moved;

    [SerializeField] private GameObject _helpRotate;

    private bool _rotated;

    [SerializeField] private GameObject _helpNoize;

    [SerializeField] private GameObject _helpTask;

    [SerializeField] private GameObject _helpInteract;

    /// <summary>
    /// Each Done flag stops its hint from reappearing once that kind of interaction has been used.
    /// </summary>
    private bool _helpInteractDone;

    [SerializeField] private GameObject _helpPickUp;

    private bool _helpPickUpDone;

    [SerializeField] private GameObject _helpHide;

    private bool _helpHideDone;

    [SerializeField] private GameObject _helpItem;
    [SerializeField] private GameObject _helpOnHide;

    [SerializeField] private Button _taskBtn;

    [SerializeField] private SimpleJoystick _moveBtn;

    [SerializeField] private Touchpad _rotateBtn;

    private void Subcribe()
    {
        _taskBtn.onClick.AddListener(OnTask);

        _moveBtn.OnDragJoystic += OnMove;

        _rotateBtn.OnRotate += OnRotate;

        _playerInteraction.OnHaveIntaraction += OnHaveInteract;
        _playerInteraction.OnInteractionLost += OnLostInteract;

        _playerInteraction.OnPickUp += OnPickUpInteract;
        _playerInteraction.OnHide += OnHideInteract;
        _playerInteraction.OnInvolve += OnInvolveInteract;

        _inventoryUiController.OnShownDiscription += OnShownDiscription;
    }

    private void EndTutorial()
    {
        _moveBtn.OnDragJoystic -= OnMove;

        _rotateBtn.OnRotate -= OnRotate;

        _playerInteraction.OnHaveIntaraction -= OnHaveInteract;
        _playerInteraction.OnInteractionLost -= OnLostInteract;

        _playerInteraction.OnPickUp -= OnPickUpInteract;
        _playerInteraction.OnHide -= OnHideInteract;
        _playerInteraction.OnInvolve -= OnInvolveInteract;

        _inventoryUiController.OnShownDiscription -= OnShownDiscription;

        Destroy(gameObject);
    }

    public void RotateToTable()
    {
        _rotatedToTable = true;
        // The input components stay off while PlayerController turns to the table and come back on
        // in its callback.
        _moveBtn.enabled = false;
        _rotateBtn.enabled = false;
        _playerController.RotateTo(_table.position, () =>
        {
            _moveBtn.enabled = true;
            _rotateBtn.enabled = true;
        });
    }

    public IEnumerator RotateCorutine(Transform target, Action callback)
    {
        // targetDir equals dir because LookRotation maps forward onto dir. The loop below eases
        // toward it until the dot product of the two forward vectors reaches 1.
        Vector3 dir = (_table.position - _playerController.transform.position).normalized;
        Quaternion rotate = Quaternion.LookRotation(dir);

        Vector3 targetDir = rotate * Vector3.forward;

        float dot = 0;

        while (dot < 1f)
        {
            dot = Vector3.Dot(_playerController.transform.forward, targetDir);

            print(dot);

            // Each frame covers 4 × deltaTime of the remaining turn, about 7 % at 60 fps, so the
            // turn slows as it nears the table.
            _playerController.transform.rotation = Quaternion.Slerp(_playerController.transform.rotation, rotate, 4f* Time.deltaTime);
            yield return null;
        }

        callback.Invoke();
    }

    public void StartTutorial()
    {
        if (PlayerPrefs.HasKey("WatchTutorial"))
        {
            if(gameObject != null)
                Destroy(gameObject);

            return;
        }

        Subcribe();

        // Written before any step is done, so quitting midway still skips the tutorial next time.
        PlayerPrefs.SetFloat("WatchTutorial", 1);

        _helpJoystik.SetActive(true);
    }

    private void OnShownDiscription()
    {
        _helpItem.SetActive(false);
    }

    private void OnTask()
    {
        _helpTask.SetActive(false);
    }

    private void OnMove()
    {
        _moved = true;
        _helpJoystik.SetActive(false);
        if(!_rotated)
            _helpRotate.SetActive(true);
    }

    private void OnRotate()
    {
        _rotated = true;
        // Unsubscribes after the first rotation. If that rotation comes before any move, no hint
        // is shown here, and OnMove later skips the rotate hint, so the task hint never appears.
        _rotateBtn.OnRotate -= OnRotate;

        if (_moved)
        {
            // The rotate hint shows for one second, and the task hint appears half a second in.
            ShowItemTimed(1, _helpRotate);

            StartCoroutine(Delay(0.5f, () =>
            {
                _helpTask.SetActive(true);
            }));
        }
    }

    private void ShowItemTimed(float time, GameObject obj)
    {
        obj.SetActive(true);

        StartCoroutine(Delay(time, () =>
        {
            obj.SetActive(false);
        }));
    }

    private void OnHaveInteract()
    {
        // Checked in the order pick-up, involve, hide, so only the first component found gets a
        // hint.
        if (_playerInteraction.PickUpComponent != null)
        {
            if (!_helpPickUpDone)
                _helpPickUp.SetActive(true);

        }
        else if (_playerInteraction.InvolveComponent != null)
        {
            if (!_helpInteractDone)
                _helpInteract.SetActive(true);

        }
        else if (_playerInteraction.HideComponent != null)
        {
            if (!_helpHideDone)
                _helpHide.SetActive(true);
        }
    }

    private void OnLostInteract()
    {
        _helpInteract.SetActive(false);
        _helpPickUp.SetActive(false);
        _helpHide.SetActive(false);
    }

    private void OnPickUpInteract(PickUpComponent pickUp)
    {
        if (_helpPickUpDone)
            return;

        _helpPickUpDone = true;
        _helpPickUp.SetActive(false);
        // The item hint stays until the inventory shows an item description.
        _helpItem.SetActive(true);
    }

    private void OnInvolveInteract(InvolveComponent involve)
    {
        // Using the chosen door hides the item hint and ends the tutorial. Destroy takes effect at
        // the end of the frame, so the rest of this method still runs.
        if(_involveDoor == involve)
        {
            _helpItem.SetActive(false);
            EndTutorial();
        }

        if (_helpInteractDone)
            return;

        _helpInteractDone = true;
        _helpInteract.SetActive(false);
        ShowItemTimed(2.5f, _helpNoize);
    }

    private void OnHideInteract(HideComponent hide)
    {
        if (_helpHideDone)
            return;

        _helpHideDone = true;
        _helpHide.SetActive(false);
        ShowItemTimed(3.5f, _helpOnHide);
    }

    private IEnumerator Delay(float time, Action callback)
    {
        // Waits in scaled time, so a timeScale of zero holds the hints in place.
        yield return new WaitForSeconds(time);
        callback();
    }
}
