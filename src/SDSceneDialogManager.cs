/*
 * Plays a sequence of dialog entries in a UI box: ShowDialogs stores the list and callbacks and
 * starts IEShowDialog for the first entry, which fades text in, types the content and sets the
 * speaker portrait. Only after that coroutine finishes does DialogButtoTapped accept a tap, which
 * fires the per-entry end callback and event, then either starts the next entry or calls the
 * dialog-end callback. canJumpToNextDialog is the gate the two share, keeping taps during an
 * animation from skipping entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using I2.Loc;

/// <summary>
/// One line of dialog; title is both the shown speaker text and the key getCharacterImage uses to
/// pick the portrait.
/// </summary>
[Serializable]
public class SLSceneDialog_Dialog
{
    // string like : dialog image ID
    public string title;
    // string like : dialog detail
    public string content;
    // Normal Dialog == false, EndingDialog == true
    public bool isEndDialog = false;

    /// <summary>
    /// Invoked when the player taps past this entry; entries created with new in code leave it
    /// null.
    /// </summary>
    public UnityEngine.Events.UnityEvent endingTriggerEvent;
    public bool isDirectionInTheLeft = true;
    public bool showHeadImage = true;

}

public class SLDialogManager : MonoBehaviour
{
	public CanvasGroup dialogBoxCanvasGroup;


	public Text title;


	public Text content;

	public Image indicator;

	public Button confirmButton;

    // Left or Right Person Image
    public Image headImageLeft;
    public Image headImageRight;

    // check if it's direction left or right
    public Transform backgroundImg;

    Action<SLDialogManager, int> _singleTextEndEvent;

    Action<SLDialogManager, int> _singleTextStartEvent;

    Action<SLDialogManager> _dialogEndEvent;

    // Dialog storage, considering caching with dialogName
    List<SLSceneDialog_Dialog> _dialogs;
    string _dialogName;


    private int currentTextIndex;
    private bool canJumpToNextDialog;
    private bool isDirectionInLeft;

    // headIndex : 0:xx1, 1:xx2, 2:xx3, 3:xx4, 4:xx5
    public Sprite[] characterImage;

    /// <summary>
    /// Scales the fade durations only, e.g. a 0.3 s fade becomes 0.075 s; the 0.5 s typing and the
    /// 0.55 s pause are not scaled.
    /// </summary>
    private float ratio = 0.25f;

    //--
    private void Start()
	{
		
	}
	private void Update()
    {
	}
    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }

    public void OnGameControllerFocus()
    {
    }
    public void OnGameControllerLostFocus()
    {
    }

    // dialog show
    public void ShowDialogs(List<SLSceneDialog_Dialog> ds, string dsName, Action<SLDialogManager, int> singleStart, Action<SLDialogManager, int> singleEnd, Action<SLDialogManager> dialogEnd)
    {
        _dialogs = ds;

        _dialogName = dsName;

        this.currentTextIndex = 0;

		// Reads ds[0], so the list must hold at least one entry.
		ShowCharacterImageLeftOrRight(ds[0].showHeadImage, ds[0].isDirectionInTheLeft, ds[0].title);

        this._singleTextStartEvent = singleStart;
        this._singleTextEndEvent = singleEnd;
        this._dialogEndEvent = dialogEnd;
        this.title.color = new Color(1, 1, 1, 0);
        this.content.color = new Color(1, 1, 1, 0);
        this.indicator.color = new Color(1, 1, 1, 0);


        this.StartCoroutine(this.IEShowDialog(0));
    }

    public void ShowCharacterImageLeftOrRight(bool showHeadImage, bool isDirectionInLeft, string name)
    {
        if(showHeadImage == false)
        {
            headImageLeft.gameObject.SetActive(false);
            headImageRight.gameObject.SetActive(false);
        
            return;
        }

        if(isDirectionInLeft)
        {
            headImageLeft.gameObject.SetActive(true);

            headImageLeft.sprite = getCharacterImage(name);

            headImageRight.gameObject.SetActive(false);

            backgroundImg.localScale = new Vector3(1,1,1);
        }
        else
        {

            headImageLeft.gameObject.SetActive(false);

            headImageRight.gameObject.SetActive(true);

            headImageRight.sprite = getCharacterImage(name);

            // Mirroring the background on x flips the box to face the right-hand speaker.
            backgroundImg.localScale = new Vector3(-1,1,1);


        }
    }

    public Sprite getCharacterImage(string name)
    {
        Sprite spriteTemp = null;
        // Names xx1 to xx5 pick sprites 0 to 4; any other title, including an empty one, falls
        // back to sprite 0, so characterImage needs five entries when all names are used.
        switch (name)
        {
            case "xx1":
                spriteTemp = characterImage[0];
                break;
            case "xx2":
                spriteTemp = characterImage[1];
                break;
            case "xx3":
                spriteTemp = characterImage[2];
                break;
            case "xx4":
                spriteTemp = characterImage[3];
                break;
            case "xx5":
                spriteTemp = characterImage[4];
                break;
            default:
                spriteTemp = characterImage[0];
                break;

        }
        return spriteTemp;
    }



    public void DialogButtoTapped()
    {
        Debug.Log("DialogButtoTapped");
        if (!this.canJumpToNextDialog)
        {

            return;
        }

        // Cleared first so a second tap during the next entry's animation is ignored.
        this.canJumpToNextDialog = false;

        var dialog = this._dialogs[this.currentTextIndex];

        if(this._singleTextEndEvent != null)
        {
            this._singleTextEndEvent(this, this.currentTextIndex);

        }

        if(dialog.endingTriggerEvent != null)
        {
            // After every dialog triggering
            dialog.endingTriggerEvent.Invoke();
        }

        this.currentTextIndex++;
        // An entry marked isEndDialog ends the sequence even when more entries follow it.
        if(this.currentTextIndex >= this._dialogs.Count || dialog.isEndDialog)
        {
            // If its' Ending dialog, then trigger dialogEnd event.
            if (this._dialogEndEvent != null)
            {
                this._dialogEndEvent(this);

            }
            return;
        }

        this.StartCoroutine(this.IEShowDialog(this.currentTextIndex));
    }

    public IEnumerator IEShowDialog(int index)
    {
        // The first entry just waits with everything transparent; later ones fade the previous
        // text out first.
        if(index == 0)
        {
            this.title.color = new Color(1, 1, 1, 0);
            this.content.color = new Color(1, 1, 1, 0);
            this.indicator.color = new Color(1, 1, 1, 0);

            yield return new WaitForSeconds(0.5f*ratio);
            
        }
        else
        {
            this.title.DOFade(0, 0.3f*ratio);
            this.content.DOFade(0, 0.3f*ratio);
            this.indicator.DOFade(0, 0.3f*ratio);
            yield return new WaitForSeconds(0.3f*ratio);

        }

        this.currentTextIndex = index;

        if(this._singleTextStartEvent != null)
        {
            this._singleTextStartEvent(this, this.currentTextIndex);

        }


        var dialog = this._dialogs[index];
		ShowCharacterImageLeftOrRight(dialog.showHeadImage, dialog.isDirectionInTheLeft, dialog.title);

		this.title.text = dialog.title;
        this.content.text = string.Empty;
        // Text is typed out over 0.5 s starting from empty; the true argument lets rich-text tags
        // through.
        content.DOText(SDGameManager.GetTranslation(dialog.content), 0.5f, true);
        // An empty title, such as one from NULL in createADialog, stays transparent and skips its
        // wait.
        if (this.title.text.Length > 0)
        {
            this.title.DOFade(1, 0.2f*ratio);
            yield return new WaitForSeconds(0.2f*ratio);

        }
        this.content.DOFade(1, 0.3f*ratio);
        // Example with a title on entry 1: 0.075 + 0.05 + 0.55 = 0.675 s pass before taps are
        // accepted.
        yield return new WaitForSeconds(0.55f);
        this.indicator.DOFade(1, 0.2f*ratio);


        this.canJumpToNextDialog = true;
    }


}
