/*
 * Wraps a generic Queue so that adding, removing, peeking and clearing each take a private lock,
 * and exposes that lock as SyncRoot so callers can group their own work with those operations.
 * LOGFile locks SyncRoot when deciding whether to start its worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


namespace PELBEZA.ProgramFrame.DN4
{
    public class TQueue<T> : IEnumerable<T>
    {
        private Queue<T> internalQueue;
        private readonly object syncRoot = new object();

        public TQueue()
        {
            this.internalQueue = new Queue<T>();
        }

        public TQueue(Queue<T> q)
        {
            // The given queue becomes the inner queue itself and is not copied.
            this.internalQueue = q;
        }

        public int Count { get { return this.internalQueue.Count; } }

        public bool IsReadOnly { get { return false; } }

        public object SyncRoot { get { return this.syncRoot; } }


        public void Enqueue(T item)
        {
            lock (this.syncRoot)
            {
                this.internalQueue.Enqueue(item);
            }
        }

        public void Enqueue(T[] items, int count)
        {
            // count may equal items.Length, and only a larger count throws; the items from index 0
            // to count-1 are added.
            if (items.Length < count)
                throw new ArgumentOutOfRangeException("count", count, String.Format("Maximal zulässiger Wert ist {0}.",items.Length-1));

            int i;
            // The whole batch is added under one lock, so a concurrent Dequeue sees either none or
            // all of it.
            lock (this.syncRoot)
            {
                for (i = 0; i < count; i++)
                {
                    this.internalQueue.Enqueue(items[i]);
                }
            }
        }


        public T Dequeue()
        {
            T item;
            lock (this.syncRoot)
            {
                // Queue.Dequeue throws InvalidOperationException when the queue is empty, so
                // callers check Count first.
                item = this.internalQueue.Dequeue();
            }
            return item;
        }

        /// <summary>
        /// Gibt das vorderste Element in der Queue zurück, ohne es zu entfernen
        /// </summary>
        /// <returns>Das vorderste Element</returns>
        public T Peek()
        {
            T item;
            lock (this.syncRoot)
            {
                // Like Dequeue, this throws InvalidOperationException on an empty queue.
                item = this.internalQueue.Peek();
            }
            return item;
        }

        /// <summary>
        /// Löscht alle Elemente aus der Warteschlange
        /// </summary>
        public void Clear()
        {
            lock (this.syncRoot)
            {
                this.internalQueue.Clear();
            }
        }

        public bool Contains(T item)
        {
            return this.internalQueue.Contains(item);
        }


        public void CopyTo(T[] array, int arrayIndex)
        {
            this.internalQueue.CopyTo(array, arrayIndex);
        }

        public T[] ToArray()
        {
            return this.internalQueue.ToArray();
        }


        public IEnumerator<T> GetEnumerator()
        {
            return this.internalQueue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.internalQueue.GetEnumerator();
        }
    }
}
