using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SYLELIX;

/// <summary>
/// A keyed value store kept in PlayerPrefs under the manager's class name. IEncodable values are
/// saved with Encode (null means not saved) and restored with Decode into the item already set
/// under that key; ints, bools, strings and enums come back with their own type.
/// </summary>
public class ValueManager<TSelf, TKey, TValue> : Singleton<TSelf> where TSelf : ValueManager<TSelf, TKey, TValue>
{
    /// <summary>
    /// Every value, in the order its key was first set.
    /// </summary>
    public List<TValue> items = new List<TValue>();
    readonly Dictionary<TKey, int> index = new Dictionary<TKey, int>();

    [Serializable]
    class Saved
    {
        public List<string> keys = new List<string>();
        public List<string> types = new List<string>();
        public List<string> values = new List<string>();
    }

    static string SaveKey { get { return typeof(TSelf).Name; } }

    /// <summary>
    /// The value under key; default when there is none.
    /// </summary>
    public static TValue Get(TKey key)
    {
        return Instance.Find(key);
    }

    /// <summary>
    /// The value as T, converted when stored as another type; default(T) when missing or unreadable.
    /// </summary>
    public static T Get<T>(TKey key)
    {
        object value = Get(key);
        if (value is T) return (T)value;
        return value == null ? default(T) : Convert.ToString(value, CultureInfo.InvariantCulture).Parse<T>();
    }

    public static void Set(TKey key, TValue value)
    {
        Instance._Set(key, value);
    }

    protected virtual void _Set(TKey key, TValue value)
    {
        Store(key, value);
    }

    public void Save()
    {
        var saved = new Saved();
        foreach (var pair in index)
        {
            object value = items[pair.Value];
            string text = null, type = "";
            if (value is IEncodable)
                text = ((IEncodable)value).Encode();
            else if (value != null)
            {
                type = value.GetType().FullName;
                text = Saver.Write(value);
            }
            if (text == null) continue;
            saved.keys.Add(Convert.ToString(pair.Key, CultureInfo.InvariantCulture));
            saved.types.Add(type);
            saved.values.Add(text);
        }
        PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(saved));
    }

    /// <summary>
    /// Restores saved values over the current ones; it does not go through _Set.
    /// </summary>
    public void Load()
    {
        var saved = PlayerPrefs.HasKey(SaveKey) ? JsonUtility.FromJson<Saved>(PlayerPrefs.GetString(SaveKey)) : null;
        if (saved == null) return;
        for (int n = 0; n < saved.keys.Count; n++)
        {
            var key = PYUtil.ParseAs(saved.keys[n], typeof(TKey));
            if (key == null) continue;
            object current = Find((TKey)key);
            var type = saved.types[n] == "" ? null : Type.GetType(saved.types[n]) ?? typeof(TSelf).Assembly.GetType(saved.types[n]);
            if (current is IEncodable)
                ((IEncodable)current).Decode(saved.values[n]);
            else if (type != null && Saver.IsPlain(type))
            {
                var value = PYUtil.ParseAs(saved.values[n], type);
                if (value is TValue) Store((TKey)key, (TValue)value);
            }
        }
    }

    TValue Find(TKey key)
    {
        int i;
        return key != null && index.TryGetValue(key, out i) ? items[i] : default(TValue);
    }

    void Store(TKey key, TValue value)
    {
        int i;
        if (index.TryGetValue(key, out i))
            items[i] = value;
        else
        {
            index[key] = items.Count;
            items.Add(value);
        }
    }
}
