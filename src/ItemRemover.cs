/*
 * Removes the item of each listed pick-up from the inventory through the scene's UIController when
 * Remove is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRemover : MonoBehaviour
{
    [SerializeField]
    List<PickUpComponent> itemsToRemove;

    public void Remove()
    {
        foreach (PickUpComponent item in itemsToRemove)
        {
            SceneSingelton<UIController>.Instance.DellInventoryItem(item.Item);
        }

    }
}
