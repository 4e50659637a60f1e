/*
 * Hides objIOSShow, if one is assigned, when this component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTIOSHelper : MonoBehaviour
{
    public Transform objIOSShow;
    public bool isHideObj;

    void Start()
    {
        if (objIOSShow != null)
        {
            objIOSShow.gameObject.SetActive(false);
        }
    }
}
