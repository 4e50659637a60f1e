/*
 * Animates an Image's material by setting its _Mask texture to the next entry of mask every
 * timeScale seconds, wrapping back to the start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class maskController : MonoBehaviour {

    private int index = 0;
    public Texture[] mask;

    private float timeInterval = 0.13f;//origin var
    public float timeScale = 0.13f;

    public Image img;

    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        Cycle();
	}

    public void Cycle() {
        if (timeInterval > 0.0f)
        {
            timeInterval -= Time.deltaTime;
        }
        else
        {
            // Increments, then wraps: with 4 masks, index 3 goes to 0. The first swap shows
            // mask[1].
            index = (++index) % mask.Length;
            img.material.SetTexture("_Mask", mask[index]);
            timeInterval = timeScale;
        }
        
    }
}
