/*
 * Carries the two objects in a collision and Unity's collision data.
 */
using UnityEngine;

public class CollisionDamageArgs
{
    public GameObject a;
    public GameObject b;
    public Collision collision;
}
