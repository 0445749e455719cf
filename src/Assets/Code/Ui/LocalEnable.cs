/*
 * Shows only the object for the current language, checked on enable and in OnLocalize; with any
 * other language both objects are hidden, and a missing object is skipped.
 */
using UnityEngine;

public class LocalEnable : MonoBehaviour {
    public GameObject englishObj;
    public GameObject koreanObj;

    void OnEnable()
    {
        UpdateEnabler();
    }

    void OnLocalize()
    {
        UpdateEnabler();
    }

    void UpdateEnabler()
    {
        if(koreanObj != null)
            koreanObj.SetActive(Localization.language == "korean");
        if (englishObj != null)
            englishObj.SetActive(Localization.language == "english");
    }
}
