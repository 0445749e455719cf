/*
 * Each frame, hides the content of scroll entries that lie outside this element's area and shows
 * it again when they come back into it.
 */
using UnityEngine;

public class ScrollMemberOpt : MonoBehaviour {
    public Transform anchor;

    RectTransform myRect;
    Vector4 myBound;

    void Awake()
    {
        myRect = this.transform as RectTransform;
        // World bounds stored as (xMin, yMin, xMax, yMax). They are measured once, so later moves
        // or rescaling of this element are not picked up.
        myBound = new Vector4(myRect.rect.xMin * myRect.lossyScale.x + myRect.position.x,
                            myRect.rect.yMin * myRect.lossyScale.y + myRect.position.y,
                            myRect.rect.xMax * myRect.lossyScale.x + myRect.position.x,
                            myRect.rect.yMax * myRect.lossyScale.y + myRect.position.y);
    }

	// Update is called once per frame
	void Update () {
	    for( int i = 0 ; i < anchor.childCount ; i++ )
        {
            RectTransform anchorChild = anchor.GetChild(i) as RectTransform;
            // Entries that are inactive or have no child to toggle are skipped.
            if (!anchorChild.gameObject.activeSelf || anchorChild.childCount <= 0)
                continue;
            Vector4 bound = new Vector4(anchorChild.rect.xMin * anchorChild.lossyScale.x + anchorChild.position.x,
                            anchorChild.rect.yMin * anchorChild.lossyScale.y + anchorChild.position.y,
                            anchorChild.rect.xMax * anchorChild.lossyScale.x + anchorChild.position.x,
                            anchorChild.rect.yMax * anchorChild.lossyScale.y + anchorChild.position.y);
            // Overlap uses strict comparisons: an entry spanning x 100 to 200 against a viewport
            // of 0 to 150 counts as visible, while one that only touches an edge does not.
            bool visible = (bound.z > myBound.x && bound.x < myBound.z && bound.w > myBound.y && bound.y < myBound.w);
            // The first child is switched only when its state has to change.
            if (!visible && anchorChild.GetChild(0).gameObject.activeSelf)
            {
                anchorChild.GetChild(0).gameObject.SetActive(false);
            }
            else if (visible && !anchorChild.GetChild(0).gameObject.activeSelf)
            {
                anchorChild.GetChild(0).gameObject.SetActive(true);
            }

        }
	}
}
