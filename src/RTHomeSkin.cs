/*
 * Tints the home screen's building images and shows one of five groups of chicken decorations,
 * driven by a dimension number. changeSkinByDimension gives all six images the same alpha and
 * hides every transform in chickens. It then passes an index from SDDataManager.Rand to
 * showChikenGroup, which maps it onto a group to activate. TestHomeSkin steps the dimension up by
 * one per call, starting from testIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTHomeSkin : MonoBehaviour
{

    public Image imgBg;
    public Image imgTower;
    public Image imgSend;
    public Image imgStore;
    public Image imgKnights;
    public Image imgWeaponshop;

    public Sprite[] spBackgrounds;
    public Sprite[] spTowers;
    public Sprite[] spSends;
    public Sprite[] spStores;
    public Sprite[] spKnights;
    public Sprite[] spWeaponshops;

    public Transform[] chickens;
    public Transform[] chickensGroup1;
    public Transform[] chickensGroup2;
    public Transform[] chickensGroup3;
    public Transform[] chickensGroup4;
    public Transform[] chickensGroup5;

    private int testIndex = 1;


    void Start()
    {
        this.changeSkin();
    }

    public void changeSkin()
    {
    }


    public void changeSkinByDimension(int d)
    {
        Debug.Log("DANA====dimension:" + d);
        // Dimension 0 leaves the images and chickens exactly as they are.
        if (d == 0)
            return;
        
        // Alpha grows by 15 per dimension and is capped at 255: d = 4 gives 60, d = 17 reaches
        // 255, and any higher d stays at 255.
        int alpha = Mathf.Min(d*15,255);
        this.imgBg.color = new Color32(255,255,255, (byte)alpha);
        this.imgTower.color = new Color32(255, 255, 255, (byte)alpha);
        this.imgSend.color = new Color32(255, 255, 255, (byte)alpha);
        this.imgStore.color = new Color32(255, 255, 255, (byte)alpha);
        this.imgKnights.color = new Color32(255, 255, 255, (byte)alpha);
        this.imgWeaponshop.color = new Color32(255, 255, 255, (byte)alpha);


        // Every chicken is hidden first, so the group activated below is the only one newly shown.
        foreach (Transform trans in this.chickens)
        {
            trans.gameObject.SetActive(false);
        }

        int index = SDDataManager.Rand(0, 5, d, 0);
        this.showChikenGroup(index);
    }

    public void showChikenGroup(int index)
    {
        // Folds any non-negative index into 1..5, so 7 becomes 3. A negative index yields 0 or
        // less, matches no group, and nothing is shown.
        index = index % 5 + 1;
        if (index == 1)
        {
            foreach (Transform trans in this.chickensGroup1)
            {
                trans.gameObject.SetActive(true);
            }
        }
        else if (index == 2)
        {
            foreach (Transform trans in this.chickensGroup2)
            {
                trans.gameObject.SetActive(true);
            }
        }
        else if (index == 3)
        {
            foreach (Transform trans in this.chickensGroup3)
            {
                trans.gameObject.SetActive(true);
            }
        }
        else if (index == 4)
        {
            foreach (Transform trans in this.chickensGroup4)
            {
                trans.gameObject.SetActive(true);
            }
        }
        else if (index == 5)
        {
            foreach (Transform trans in this.chickensGroup5)
            {
                trans.gameObject.SetActive(true);
            }
        }

    }
    public void TestHomeSkin()
    {
        this.changeSkinByDimension(this.testIndex);
        testIndex = this.testIndex + 1;
    }
}
