/*
 * Shows an item's description with a live copy of its GO model, pausing the game by setting
 * Time.timeScale to 0 until cancel sets it back to 1 and removes the copy. InventoryUIController
 * activates this object before calling Shown. Awake, which hides the cancel button, has therefore
 * already run, and the button that Shown turns on stays visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemDescriptionUIController : MonoBehaviour
{
    [SerializeField] private Transform _gameObjectPlace;
    [SerializeField] private Text _descriptionTxt;
    [SerializeField] private Button _cancelBtn;
    
    private GameObject _instantiated;
    
    public event Action OnCancelBtnClick;
    
    private void Awake()
    {
        _cancelBtn.onClick.AddListener(Cancel);
        _cancelBtn.gameObject.SetActive(false);
    }

    private void Cancel()
    {
        // Time is restored before OnCancelBtnClick fires, so listeners run with normal time.
        Time.timeScale = 1;
        
        OnCancelBtnClick?.Invoke();

        if (_instantiated != null)
        {
            Destroy(_instantiated);
        }
        
        _cancelBtn.gameObject.SetActive(false);
    }

    public void Shown(Item item)
    {
        _cancelBtn.gameObject.SetActive(true);
        
        Time.timeScale = 0;
        
        _descriptionTxt.text = item.Description;

        var instantiated = Instantiate(item.GO);
        instantiated.SetActive(true);
        instantiated.transform.SetParent(_gameObjectPlace);
        instantiated.transform.localPosition = Vector3.zero;
        instantiated.transform.localRotation = Quaternion.identity;
        instantiated.SetActive(true);

        if (instantiated.GetComponent<ShaderAnimationValue>() != null)
        {
            instantiated.GetComponent<ShaderAnimationValue>().Disable();
        }
        
        _instantiated = instantiated;
    }
}
