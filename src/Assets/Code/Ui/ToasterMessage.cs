/*
 * Queues toast messages as children of storeAnchor and shows them one at a time under
 * displayAnchor. Each message gets the "pop" animation, its own PopSound, and a one-second wait.
 * No pop starts during the first half second after Awake; messages queued in that time are shown
 * once the wait ends. Instance points to the most recently enabled toaster, which other UI code
 * calls through SetSimpleMessage.
 */
using UnityEngine;
using System.Collections;

public class ToasterMessage : MonoBehaviour 
{
    public static ToasterMessage Instance;
    public Transform storeAnchor;
    public Transform displayAnchor;
    
    public GameObject simpleMsgObj;

    public Animator anim;

    /// <summary>
    /// isPoped is true while PopMessage is showing messages, and waiting is true during the startup
    /// delay; SetObject starts a pop only when both are false.
    /// </summary>
    bool isPoped = false;
    bool waiting = true;
        
    #region Init
    void Awake()
    {
        waiting = true;
        StartCoroutine(WaitTime());
    }

    void OnEnable()
    {
        Instance = this;
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(.5f);
        waiting = false;
        // Messages that arrived during the startup delay were only queued, so the pop loop is
        // started here for them.
        if (storeAnchor.childCount > 0)
        {
            StopAllCoroutines();
            StartCoroutine(PopMessage());
        }
    }
    #endregion

    #region Animation
    public void SetSimpleMessage(string msg, string soundName = "")
    {
        MsgSimpleText o = Instantiate(simpleMsgObj, storeAnchor.position, Quaternion.identity).GetComponent<MsgSimpleText>();
        o.Init(msg, soundName);
        SetObject(o.transform);
    }

    /// <summary>
    /// A new message goes to the end of the queue. If no pop is running, the toaster is activated
    /// and a pop starts; otherwise the running loop reaches it in turn.
    /// </summary>
    public void SetObject(Transform messageObj)
    {
        messageObj.SetParent(storeAnchor);
        messageObj.SetAsLastSibling();
        messageObj.localPosition = Vector3.zero;
        messageObj.localScale = Vector3.one;
        if (!isPoped && !waiting)
        {
            gameObject.SetActive(true);
            StopAllCoroutines();
            StartCoroutine(PopMessage());
        }
    }

    IEnumerator PopMessage()
    {
        // Each pass clears what is displayed and moves the oldest queued message, child 0, to the
        // display anchor. It replays "pop" from the start and waits a second, repeating until the
        // queue is empty.
        while (storeAnchor.childCount > 0)
        {
            transform.SetAsLastSibling();
            //ClearPrefab
            for (int i = displayAnchor.childCount - 1; i >= 0; i--)
            {
                Destroy(displayAnchor.GetChild(i).gameObject);
            }

            //Spawn
            Transform o = storeAnchor.GetChild(0);
            o.SetParent(displayAnchor);
            o.localPosition = Vector3.zero;
            o.localScale = Vector3.one;            
            isPoped = true;
            anim.Play("pop", -1, 0);
            // DontRequireReceiver lets a message without a PopSound method still be shown, without
            // a sound.
            o.SendMessage("PopSound", SendMessageOptions.DontRequireReceiver);
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1));
        }
        // After the queue empties, the last message stays for half a second longer and is then
        // removed.
        isPoped = false;
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(.5f));
        for (int i = displayAnchor.childCount - 1; i >= 0; i--)
        {
            Destroy(displayAnchor.GetChild(i).gameObject);
        }
    }

    #endregion
}
