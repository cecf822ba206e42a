/*
 * Keeps a background quad under a parent camera scaled so its x size equals the camera aspect
 * times its z size, and rescales only when the aspect changes.
 */
using UnityEngine;

/// <summary>
/// 相机背景修正
/// 用于背景为CG时，在相机FOV变化时跟随变化
/// </summary>

public class CameraBackground : MonoBehaviour {

    Camera mCamera;

    float xScale;

    float zScale;

    float aspect;

    // Use this for initialization
    void Start () {
        mCamera = gameObject.GetComponentInParent<Camera>();
        xScale = transform.localScale.x;
        zScale = transform.localScale.z;
        aspect = mCamera.aspect;
        // The x scale read above is replaced; for example, aspect 1.5 and z scale 2 give an x
        // scale of 3.
        xScale = aspect * zScale;
        transform.localScale = new Vector3(xScale, 1, zScale);

    }
	
	// Update is called once per frame
	void Update () {
        if (mCamera.aspect != aspect)
        {
            xScale = mCamera.aspect * zScale;
            transform.localScale = new Vector3(xScale, 1, zScale);
            aspect = mCamera.aspect;
        }
    }
}
