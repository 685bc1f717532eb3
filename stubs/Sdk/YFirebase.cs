// Stand-in for the analytics SDK: Init only logs.
using UnityEngine;

public static class YFirebase
{
    public static void Init() => Debug.Log("YFirebase.Init");
}
