/*
 * Keeps the inventory panel's item slots in step with item adds and removals. It creates each new
 * slot from a randomly chosen prefab and destroys the slot on removal. Clicking a slot opens the
 * description panel and raises OnShownDiscription, and the panel's cancel event closes it again.
 * Each add also feeds the current slot count to the Collector achievement until that achievement
 * is complete.
 */
using System;
using System.Collections.Generic;
using Achievements;
using UnityEngine;
using UnityEngine.UI;

public class InventoryUIController : MonoBehaviour
{
    [SerializeField] private GameObject[] _inventoryItemPrefabs;
    [SerializeField] private Transform _inventoryItemsParent;
    [SerializeField] private ItemDescriptionUIController _itemDescriptionUIController;
    [SerializeField] private GameObject _screen;

    /// <summary>
    /// Holds one slot per distinct item; GetInventoryItem searches it linearly.
    /// </summary>
    private List<InventoryItem> _inventoryItems = new List<InventoryItem>();
    
    public event Action OnShownDiscription;

    private void Awake()
    {
        _itemDescriptionUIController.OnCancelBtnClick += HideItemDescription;
    }

    public void Show()
    {
        _screen.gameObject.SetActive(true);
    }

    public void Hide()
    {
        _screen.gameObject.SetActive(false);
    }

    public void ShownItemDescription(Item item)
    {
        _itemDescriptionUIController.gameObject.SetActive(true);
        _itemDescriptionUIController.Shown(item);
        
        OnShownDiscription?.Invoke();
    }

    public void HideItemDescription()
    {
        _itemDescriptionUIController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Rejects a null item, an item without a GO prefab, and an item already present. The duplicate
    /// check works because GetInventoryItem returns null when nothing matches and the list holds no
    /// nulls, so Contains is true only for an existing slot.
    /// </summary>
    public void AddToInventory(Item item)
    {
        if (item == null)
        {
            Debug.LogError("adding empty item");
            return;
        }

        Debug.LogWarning("FROM UI CONTROLLER, ADDING ITEM: ITEMS IS " + item.Description);
        Debug.LogWarning("FROM UI CONTROLLER, ADDING ITEM: ITEMS NULL IS  " + (item.GO == null));
        
        if (item.GO == null)
        {
            Debug.Log("Null game object prefab for add to inventory!");
            return;
        }
        
        if (_inventoryItems.Contains(GetInventoryItem(item)))
        {
            Debug.Log("Contains inventory item!");
            return;
        }
        
        // Random.Range with int arguments excludes the upper bound, so with three prefabs the
        // index is 0, 1 or 2.
        var randomItemPrefIndex = UnityEngine.Random.Range(0, _inventoryItemPrefabs.Length);
        var instantiated =
            Instantiate(_inventoryItemPrefabs[randomItemPrefIndex]);
        // SetParent keeps world values by default, so scale, position and rotation are then reset
        // in local space to fit the slot under its parent.
        instantiated.transform.SetParent(_inventoryItemsParent);
        instantiated.transform.localScale = Vector3.one;
        instantiated.transform.localPosition = Vector3.zero;
        instantiated.transform.localRotation = Quaternion.identity;

        var inventoryItem = instantiated.GetComponent<InventoryItem>();
        inventoryItem.Init(item);
        inventoryItem.OnClick += ShownItemDescription;
        
        _inventoryItems.Add(inventoryItem);

        // Passes the total slot count, for example 5 after the fifth distinct item. Once the
        // achievement reports complete, no further counts are sent.
        if (CrossSceneSingelton<AchievementsSystem>.Instance.GetAchiementCompletness(AchievementID.Collector) == false)
        {
            CrossSceneSingelton<AchievementsSystem>.Instance.ChangeCompletness(AchievementID.Collector, _inventoryItems.Count);
        }
    }

    public void DeleteFromInventory(Item item)
    {
        if (item == null)
        {
            return;
        }
        
        var inventoryItem = GetInventoryItem(item);

        if (inventoryItem != null)
        {
            _inventoryItems.Remove(inventoryItem);
            // The click handler is removed before the object is destroyed, matching the
            // subscription made in AddToInventory.
            inventoryItem.OnClick -= ShownItemDescription;
            Destroy(inventoryItem.gameObject);
        }
        else
        {
            Debug.Log("Not found inventory item to delete!");
        }
    }

    public bool HasItemInInventory(Item item)
    {
        return GetInventoryItem(item) != null;
    }
    
    /// <summary>
    /// Compares items with == and returns the first matching slot, or null when none matches.
    /// </summary>
    private InventoryItem GetInventoryItem(Item item)
    {
        InventoryItem result = null;

        foreach (var inventoryItem in _inventoryItems)
        {
            if (inventoryItem.Item == item)
            {
                result = inventoryItem;
                break;
            }
        }

        return result;
    }
}
