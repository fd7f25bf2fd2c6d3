/*
 * Tags a skin prefab with the ItemId whose saved state SkinController checks.
 */
using UnityEngine;

public class SkinObject : MonoBehaviour
{
    [SerializeField]
    private ItemId _itemId;

    public ItemId ItemId => _itemId;
}
