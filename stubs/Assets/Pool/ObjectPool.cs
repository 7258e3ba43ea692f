// Stand-in for Unity UI's internal ObjectPool<T> (ListPool.cs uses it through UnityEngine.Events): released
// elements are kept and handed out again by Get; new ones are made only when the pool is empty.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> pool = new Stack<T>();
        private readonly Action<T> actionOnGet;
        private readonly Action<T> actionOnRelease;

        public ObjectPool(Action<T> actionOnGet, Action<T> actionOnRelease)
        {
            this.actionOnGet = actionOnGet;
            this.actionOnRelease = actionOnRelease;
        }

        public T Get()
        {
            T element = pool.Count == 0 ? new T() : pool.Pop();
            if (actionOnGet != null)
                actionOnGet(element);
            return element;
        }

        public void Release(T element)
        {
            if (actionOnRelease != null)
                actionOnRelease(element);
            pool.Push(element);
        }
    }
}
