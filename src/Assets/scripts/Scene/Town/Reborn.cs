/*
 * Shows the first roster character's full-body art and plays the "out" animation when the reborn
 * button is pressed. The button is disabled so it cannot be pressed again until the panel is
 * re-enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reborn : MonoBehaviour {
    public Image charImage;
    public Button rebornButton;
    public Animator anim;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UserData user = DataClass.Instance.userData;
        charImage.sprite = user.charData[0].GetOriginal().fullBodySprite;
        charImage.SetNativeSize();
        rebornButton.interactable = true;
    }

    public void ButtonActReborn()
    {
        rebornButton.interactable = false;
        anim.Play("out", -1, 0);
    }
}
