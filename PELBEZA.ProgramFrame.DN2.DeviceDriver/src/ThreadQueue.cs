/*
 * Wraps a Queue<T> so that Enqueue, Dequeue, Peek and Clear each run under one private lock.
 * Divice uses it as the byte buffer between its receiver thread and its readers. Count, Contains,
 * CopyTo, ToArray and enumeration access the inner queue without that lock; callers that need a
 * consistent view can lock SyncRoot, which is the same object.
 */
using System;
using System.Collections.Generic;

namespace PELBEZA.ProgramFrame.DN2.DeviceDriver
{
    /// <summary>
    /// Erstellt eine threadsyncrone Queue.
    /// </summary>
    public class ThreadQueue<T> : IEnumerable<T>
    {
        #region Konstruktoren

        private Queue<T> internalQueue;
        public ThreadQueue()
        {
            internalQueue = new Queue<T>();
        }

        /// <summary>
        /// Wraps the given queue without copying it, so code that still holds q can change it
        /// without the lock.
        /// </summary>
        public ThreadQueue(Queue<T> q)
        {
            internalQueue = q;
        }

        #endregion

        public int Count
        {
            get
            { return internalQueue.Count; }
        }

        public bool IsReadOnly
        {
            get
            { return false; }
        }

        private readonly object syncRoot = new object();
        public object SyncRoot
        {
            get
            { return this.syncRoot; }
        }

        #region Public Methoden

        public void Enqueue(T item)
        {
            lock (syncRoot)
            {
                internalQueue.Enqueue(item);
            }
        }

        /// <summary>
        /// Throws when count exceeds items.Length. The batch is added under one lock, so other
        /// locked calls never see only part of it.
        /// </summary>
        public void Enqueue(T[] items, int count)
        {
            if (items.Length < count)
            {
                throw new ArgumentOutOfRangeException("count", count, String.Format("Maximal zulässiger Wert ist {0}.", (items.Length - 1)));
            }

            lock (syncRoot)
            {
                for (int i = 0; i < count; i++)
                {
                    internalQueue.Enqueue(items[i]);
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException on an empty queue; Divice checks Count before each
        /// call.
        /// </summary>
        public T Dequeue()
        {
            T item;
            lock (syncRoot)
            {
                item = internalQueue.Dequeue();
            }
            return item;
        }
        /// <summary>
        /// array must hold count items. If the queue runs out first, Dequeue throws after the
        /// earlier items were already removed.
        /// </summary>
        public void Dequeue(T[] array, int count)
        {
            lock (syncRoot)
            {
                for (int i = 0; i < count; i++)
                {
                    array[i] = internalQueue.Dequeue();
                }
            }
        }
        public T Peek()
        {
            T item;
            lock (syncRoot)
            {
                item = internalQueue.Peek();
            }
            return item;
        }

        public void Clear()
        {
            lock (syncRoot)
            {
                internalQueue.Clear();
            }
        }

        public bool Contains(T item)
        {
            return internalQueue.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            internalQueue.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return internalQueue.ToArray();
        }
        #endregion

        #region Implementation of IEnumerable<T>

        /// <summary>
        /// The inner queue's enumerator is invalidated when the queue changes during enumeration;
        /// MoveNext then throws InvalidOperationException.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return internalQueue.GetEnumerator();
        }

        #endregion

        #region Implementation of IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return internalQueue.GetEnumerator();
        }

        #endregion
    }
}
