/*
 * Picks a random element. An empty sequence makes ElementAt(0) throw.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class EnumerableExtensions
{
    public static T Random<T>(this IEnumerable<T> self)
    {
        return self.ElementAt(UnityEngine.Random.Range(0, self.Count()));
    }
}
