/*
 * Shows the result of a ten-hero hire. Each of ten page items is filled with an owned hero looked
 * up by hashcode, and each level-5 hero gets a highlight that IEShowAnim reveals one second later.
 * initKnights redraws the same ten items from the hashcodes they already hold.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class RTHireTenPanel : MonoBehaviour
{
    public SDPageController pageController;

    public Transform[] lightsAnim;

	// Use this for initialization
	void Start ()
    {
		
	}

    public void initTenKnights(List<int> knights)
    {
        // All ten highlights are hidden first so none stays lit from an earlier hire. lightsAnim,
        // knights and pageController.items each need at least ten entries.
        for (int i = 0; i < 10; i++)
        {
            lightsAnim[i].gameObject.SetActive(false);
        }

        for (int i=0; i<10; i++)
        {
            GameDataEditor.GDEHeroData hero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(knights[i]);
            pageController.items[i].InitBattleHero(hero);
            if(hero.lv == 5)
                StartCoroutine(IEShowAnim(lightsAnim[i]));
        }
    }

    public void initKnights()
    {
        for (int i=0; i<10; i++)
        {
            GameDataEditor.GDEHeroData hero = PersistentSingleton<SDDataManager>.Instance.GetHeroOwnedByHashcode(pageController.items[i].itemHashcode);
            pageController.items[i].InitBattleHero(hero);
        }
    }

    public IEnumerator IEShowAnim(Transform trans)
    {
        yield return new WaitForSeconds(1.0f);
        trans.gameObject.SetActive(true);
    }

    public void closeBtnTapped()
    {
        PersistentSingleton<UIEffectManager>.Instance.hideAnimFadeOut(transform);
    }
}
