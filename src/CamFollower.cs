/*
 * Keeps the camera at a fixed offset from a point two units from a vehicle's back wheel toward its
 * front wheel, and aims it ahead of that point in x. Init finds the TrainController on layer 8,
 * takes its FrontWheel and BackWheel children and records the camera's direction and distance to
 * that point. Update re-applies them each frame until StopCam, and Continue re-finds the wheels
 * and resumes with the recorded offset.
 */
using UnityEngine;

public class CamFollower : MonoBehaviour {

    public Transform fw;
    public Transform bw;
    private Vector3 inicamdir;
    private float inidist;

    public static CamFollower obj;
    bool stopped;

    void Awake()
    {
        cc = GetComponent<Camera>();

        obj = this;
    }

    void Start()
    {
        if(fw != null)
        {
            Init();
        }
    }
    public void Init()
    {
        TrainController[] search = FindObjectsOfType<TrainController>();
        for (int i = 0; i < search.Length; i++)
        {
            if (search[i].gameObject.layer == 8)
            {
                fw = search[i].transform.FindChild("FrontWheel");
                bw = search[i].transform.FindChild("BackWheel");
            }
        }
            Vector3 dir = (fw.position - bw.position).normalized;
            Vector3 point = bw.position + dir * 2f;

            inicamdir = (point - transform.position).normalized;
            inidist = Vector3.Distance(point, transform.position);

            // Rebuilt from the stored direction and distance, this is the current position, so
            // Init records the offset without moving the camera.
            transform.position = point - inicamdir * inidist;

            vel = transform.position.x;

        stopped = false;
    }

    public void Continue()
    {
        TrainController[] search = FindObjectsOfType<TrainController>();
        for (int i = 0; i < search.Length; i++)
        {
            if (search[i].gameObject.layer == 8)
            {
                fw = search[i].transform.FindChild("FrontWheel");
                bw = search[i].transform.FindChild("BackWheel");
            }
        }
        stopped = false;
    }

    public void StopCam()
    {
        stopped = true;
    }

    void Update ( )
    {
        if(fw == null || bw == null)
        {
            return;
        }

        if (stopped)
            return;
            

        Vector3 maindirfw = (fw.position - bw.position).normalized;
        Vector3 point = bw.position + maindirfw * 2f;
        Vector3 finalpos = point - inicamdir * inidist;
        transform.position = finalpos;

        // The aim point runs ahead in x by 0.3 times the speed when above 5, e.g. 6 units at speed
        // 20, and otherwise by a fixed 3.
        if(_player.rb.velocity.magnitude > 5)
            point.x = (bw.position + maindirfw * 2f).x + _player.rb.velocity.magnitude * 0.3f;
        else
            point.x = (bw.position + maindirfw * 2f).x + 3;
        transform.LookAt(point);
    }

    [SerializeField]
    TrainController _player;
    float vel;
    Camera cc;
}
