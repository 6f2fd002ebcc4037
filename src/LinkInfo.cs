/*
 * Serializable record of one link: prefab ids that default to -1, its object, body, two hinge
 * joints and widths.
 */
using UnityEngine;

[System.Serializable]
public class LinkInfo {

    public int prefabId = -1;
    public int prefabIdNext = -1;
    public int prefabIdPrev = -1;

    public GameObject obj;

    public float width;
    public float widthHalf;
    public float widthScaled;
    public float widthScaledHalf;

    public float leftBorder;
    public float rightBorder;

    public Rigidbody2D rb2D;

    public HingeJoint2D hingleJoint_1;
    public HingeJoint2D hingleJoint_2;

    /// <summary>
    /// The scaled widths follow only sX: width 2 at sX 1.5 gives 3, and half of that is 1.5. sY
    /// changes only the object's scale.
    /// </summary>
    public void updateScaleAndScaleProps(float sX, float sY) {
        obj.transform.localScale = new Vector3 (sX, sY, 1);
        widthScaled = width * sX;
        widthScaledHalf = widthScaled / 2;
    }

    public bool hingle1_IsActiveAndConnectedTo(Rigidbody2D rb2) {
        return hingleJoint_1.enabled && hingleJoint_1.connectedBody == rb2;
    }

    /// <summary>
    /// Unlike the first hinge check, this one allows a missing second joint.
    /// </summary>
    public bool hingle2_IsExistActiveAndConnectedTo(Rigidbody2D rb2) {
        return hingleJoint_2 != null && hingleJoint_2.enabled && hingleJoint_2.connectedBody == rb2;
    }

}
