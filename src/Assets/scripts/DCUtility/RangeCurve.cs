using UnityEngine;

/// <summary>
/// Random value between two curves sampled at the same position.
/// </summary>
[System.Serializable]
public class RangeCurve {
    public AnimationCurve minRange;
    public AnimationCurve maxRange;
    public RangeCurve() { }

    /// <summary>
    /// function for randomaize range how much the distance from end.
    /// </summary>
    /// <returns>The evaluate.</returns>
    /// <param name="pos">Position. [0 ~ 1]</param>
    public float RangeEvaluate(float pos) {
        // If minRange gives 0.2 and maxRange gives 0.6 at pos, the result lies in [0.2, 0.6].
        return Random.Range(minRange.Evaluate(pos), maxRange.Evaluate(pos));
    }
}
