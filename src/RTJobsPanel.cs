/*
 * Opens the jobs list: it requests a network time check, hides the red dot, and lets each
 * RTSingleJob initialise itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTJobsPanel : MonoBehaviour
{
    public RTSingleJob[] jobs;
    public RTBasicRedDotController reddotController;
    public Transform goldTarget;
    public ScrollRect scrollRect;


    // Use this for initialization
    void Start ()
    {
    }

    public void initJobsPanel()
    {
        PersistentSingleton<RTTimeManager>.Instance.checkRealNetTime(true);
        this.reddotController.hideRedDot();

        foreach (RTSingleJob item in jobs)
        {
            item.initJob();
        }
    }

    public void resetScollViewPosition()
    {
        // Puts the scroll content back at local position zero, which undoes any scrolling offset.
        scrollRect.content.localPosition = new Vector3(0, 0, 0);
    }

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }
    
}
