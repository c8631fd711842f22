/*
 * Static random helpers that all draw from one shared System.Random, so every call advances a
 * single sequence; the Gaussian methods turn pairs of uniform floats into normally distributed
 * values.
 */
using System;

using UnityEngine;
using Random = System.Random;

public class Randomizer : MonoBehaviour
{
    protected static Random random = new System.Random();

    public static int RandomInt()
    {
        return random.Next();
    }

    public static int RandomInt(int upperBound)
    {
        // A bound of zero or less is logged through FlurryAgent and the call falls back to the
        // unbounded value.
        if (upperBound <= 0)
        {
            FlurryAgent.LogError("Upper bound must be > 0");
            return RandomInt();
        }
        else
        {
            // Modulo maps Next() into 0 to upperBound-1; e.g. 17 with bound 5 gives 2.
            return random.Next() % upperBound;
        }

    }

    public static int RandomInt(int min, int max)
    {
        // max is exclusive: RandomInt(0, 3) yields 0, 1 or 2.
        return random.Next(min, max);
    }

    public static float RandomFloat()
    {
        return (float)random.NextDouble();
    }

    public static float RandomFloat(float min, float max)
    {
        // e.g. 0.25 with min 2 and max 6 gives 0.25*4+2 = 3.
        return RandomFloat() * (max - min) + min;
    }

    public static bool RandomBool()
    {
        return (random.Next() % 2) == 0;
    }

    // http://en.wikipedia.org/wiki/Marsaglia_polar_method
    public static float GaussianFloat(float mean, float standardDeviation)
    {
        float x1, x2, w, y1;

        do
        {
            x1 = 2.0f * RandomFloat() - 1.0f;
            x2 = 2.0f * RandomFloat() - 1.0f;
            w = x1 * x1 + x2 * x2;
        } while (w >= 1.0f);

        // Scales the accepted point into a standard normal sample; the second sample, x2*w, is
        // discarded.
        w = Mathf.Sqrt((-2.0f * Mathf.Log(w)) / w);
        y1 = x1 * w;

        return mean + y1 * standardDeviation;
    }

    // http://en.wikipedia.org/wiki/Marsaglia_polar_method
    public static float GaussianPositiveFloat(float min, float standardDeviation)
    {
        float x1, x2, w, y1;

        do
        {
            x1 = 2.0f * RandomFloat() - 1.0f;
            x2 = 2.0f * RandomFloat() - 1.0f;
            w = x1 * x1 + x2 * x2;
        } while (w >= 1.0f);

        w = Mathf.Sqrt((-2.0f * Mathf.Log(w)) / w);
        y1 = x1 * w;

        // Abs folds the spread onto one side, so the result is never below min.
        return min + Mathf.Abs(y1 * standardDeviation);

    }
}
