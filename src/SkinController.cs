/*
 * Spawns one skin under this object when it wakes, chosen from the serialized skin prefabs by
 * their saved item state. A skin whose saved info is both purchased and in use is picked, and the
 * first entry is the fallback.
 */
using UnityEngine;

public class SkinController : MonoBehaviour
{
    [SerializeField]
    private SkinObject[] _skins;

    private void Awake()
    {
        SetSkin();
    }

    private void SetSkin()
    {
        // The first entry is the fallback, so the array must not be empty.
        SkinObject defaultSkin = _skins[0];
        foreach(SkinObject skin in _skins)
        {
             var info = ItemDataController.GetItemInfo(skin.ItemId);
            // Later matches replace earlier ones, so if several skins are in use the last one in
            // the array wins.
            if (info != null && info.Purchased && info.IsUse) defaultSkin = skin;
        }
        CreatSkin(defaultSkin);
    }

    private void CreatSkin(SkinObject skinObject)
    {
        // After parenting, the copy takes the prefab's local position, rotation and scale relative
        // to this object.
        var skin = Instantiate(skinObject);
        skin.transform.SetParent(transform);
        skin.transform.localPosition = skinObject.transform.localPosition;
        skin.transform.localRotation = skinObject.transform.localRotation;
        skin.transform.localScale = skinObject.transform.localScale;
    }
}
