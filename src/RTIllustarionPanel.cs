/*
 * Fills the illustration panel. The first rareKnightCount slots get consecutive hero ids, the rest
 * get id 0, and then each slot draws itself through InitHero.
 */
using UnityEngine;

public class RTIllustarionPanel : MonoBehaviour
{
    public RTSingleIllustration[] items;
    private int rareKnightCount = 5;

    // Use this for initialization
    void Start ()
    {
    }

    public void illustrationBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.showAnimFadeIn(transform);
        this.initIllustrationPanel ();
    }

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }

    public void initIllustrationPanel()
    {
        for (int i = 0; i < items.Length; i++)
        {
            RTSingleIllustration itemInvite = items[i];
            // With rareKnightCount 5, slot 2 gets 10000003, while slot 5 and every later slot are
            // reset to 0.
            itemInvite.itemId = 10000001 + i;
            if (i >= rareKnightCount)
            {
                itemInvite.itemId = 0;
            }

            itemInvite.InitHero();
        }
    }


}
