/*
 * Hides objGPShow, if one is assigned, when this component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class RTGPHelper : MonoBehaviour
{
    public Transform objGPShow;
    public bool isHideObj;

    void Start()
    {
        if (objGPShow != null)
        {
            objGPShow.gameObject.SetActive(false);
        }
    }
}
