/*
 * Contract for a keyed store loading and saving one item with completion events.
 */
using System;

public interface IDataStore<T>
{
    string Key { get; }
    T Data { get; }

    event EventHandler SaveDataComplete;
    event EventHandler LoadDataComplete;

    void Load(string key);
    void Save(T item);
}
