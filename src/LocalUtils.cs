using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// Random draws, collection and transform helpers, and the UnityEvent types the inspector wires.
/// </summary>
public static class LocalUtils
{
    [Serializable]
    public class UnityEventString : UnityEvent<string>
    {
    }

    [Serializable]
    public class UnityEventSprite : UnityEvent<Sprite>
    {
    }

    [Serializable]
    public class UnityEventBool : UnityEvent<bool>
    {
    }

    [Serializable]
    public class UnityEventFloat : UnityEvent<float>
    {
    }

    [Serializable]
    public class UnityEventInt : UnityEvent<int>
    {
    }

    /// <summary>
    /// Both ends are included: 10 to 40 can give 10 and 40.
    /// </summary>
    public static int RandomInt(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    public static float RandomFloat(float min, float max)
    {
        return Random.Range(min, max);
    }

    /// <summary>
    /// An empty collection gives the default value, null for objects.
    /// </summary>
    public static T RandomElement<T>(IEnumerable<T> items)
    {
        var list = items.ToList();
        return list.Count > 0 ? list[Random.Range(0, list.Count)] : default(T);
    }

    public static T RandomEnumValue<T>()
    {
        var values = Enum.GetValues(typeof(T));
        return (T) values.GetValue(Random.Range(0, values.Length));
    }

    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> items)
    {
        var list = items.ToList();
        for (var i = list.Count - 1; i > 0; i--)
        {
            var j = Random.Range(0, i + 1);
            var t = list[i];
            list[i] = list[j];
            list[j] = t;
        }

        return list;
    }

    public static void RemoveChildren(Transform transform)
    {
        foreach (Transform child in transform)
        {
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Whole seconds as m:ss, so 75.4 reads 1:15.
    /// </summary>
    public static string MinSec(float seconds)
    {
        var s = (int) seconds;
        return string.Format("{0}:{1:00}", s / 60, s % 60);
    }
}
