/*
 * Fades a dialog layer in and out through its CanvasGroup using DOTween; a null dialogLayer makes
 * both methods do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RTHomeUIController : MonoBehaviour
{
    public SLDialogManager dialogLayer;
    public static RTHomeUIController Instance;

    void Start()
    {
        // Instance is assigned only in Start, so it stays null until the first controller has
        // started.
        Instance = this;
    }

    public void ShowDialogLayer()
    {
        if(this.dialogLayer != null)
        {
            this.dialogLayer.gameObject.SetActive(true);
            // Alpha is forced to 0 so the one-second fade always starts from transparent. Input is
            // enabled at once, not after the fade.
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().interactable = true;
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().DOFade(1, 1f);
        }
    }

    public void HideDialogLayer()
    {
        if (this.dialogLayer != null)
        {
            // Input is turned off before the 0.3-second fade starts, so taps during the fade-out
            // don't reach the layer.
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().interactable = false;
            this.dialogLayer.gameObject.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() => {
                this.dialogLayer.gameObject.SetActive(true);
            });
        }
    }
}
