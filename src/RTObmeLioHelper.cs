/*
 * Sets up UI for the OBMELIO channel at start: shows objObmeLioShow, swaps this Image's sprite for
 * replaceSp, and deactivates this object when isHideObj is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTObmeLioHelper : MonoBehaviour {

    public Transform objObmeLioShow;
    public bool isHideObj;
    public Sprite replaceSp;

    void Start () {

        // Only the OBMELIO channel shows objObmeLioShow and gets the sprite swap. Other channels
        // hide it.
        if (PersistentSingleton<SDGameManager>.Instance.channelType == SDConstants.ChannelType.OBMELIO)
        {
            // Deactivating this object does not end this Start call, so the sprite swap and show
            // below still run.
            if (isHideObj)
            {
                gameObject.SetActive(false);
            }
	        Image img = transform.GetComponent<Image>();
            if (img != null && replaceSp != null)
            {
                img.sprite = replaceSp;
            }
            if (objObmeLioShow != null)
            {
                objObmeLioShow.gameObject.SetActive(true);
            }
        }
        else
        {
            if (objObmeLioShow != null)
            {
                objObmeLioShow.gameObject.SetActive(false);
            }
        }
	}
}
