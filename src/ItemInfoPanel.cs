/*
 * Set copies the given sprite, name and description into the panel's Image and two text fields,
 * replacing what was shown before.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ItemInfoPanel : MonoBehaviour
{
    [SerializeField] private Image _itemImage;
    [SerializeField] private TextMeshProUGUI _itemName;
    [SerializeField] private TextMeshProUGUI _itemDescription;

    public void Set(Sprite itemSprite, string itemName, string itemDescription)
    {
        _itemImage.sprite = itemSprite;

        _itemName.text = itemName;
        _itemDescription.text = itemDescription;
    }
}
