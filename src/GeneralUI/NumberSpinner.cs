/*
 * Shows one decimal digit of a number and lets the player step it up or down, wrapping 9 to 0 and
 * 0 to 9. It then reports the new digit to the activator object through its SpinnerUpdate.
 * currentUnit picks the digit position: 0 for ones, 1 for tens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NumberSpinner : MonoBehaviour {
    public GameObject activator;
    public Animator anim;
    public Text displayText;

    public int currentUnit;

    [HideInNormalInspector]
    public int currentNum;

    void OnEnable() {
        StopAllCoroutines ();
        if (DataClass.Instance == null) {
            return;
        }
    }

    public void Init(int num) {
        StopAllCoroutines ();

        int tempUnit = (int)Mathf.Pow (10, currentUnit);
        // With num 375 and currentUnit 1, 375 / 10 = 37, and 37 % 10 gives 7.
        int tempNum = num / tempUnit;
        currentNum = tempNum % 10;
        displayText.text = currentNum.ToString ();
    }

    public void ButtonAct_Up() {
        // The old digit stays on screen while the animation plays; UpdateNumber swaps in the new
        // one after 0.1 seconds.
        displayText.text = currentNum.ToString ();
        currentNum++;
        if (currentNum > 9) {
            currentNum = 0;

        }
        anim.Play ("up", -1, 0);
        // Cancelling the pending update means quick repeated presses report only the last digit.
        StopAllCoroutines ();
        StartCoroutine (UpdateNumber ());
    }

    public void ButtonAct_Down() {
        displayText.text = currentNum.ToString ();
        currentNum--;
        if (currentNum < 0) {
            currentNum = 9;
        }
        anim.Play ("down", -1, 0);
        StopAllCoroutines ();
        StartCoroutine (UpdateNumber ());
    }

    IEnumerator UpdateNumber() {
        yield return new WaitForSeconds(0.1f);
    
        displayText.text = currentNum.ToString ();
        activator.SendMessage ("SpinnerUpdate", this);
    }
}
