/*
 * Settings enums for curves: continuity, loop behaviour and tangent kind, each defaulting to its
 * first member.
 */
using UnityEngine;
namespace ZalmeRa
{
    public enum CurveContinuity {
        Smooth,
        Step,
    }
    public enum CurveLoopType {
        Constant,
        Cycle,
        CycleOffset,
        Oscillate,
        Linear,
    }
    public enum CurveTangent {
        Flat,
        Linear,
        Smooth
    }
}
