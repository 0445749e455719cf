/*
 * Shows one party member in a formation grid cell and lets the player drag its portrait onto
 * another cell. Starting a drag lifts the image under the UIAnchor object, makes it follow the
 * pointer, and stores this slot in the shared static charBeingDragged. The cell under the pointer
 * then sends itself and the dragged slot to its activator's DropSelect. CharDragCancel puts the
 * image back under anchor at its start position and clears the shared state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CharFormationSlot : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
    /// <summary>
    /// Shared by every slot and non-null while a drag runs, which stops a second drag from
    /// starting.
    /// </summary>
    public static CharFormationSlot charBeingDragged = null;
    Vector3 startPosition;
    bool isDragging = false;

    public GameObject activator;

    public GameObject anchor;

    public Image charImage;
    public GameObject partyLeaderObj;
    public Text simpleStatText;
    public Text hitRateText;

    public GameObject refreshSelect;

    [HideInNormalInspector]
    public CharData charData;

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (charBeingDragged != null || CharData.IsNullOrEmpty(charData))
            return;
        charBeingDragged = this;
        startPosition = charImage.transform.position;
        isDragging = true;
        // Moving the image under UIAnchor as the last sibling draws it above the other cells.
        // Turning off blocksRaycasts lets the pointer reach the cell underneath, so that cell's
        // OnDrop fires.
        charImage.transform.SetParent(GameObject.FindGameObjectWithTag("UIAnchor").transform);
        charImage.transform.SetAsLastSibling();
        charImage.transform.localScale = Vector3.one * 1.2f;
        charImage.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    void OnEnable()
    {
        charImage.transform.localScale = Vector3.one;
        refreshSelect.SetActive(false);
    }

    public void Init(CharData data)
    {
        charData = data;
        if (charData == null)
        {
            anchor.SetActive(false);
            return;
        }
        anchor.SetActive(true);
        UpdatePage();
    }

    void UpdatePage()
    {
        UserData userData = DataClass.Instance.userData;
        charImage.sprite = charData.GetOriginal().fullBodySprite;
        charImage.SetNativeSize();
        // Only the first entry of the user's character list gets the leader mark.
        partyLeaderObj.SetActive(userData.charData.IndexOf(charData) == 0);
        simpleStatText.text = string.Format("{0} <color=lime>{1}</color> / {2} <color=lime>{3}</color>",
                                       Localization.Get("HP"), charData.finalStat.hp,
                                       Localization.Get("def"), charData.finalStat.def);
        // A rate of 0.85 is shown as "85%".
        hitRateText.text = userData.GetHitRate(charData).ToString("0%");

    }

    public void OnDrop(PointerEventData eventData)
    {
        if (charBeingDragged == null)
            return;

        if (activator != null)
            activator.SendMessage("DropSelect", new CharFormationSlot[2]{this, charBeingDragged}, SendMessageOptions.DontRequireReceiver);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        // Keeps the image 60 units below the pointer.
        charImage.transform.position = Input.mousePosition - Vector3.up * 60f;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isDragging)
            return;
        // The target cell's OnDrop has already run by this point, so the image can go back at once
        // whether or not the drop landed on a cell.
        CharDragCancel();
    }

    public void Refresh()
    {
        refreshSelect.SetActive(true);
    }

    void OnDisable()
    {
        if (isDragging)
        {
            isDragging = false;
            charBeingDragged = null;

            charImage.GetComponent<CanvasGroup>().blocksRaycasts = true;

            DCAnimation.AddWaitAnim(charImage.gameObject, 0.01f, CharDragCancel); //인큐에 넣은 애니메이션의 콜백이 실행된 다음에 시작되지 않도록 한박자 쉽니다.
            return;
        }
    }

    public void CharDragCancel()
    {
        charBeingDragged = null;
        charImage.GetComponent<CanvasGroup>().blocksRaycasts = true;
        charImage.transform.SetParent(anchor.transform);
        charImage.transform.position = startPosition;
        charImage.transform.localScale = Vector3.one;
        charImage.transform.SetSiblingIndex(0);
        isDragging = false;
    }

    static public void DragCacel()
    {
        if (charBeingDragged == null)
            return;
        charBeingDragged.CharDragCancel();
    }
}
