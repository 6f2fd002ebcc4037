using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chain of links hinged one to the next between body A and body B, built at Start from the link prefabs
/// that chainMode picks. A coil speed winds that end in (positive: the end link shrinks and is removed when
/// gone) or lets it out (negative, up to the link's full width).
/// </summary>
public class Chain : MonoBehaviour
{
    public Rigidbody2D bodyA;
    public Rigidbody2D bodyB;
    /// <summary>
    /// Each link prefab has a BoxCollider2D whose width is the link's width.
    /// </summary>
    public GameObject[] linkPrefabs;
    public ChainMode chainMode;
    public RigidBody2DSettings rigidBodySettings = new RigidBody2DSettings();
    public float coilASpeed;
    public float coilBSpeed;
    public List<LinkInfo> links = new List<LinkInfo>();
    int queueIndex;

    void Start()
    {
        Vector3 start = bodyA.transform.position;
        Vector3 dir = (bodyB.transform.position - start).normalized;
        Quaternion rotation = Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, Vector3.forward);
        float length = Vector3.Distance(start, bodyB.transform.position);
        Rigidbody2D previous = bodyA;
        Vector2 previousAnchor = Vector2.zero;
        for (float covered = 0; covered < length;)
        {
            LinkInfo link = CreateLink(PickPrefab(), start + dir * covered, rotation);
            link.hingleJoint_1 = Hinge(link, previous, new Vector2(-link.widthHalf, 0), previousAnchor);
            previous = link.rb2D;
            previousAnchor = new Vector2(link.widthHalf, 0);
            covered += link.width;
        }
        LinkInfo last = links[links.Count - 1];
        last.hingleJoint_2 = Hinge(last, bodyB, new Vector2(last.widthHalf, 0), Vector2.zero);
    }

    int PickPrefab()
    {
        switch (chainMode)
        {
            case ChainMode.Queue:
                return queueIndex++ % linkPrefabs.Length;
            case ChainMode.Random:
                return Random.Range(0, linkPrefabs.Length);
            default:
                return 0;
        }
    }

    LinkInfo CreateLink(int prefabId, Vector3 leftEnd, Quaternion rotation)
    {
        LinkInfo link = new LinkInfo();
        link.prefabId = prefabId;
        link.width = linkPrefabs[prefabId].GetComponent<BoxCollider2D>().size.x;
        link.widthHalf = link.width / 2;
        link.obj = Instantiate(linkPrefabs[prefabId], leftEnd + rotation * Vector3.right * link.widthHalf, rotation, transform);
        link.updateScaleAndScaleProps(1, 1);
        link.rb2D = link.obj.GetComponent<Rigidbody2D>();
        if (link.rb2D == null)
        {
            link.rb2D = link.obj.AddComponent<Rigidbody2D>();
        }
        link.rb2D.drag = rigidBodySettings.linearDrag;
        link.rb2D.mass = rigidBodySettings.mass;
        link.rb2D.angularDrag = rigidBodySettings.angularDrag;
        link.rb2D.gravityScale = rigidBodySettings.grav;
        link.obj.AddComponent<Link>().removeMeFromList = RemoveLink;
        links.Add(link);
        return link;
    }

    HingeJoint2D Hinge(LinkInfo link, Rigidbody2D body, Vector2 anchor, Vector2 connectedAnchor)
    {
        HingeJoint2D joint = link.obj.AddComponent<HingeJoint2D>();
        joint.connectedBody = body;
        joint.anchor = anchor;
        joint.connectedAnchor = connectedAnchor;
        return joint;
    }

    void RemoveLink(GameObject obj)
    {
        links.RemoveAll(link => ReferenceEquals(link.obj, obj));
    }

    public void snapOffA()
    {
        foreach (LinkInfo link in links)
        {
            if (link.hingle1_IsActiveAndConnectedTo(bodyA))
            {
                link.hingleJoint_1.enabled = false;
            }
        }
    }

    public void snapOffB()
    {
        foreach (LinkInfo link in links)
        {
            if (link.hingle2_IsExistActiveAndConnectedTo(bodyB))
            {
                link.hingleJoint_2.enabled = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (coilASpeed != 0 && links.Count > 0)
        {
            Coil(0, coilASpeed);
        }
        if (coilBSpeed != 0 && links.Count > 0)
        {
            Coil(links.Count - 1, coilBSpeed);
        }
        foreach (LinkInfo link in links)
        {
            BreakIfStretched(link.hingleJoint_1);
            BreakIfStretched(link.hingleJoint_2);
        }
    }

    /// <summary>
    /// A link wound in to nothing is destroyed and its neighbour takes its place at that end.
    /// </summary>
    void Coil(int index, float speed)
    {
        LinkInfo link = links[index];
        float widthScaled = Mathf.Min(link.widthScaled - speed * Time.deltaTime, link.width);
        if (widthScaled > 0)
        {
            link.updateScaleAndScaleProps(widthScaled / link.width, 1);
            return;
        }
        links.RemoveAt(index);
        Destroy(link.obj);
        if (links.Count == 0)
        {
            return;
        }
        if (index == 0 && link.hingle1_IsActiveAndConnectedTo(bodyA))
        {
            links[0].hingleJoint_1.connectedBody = bodyA;
            links[0].hingleJoint_1.connectedAnchor = Vector2.zero;
        }
        else if (index > 0 && link.hingle2_IsExistActiveAndConnectedTo(bodyB))
        {
            LinkInfo last = links[links.Count - 1];
            last.hingleJoint_2 = Hinge(last, bodyB, new Vector2(last.widthHalf, 0), Vector2.zero);
        }
    }

    void BreakIfStretched(HingeJoint2D joint)
    {
        if (joint == null || !joint.enabled || joint.connectedBody == null)
        {
            return;
        }
        Vector3 anchor = joint.transform.TransformPoint(joint.anchor);
        Vector3 connected = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);
        if ((anchor - connected).sqrMagnitude > rigidBodySettings.breakDistanceSqrt)
        {
            joint.enabled = false;
            Debug.Log("Chain joint broke on " + joint.name);
        }
    }
}
