/*
 * Keeps one static pool of List<T> for each element type, backed by UiEffectObjectPool and given
 * an action that clears a list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UiEffect
{
    public static class UiEffectListPool<T>
    {
        // Object pool to avoid allocations.
        private static readonly UiEffectObjectPool<List<T>> s_ListPool = new UiEffectObjectPool<List<T>>(null, l => l.Clear());

        public static List<T> Get()
        {
            return s_ListPool.Get();
        }

        public static void Release(List<T> toRelease)
        {
            s_ListPool.Release(toRelease);
        }
    }
}
