/*
 * Serializable record of one shop item: its id, price, and purchased and in-use flags. It is
 * filled in the inspector and also written to and read from save files by the storage code. Code
 * changes only the two flags; id and price come from serialized data, with the price defaulting to
 * 0.99.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemInfo
{
    [SerializeField]
    private ItemId _id;

    [SerializeField]
    private bool _isPurchased;
    [SerializeField]
    private bool _isUse;

    [SerializeField]
    private float _price = 0.99f;

    public ItemId Id => _id;
    public float Price => _price;

    public bool Purchased => _isPurchased;

    public bool IsUse => _isUse;

    public void SetPurchased(bool purchased)
    {
        _isPurchased = purchased;
    }

    public void SetUsed(bool used)
    {
        _isUse = used;
    }
}
