// Stand-in for UiEffect's object pool (not the real one): a Stack-based pool like Unity UI's ObjectPool.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UiEffect
{
    public class UiEffectObjectPool<T> where T : new()
    {
        readonly Stack<T> stack = new Stack<T>();
        readonly UnityAction<T> actionOnGet, actionOnRelease;

        public UiEffectObjectPool(UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
        {
            this.actionOnGet = actionOnGet; this.actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element = stack.Count == 0 ? new T() : stack.Pop();
            actionOnGet?.Invoke(element);
            return element;
        }

        public void Release(T element)
        {
            if (stack.Contains(element)) { Debug.LogError("Internal error. Trying to destroy object that is already released to pool."); return; }
            actionOnRelease?.Invoke(element);
            stack.Push(element);
        }
    }
}
