/*
 * Pairs a name with a string value as a serializable custom value.
 */
using UnityEngine;

[System.Serializable]
public class StringValue : CustomValue 
{
    public string name;
    public string value;

    public StringValue( string name, string value )
    {
        this.name = name;
        this.value = value;
    }
}
