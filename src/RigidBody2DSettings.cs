/*
 * Serializable rigidbody values with defaults; the default breakDistanceSqrt of 9 is the default
 * breakDistance of 3, squared.
 */
using UnityEngine;

[System.Serializable]
public class RigidBody2DSettings {

    public float linearDrag;
    public float mass = 1;
    public float angularDrag = 0.05f;
    public float grav = 1;
    public float breakDistance = 3;
    public float breakDistanceSqrt = 9;
}
