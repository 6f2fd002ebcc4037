/*
 * Marks a piece of goods as resting when its collider touches _mask layers. On its first contact
 * with dangeMask layers, it spawns a blast effect as a child and removes itself two seconds later.
 */
using UnityEngine;

public class Goods : MonoBehaviour
{
    [SerializeField] LayerMask _mask;
    [SerializeField] LayerMask dangeMask;
    public bool isStay = false;
    bool ischild = false, isDropped;
    [SerializeField] GameObject blastEffect;
    [SerializeField] Collider2D _collider;
    void Start()
    {
    }

    void Update()
    {
        isStay = _collider.IsTouchingLayers(_mask);
        if (_collider.IsTouchingLayers(dangeMask))
        {
            // Later frames of contact return here, so only one effect spawns and only one Destroy
            // is scheduled.
            if (isDropped)
            {
                return;
            }
            Debug.LogError("Goods Fall");
            GameObject blasteffe = Instantiate(blastEffect,transform);
            blasteffe.transform.position = transform.position;
            isDropped = true;
            Destroy(gameObject,2f);
        }
    }
}
