using UnityEngine;
using System.Collections.Generic;

public class CharOriginalDataLoader : MonoBehaviour
{
    public CharOriginalData charData;

    private void Awake()
    {
        if (GameObject.FindGameObjectWithTag("StartScene") == null)
        {
            return;
        }
        if (CharOriginalData.dict == null)
        {
            CharOriginalData.dict = new Dictionary<string, CharOriginalData>();
            CharOriginalData.playerableList = new List<CharOriginalData>();
        }

        CharOriginalData.dict.Add(charData.id, charData);
        if (charData.isPlayerable)
        {
            CharOriginalData.playerableList.Add(charData);
        }
    }
}
