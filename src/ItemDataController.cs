/*
 * Keeps item purchase and use flags in step with files saved through the cross-scene
 * StorageSystem, one file per ItemId. UpdateInfoData registers an ItemInfo and overwrites its
 * flags with any saved copy. The Use, UnUse and Purchase methods change the flags on the passed
 * object and save it right away.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ItemDataController
{
    private static List<ItemInfo> _infos = new List<ItemInfo>();

    /// <summary>
    /// Raised only by UseItem, with the item's id; UnUseItem and PurchaseItem do not raise it.
    /// </summary>
    public static System.Action<ItemId> OnChangeUsed;

    public static void UseItem(ItemInfo info)
    {
        info.SetUsed(true);
        SaveData(info);

        if (OnChangeUsed != null)
        {
            OnChangeUsed(info.Id);
        }
    }

    public static void UnUseItem(ItemInfo info)
    {
        info.SetUsed(false);
        SaveData(info);
    }

    public static void UpdateInfoData(ItemInfo info)
    {
        // The saved copy is read before registering, and its flags win over the values the caller
        // passed in.
        ItemInfo data = GetItemInfo(info.Id);

        // Registration is by reference, so the same object is added only once.
        if(!_infos.Contains(info)) {
            _infos.Add(info);
        }

        // With no saved file, the item keeps its own serialized flags.
        if (data != null)
        {
            info.SetPurchased(data.Purchased);
            info.SetUsed(data.IsUse);
        }
    }

    private static bool CanUsing(ItemInfo item)
    {
        // An item not in use, or an empty registry, always passes; otherwise it fails if any other
        // registered item is in use.
        if (_infos.Count <= 0 || !item.IsUse) 
        return true;
        
        foreach (ItemInfo info in _infos)
        {
            if (item.Id != info.Id && info.IsUse)
            {
                return false;
            }
        }

        return true;
    }

    public static void PurchaseItem(ItemInfo info)
    {
        info.SetPurchased(true);
        SaveData(info);
    }

    public static ItemInfo GetItemInfo(ItemId id)
    {
        // The file name is the ItemId's ToString; the result is null when no file exists for it.
        return CrossSceneSingelton<Storage.StorageSystem>.Instance.GetFromFile<ItemInfo>(id.ToString());
    }

    private static void SaveData(ItemInfo info)
    {
        CrossSceneSingelton<Storage.StorageSystem>.Instance.SaveToFile(info.Id.ToString(), info);
    }


    private static ItemInfo GetItemeInfoById(List<ItemInfo> infos, ItemId itemId)
    {
        foreach(ItemInfo info in infos) {
            if (info.Id.Equals(itemId)) return info;
        }
        return null;
    }
}
