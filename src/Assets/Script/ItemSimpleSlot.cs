using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemSimpleSlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    public static ItemSimpleSlot itemBeingDragged = null;
    Vector3 startPosition;
    bool isDragging = false;

    public GameObject activator;
    public ItemSlotType slotType;

    public GameObject anchor;
    public Image iconImage;
    public Text countText;

    [HideInNormalInspector]
    public ItemData itemData;

    public void Init(ItemData data)
    {
        itemData = data;
        bool empty = ItemData.IsNullOrEmpty(itemData);
        anchor.SetActive(!empty);
        if (countText != null)
            countText.text = !empty && itemData.overlapCount > 1 ? itemData.overlapCount.ToString() : string.Empty;
        if (!empty)
            iconImage.sprite = itemData.itemSprite.GetSprite();
    }

    public void ButtonActSelectThis()
    {
        if (isDragging || ItemData.IsNullOrEmpty(itemData) || activator == null)
            return;
        activator.SendMessage("ItemSelect", this, SendMessageOptions.DontRequireReceiver);
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (itemBeingDragged != null || ItemData.IsNullOrEmpty(itemData) || activator == null)
            return;
        itemBeingDragged = this;
        startPosition = iconImage.transform.position;
        isDragging = true;
        iconImage.transform.SetParent(GameObject.FindGameObjectWithTag("UIAnchor").transform);
        iconImage.transform.SetAsLastSibling();
        iconImage.transform.localScale = Vector3.one * 1.2f;
        iconImage.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        iconImage.transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        ItemDragCancel();
    }

    public void OnDrop(PointerEventData eventData)
    {
        if (itemBeingDragged == null || itemBeingDragged == this)
            return;
        if (activator != null)
            activator.SendMessage("DropSelect", new ItemSimpleSlot[2] { this, itemBeingDragged }, SendMessageOptions.DontRequireReceiver);
    }

    void OnDisable()
    {
        if (!isDragging)
            return;
        isDragging = false;
        itemBeingDragged = null;
        iconImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
        DCAnimation.AddWaitAnim(iconImage.gameObject, 0.01f, ItemDragCancel, false); // 계층 변경은 비활성화 도중에 할 수 없으므로 한박자 쉽니다.
    }

    public void ItemDragCancel()
    {
        itemBeingDragged = null;
        iconImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
        iconImage.transform.SetParent(anchor.transform);
        iconImage.transform.position = startPosition;
        iconImage.transform.localScale = Vector3.one;
        iconImage.transform.SetSiblingIndex(0);
        isDragging = false;
    }

    static public void DragCacel()
    {
        if (itemBeingDragged == null)
            return;
        itemBeingDragged.ItemDragCancel();
    }
}
