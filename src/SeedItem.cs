/*
 * Plain data holder that pairs a GameObject with a float time value.
 */
using UnityEngine;
 
public class SeedItem
{
    public GameObject Obj;
    public float Time;
}
