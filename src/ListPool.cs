/*
 * Keeps one static pool of lists for each element type. Get lends out a list and Release returns
 * it, and released lists are cleared by the action given to the pool.
 */
using UnityEngine.Events;
using System.Collections.Generic;

// Each list pool is usable from multiple types:
// s_ListPool<MyList<T>>
// s_ListPool<List<Type>>
// s_ListPool<List<Color>>
// s_ListPool<List<Vector3>> etc

static internal class ListPool<T>
{
    // Object pool to avoid allocations.
    private static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, l => l.Clear());

    public static List<T> Get()
    {
        return s_ListPool.Get();
    }

    public static void Release(List<T> toRelease)
    {
        s_ListPool.Release(toRelease);
    }
}
