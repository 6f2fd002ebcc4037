/*
 * Eases the camera toward a target plus an offset each physics step, and eases it toward a fixed
 * rotation. GoodsCreator changes both offsets through Instance.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public static Follow Instance;
    [SerializeField] public Transform _target;
    [SerializeField] public Vector3 posDamp;
    [SerializeField] public Vector3 _rotationDamp;
    [HideInInspector]
    public bool follow = true;

    void Awake ()
    {
        Instance = this;
    }
    
    void FixedUpdate ()
    {
        if (_target == null || !follow)
        {
            return;
        }

        // In FixedUpdate, deltaTime is the fixed step, so at 0.02 each step covers a tenth of the
        // remaining distance.
        transform.position = Vector3.Lerp(transform.position, _target.position + posDamp, Time.deltaTime * 5);
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, _rotationDamp, Time.deltaTime * 5);
    }

    public void StopCam()
    {
        follow = false;
    }
}
