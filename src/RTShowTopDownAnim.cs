/*
 * Toggles a collapsible panel: each tap flips showState and tweens the viewport's size. A
 * coroutine then swaps the toggle sprite and the red dot partway through. showState starts true,
 * so the first tap collapses the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RTShowTopDownAnim : MonoBehaviour
{
    public Image topDownImg;
    public Sprite[] topdownSps;
    public RectTransform viewport;
    public Transform reddot;
    public bool showState = true;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void TopDownBtnTapped()
    {
        if (showState)
        {
            hideAnim();
        }
        else
        {
            showAnim();
        }
    }

    /// <summary>
    /// Expands to height 100 over 0.15 s, with the sprite and dot changing as the tween ends;
    /// topdownSps needs at least two sprites.
    /// </summary>
    public void showAnim()
    {
        showState = true;
        viewport.DOSizeDelta(new Vector2(0, 100), .15f).SetEase(Ease.OutBack);
        StartCoroutine(IEShowAnim());
    }
    public IEnumerator IEShowAnim()
    {
        yield return new WaitForSeconds(.15f);
        reddot.gameObject.SetActive(false);
        topDownImg.sprite = topdownSps[1];
    }
    /// <summary>
    /// Collapses to height -423, with the swap at 0.075 s, halfway through the tween.
    /// </summary>
    public void hideAnim()
    {
        showState = false;
        viewport.DOSizeDelta(new Vector2(0, -423), .15f).SetEase(Ease.InBack);
        StartCoroutine(IEHideAnim());
    }
    public IEnumerator IEHideAnim()
    {
        yield return new WaitForSeconds(.075f);
        reddot.gameObject.SetActive(true);
        topDownImg.sprite = topdownSps[0];
    }
}
