/*
 * Picks the I2 Localization language on Awake from SDGameManager flags and the device language,
 * then reapplies it one second later through updateLanguage. Later checks override earlier ones,
 * so the order of the flag tests in each method decides the result.
 */
using System;
using UnityEngine;
using I2.Loc;

public class RTSetupLanguage : MonoBehaviour
{
    private void Awake()
    {
        SetupLanguage();
    }

    /// <summary>
    /// With DEBUG_CN_VERSION, Chinese or simplified Chinese devices get simplified and traditional
    /// Chinese devices get traditional. Other devices get English, and a native bridge answer of
    /// "ct" then forces traditional. Without that flag the language is English. DEBUG_TEST_TCN then
    /// forces traditional and DEBUG_CN_VERSION_ONLY forces simplified, the latter winning when both
    /// are set.
    /// </summary>
    public void SetupLanguage()
    {
        if (SDGameManager.Instance.DEBUG_CN_VERSION)
        {
            string roVer = RONativeBridge.Instance.CallFromUnity("systemLanguage", String.Empty);
            if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified)
            {
                LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
                if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
                {
                    LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
                }
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
            } else
            {
                LocalizationManager.CurrentLanguage = "English";
            }
            if (roVer == "ct")
            {
                LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
            }
        }
        if (!SDGameManager.Instance.DEBUG_CN_VERSION)
        {
            LocalizationManager.CurrentLanguage = "English";
            Debug.Log("Current Language:" + LocalizationManager.CurrentLanguage);
        }
        if (SDGameManager.Instance.DEBUG_TEST_TCN)
        {
            setAsCNT();
        }
        if (SDGameManager.Instance.DEBUG_CN_VERSION_ONLY)
        {
            setAsCN();
        }

        // The re-run repeats the choice through the setAs methods but has no DEBUG_CN_VERSION_ONLY
        // step, so with DEBUG_TEST_TCN set it ends on traditional.
        Invoke("updateLanguage", 1);
    }
    public void updateLanguage()
    {
        if (SDGameManager.Instance.DEBUG_CN_VERSION)
        {
            if (LocalizationManager.CurrentLanguage == "Chinese (Simplified)")
            {
                setAsCN();
            }
            else if (LocalizationManager.CurrentLanguage == "Chinese (Traditional)")
            {
                setAsCNT();
            }
            else if (LocalizationManager.CurrentLanguage == "English")
            {
                setAsEN();
            }
        }
        if (!SDGameManager.Instance.DEBUG_CN_VERSION)
        {
            setAsEN();
        }
        if (SDGameManager.Instance.DEBUG_TEST_TCN)
        {
            setAsCNT();
        }
    }

    public void setAsCN()
    {
        LocalizationManager.CurrentLanguage = "Chinese (Simplified)";
        Debug.Log("Current Language:" + LocalizationManager.CurrentLanguage);
    }
    public void setAsEN()
    {
        LocalizationManager.CurrentLanguage = "English";
        Debug.Log("Current Language:" + LocalizationManager.CurrentLanguage);
    }
    public void setAsCNT()
    {
        LocalizationManager.CurrentLanguage = "Chinese (Traditional)";
        Debug.Log("Current Language:" + LocalizationManager.CurrentLanguage);
    }
}
