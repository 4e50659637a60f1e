/*
 * Sets this object's camera to clear only depth when it starts; changeCameraSetting later switches
 * it to clear nothing.
 */
using UnityEngine;

public class ChangeMaskCameraSetting : MonoBehaviour
{

    protected Camera maskCamera;

    // Use this for initialization
    void Start()
    {
        maskCamera = transform.GetComponent<Camera>();
        maskCamera.clearFlags = CameraClearFlags.Depth;

    }

    public void changeCameraSetting()
    {
        maskCamera = transform.GetComponent<Camera>();
        maskCamera.clearFlags = CameraClearFlags.Nothing;
    }
}
