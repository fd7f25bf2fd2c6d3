/*
 * An inventory slot button that shows an item's icon and raises OnClick with that item; Init must
 * run before any click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InventoryItem : MonoBehaviour
{
    private Button _btn;
    private Image _img;
    
    private Item _item;
    public Item Item => _item;
    
    public event Action<Item> OnClick;

    private void Click()
    {
        OnClick?.Invoke(_item);
    }

    public void Init(Item item)
    {
        _btn = GetComponent<Button>();
        _img = GetComponent<Image>();
        
        _item = item;

        _img.sprite = item.Icon;
        
        _btn.onClick.AddListener(Click);
    }
}
