/*
 * Defines data-source contracts in two shapes: a dictionary keyed by object and a list indexed by
 * integer. Each shape has a read-only interface and a mutable one derived from it, which only adds
 * write operations. A consumer that only reads can therefore depend on the narrower interface.
 */
using System;
using System.Collections;

namespace PELBEZA.ProgramFrame.DN4.Data
{
    public interface IDataSource
    {

        string SourceName { get; }

        /// <summary>
        /// Takes any number of keys, so each implementation decides how many keys it expects and
        /// how they select an item.
        /// </summary>
        object GetItem(params object[] keys);

    }

    public interface IReadOnlyDictionaryDataSource : IDataSource
    {
        int Count { get; }
        Object[] Keys { get; }
        object GetValue(object key);
        bool ContainsKey(object key);
    }

    public interface IReadOnlyCollectionDataSource : IDataSource
    {
        int Count { get; }
        object this[int index] { get; }
        bool Contains(object item);
        IEnumerator GetEnumerator();
        int IndexOf(object item);
    }

    public interface IDictionaryDataSourceItem : IReadOnlyDictionaryDataSource
    {
        void Add(object key, object value);
        void Clear();
        bool Remove(object key);
    }

    public interface ICollectionDataSource : IReadOnlyCollectionDataSource
    {
        void Insert(int index, Object item);
        void Add(Object item);
        void Clear();
        bool Remove(object item);
        void RemoveAt(int index);
    }

}
