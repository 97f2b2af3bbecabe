using System;
using UnityEngine;

/// <summary>
/// Two values kept together (peace sides, system ratings, unit amounts...).
/// </summary>
[Serializable]
public class Pair<TKey, TValue>
{
    [SerializeField]
    private TKey key;
    [SerializeField]
    private TValue value;

    public Pair()
    {
    }

    public Pair(TKey key, TValue value)
    {
        this.key = key;
        this.value = value;
    }

    public TKey Key
    {
        get { return key; }
        set { key = value; }
    }

    public TValue Value
    {
        get { return value; }
        set { this.value = value; }
    }
}
