/*
 * Inspector-filled list of animation curves with a static lookup by CurveType through the
 * singleton instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
[Serializable]
public class CurveItem
{
    public AnimationCurve Curve;
    public CurveType Type;
}
 
public class CurvesHolder : Singleton<CurvesHolder>
{
    public List<CurveItem> Curves;
 
    public static AnimationCurve GetCurve(CurveType type)
    {
        // If types repeat, the first entry wins; if none matches, the result is null.
        var curve = Singleton<CurvesHolder>.Instance.Curves.FirstOrDefault(x => x.Type == type);
 
        return curve == null ? null : curve.Curve;
    }
}
