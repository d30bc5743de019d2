/*
 * Static helpers that pass numeric work to UnityEngine's Mathf and Random. The double overloads
 * narrow their arguments to float and widen the float result back to double, so they keep only
 * float precision and range. The int overloads stay in integer math.
 */
using UnityEngine;

public class Math
{
    public static double Abs(double num) {
        return Mathf.Abs((float)num);
    }

    public static int Abs(int num) {
        return Mathf.Abs(num);
    }

    public static float Abs(float num) {
        return Mathf.Abs(num);
    }

    public static double Atan2(double x, double y) {
        return Mathf.Atan2((float)x, (float)y);
    }

    public static double Cos(double value) {
        return Mathf.Cos((float)value);
    }

    public static double Deg2Rad(double value) {
        return value * Mathf.Deg2Rad;
    }

    public static double Floor(double value) {
        return Mathf.Floor((float)value);
    }

    /// <summary>
    /// Despite the parameter names, either argument may be larger; the larger one is returned.
    /// </summary>
    public static double Max(double min, double max) {
        return Mathf.Max((float)min, (float)max);
    }

    public static float Max(float min, float max) {
        return Mathf.Max(min, max);
    }

    public static int Max(int min, int max) {
        return Mathf.Max(min, max);
    }

    public static double Min(double min, double max) {
        return Mathf.Min((float)min, (float)max);
    }

    public static float Min(float min, float max) {
        return Mathf.Min(min, max);
    }

    public static int Min(int min, int max) {
        return Mathf.Min(min, max);
    }

    public static double Pow(double value, double pow) {
        return Mathf.Pow((float)value, (float)pow);
    }

    /// <summary>
    /// The roll is one of 100 whole numbers, 0 to 99, so probability acts as a percentage. For
    /// example, 25 is true for rolls 0–24, which is 25 in 100. A value of 0 or less is never true,
    /// and 100 or more is always true.
    /// </summary>
    public static bool Probably(double probability) {
        int roll = Math.Random(0, 99);

        return roll < probability;
    }

    public static double Rad2Deg(double value) {
        return value * Mathf.Rad2Deg;
    }

    /// <summary>
    /// Unity's float Range can return either bound, unlike the int overload.
    /// </summary>
    public static float Random(double min, double max) {
        return UnityEngine.Random.Range((float)min, (float)max);
    }

    public static float Random(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }

    public static int Random(int min, int max) {
        // Int version on Range doesn't include max (inclusive).

        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// Range clamps rather than tests. For example, Range(15, 0, 10) returns 10.
    /// </summary>
    public static int Range(int num, int min, int max) {
        return Mathf.Clamp(num, min, max);
    }

    public static float Range(float num, float min, float max) {
        return Mathf.Clamp(num, min, max);
    }

    public static double Range(double num, double min, double max) {
        return Mathf.Clamp((float)num, (float)min, (float)max);
    }

    public static double Sin(double value) {
        return Mathf.Sin((float)value);
    }
}
