/*
 * Swaps the UI Image on this object between a Japanese and a normal sprite. It picks the Japanese
 * sprite only when a Localization instance exists and Localization.language is "japanese". The
 * same check runs on enable, either at once or deferred to the end of the frame, and again in
 * OnLocalize.
 */
using UnityEngine;
using System.Collections;

namespace I2.Loc
{
	
	public class ImageLocalize : MonoBehaviour 
	{

		public Sprite normalSprite;
		public Sprite jpnSprite;
		public Sprite chnSprite;


		public bool startAtEndOfFrame;
		/// <summary>
		/// Found on this GameObject in Awake; if none is found, every update does nothing.
		/// </summary>
		UnityEngine.UI.Image spr;

		#region MonoBehaviour Functions

		void Awake()
		{
			spr = GetComponent<UnityEngine.UI.Image>();
		}

		void OnEnable ()
		{
			// Cancels any deferred update left from an earlier enable, so at most one
			// updateLocalize coroutine applies the sprite.
			StopAllCoroutines();
			
			if (!startAtEndOfFrame)
			{
				if (spr != null) {
					if(Localization.instance != null && !string.IsNullOrEmpty(Localization.language) && Localization.language == "japanese") {
						spr.sprite = jpnSprite;
					} else {
						spr.sprite = normalSprite;
					}

					// SetNativeSize resizes the rect to the new sprite's pixel size; it is skipped
					// when preserveAspect is on, so the image keeps its laid-out size.
					if(!spr.preserveAspect) {
						spr.SetNativeSize();
					}
				}
			}
			else
				StartCoroutine (updateLocalize());
		}

		IEnumerator updateLocalize()
		{
			yield return new WaitForEndOfFrame();

			if (spr != null) {
				if(Localization.instance != null && !string.IsNullOrEmpty(Localization.language) && Localization.language == "japanese") {
					spr.sprite = jpnSprite;
				} else {
					spr.sprite = normalSprite;
				}

				if(!spr.preserveAspect) {
					spr.SetNativeSize();
				}
			}
		}
		#endregion

		void OnLocalize ()
		{
			if (spr != null) {
				if(Localization.instance != null && !string.IsNullOrEmpty(Localization.language) && Localization.language == "japanese") {
					spr.sprite = jpnSprite;
				} else {
					spr.sprite = normalSprite;
				}
				
				if(!spr.preserveAspect) {
					spr.SetNativeSize();
				}
			}
		}
	}
}
