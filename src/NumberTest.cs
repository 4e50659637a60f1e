/*
 * Runs the Number type's arithmetic with float operands and writes the operands and results to the
 * Unity console. Start and BtnTapped both run TestNumber, which parses strNumber1 into a Number
 * and multiplies it by strNumber3. TestMuli and TestMod apply a fixed set of multipliers and
 * divisors to the same parsed value.
 */
using UnityEngine;

public class NumberTest : MonoBehaviour
{
    void Start()
    {
        TestNumber();

    }

    /// <summary>
    /// Unity serializes public fields, so values set in the Inspector replace these defaults before
    /// Start runs. Each test parses strNumber1 afresh with the Number constructor.
    /// </summary>
    public string strNumber1 = "12345";
    public string strNumber2 = "654321";
    /// <summary>
    /// This float is the multiplier TestNumber uses; with the defaults it computes 12345 times 10.
    /// </summary>
    public float strNumber3 = 10f;


    /// <summary>
    /// Reruns TestNumber, so field values edited at runtime take effect without restarting the
    /// scene.
    /// </summary>
    public void BtnTapped()
    {
        TestNumber();
    }

    public void TestNumber()
    {
        Number num1 = new Number(strNumber1);
        Number num3 = num1 * strNumber3;

        Debug.Log("==================================================================");
        Debug.Log(num1.ToString() + "*" + strNumber3 + "=" + num3.ToString());
        Debug.Log("==================================================================");
    }

    public void TestMuli()
    {
        Number num1 = new Number(strNumber1);
        // The multipliers run from below one to several orders of magnitude above it, so the same
        // base value is both scaled down and scaled up.
        Number num3 = num1*0.3f;
        Number num4 = num1*0.7f;
        Number num5 = num1*1.2f;
        Number num6 = num1*1.8f;
        Number num7 = num1*3.3f;
        Number num8 = num1*3.8f;
        Number num9 = num1*88.8f;
        Number num10 = num1*888.8f;
        Number num11 = num1*8888.8f;

        Debug.Log("======Number1:" + num1);
        Debug.Log("======Number3:" + num3);
        Debug.Log("======Number4:" + num4);
        Debug.Log("======Number5:" + num5);
        Debug.Log("======Number6:" + num6);
        Debug.Log("======Number7:" + num7);
        Debug.Log("======Number8:" + num8);
        Debug.Log("======Number9:" + num9);
        Debug.Log("======Number10:" + num10);
        Debug.Log("======Number11:" + num11);

        Debug.Log("==================================================================");
    }

    public void TestMod()
    {
        Number num1 = new Number(strNumber1);
        // Each divisor is about ten times the one before it, so the quotients shrink steadily;
        // with the default 12345, the result falls below one from the 77777 divisor on.
        Number num3 = num1 / 7f;
        Number num4 = num1 / 17f;
        Number num5 = num1 / 77f;
        Number num6 = num1 / 777f;
        Number num7 = num1 / 7777f;
        Number num8 = num1 / 77777f;
        Number num9 = num1 / 777777f;
        Number num10 = num1 / 7777777f;
        Number num11 = num1 / 77777777f;

        Debug.Log("======Number1:" + num1);
        Debug.Log("======Number3:" + num3);
        Debug.Log("======Number4:" + num4);
        Debug.Log("======Number5:" + num5);
        Debug.Log("======Number6:" + num6);
        Debug.Log("======Number7:" + num7);
        Debug.Log("======Number8:" + num8);
        Debug.Log("======Number9:" + num9);
        Debug.Log("======Number10:" + num10);
        Debug.Log("======Number11:" + num11);

        Debug.Log("==================================================================");
    }
}
