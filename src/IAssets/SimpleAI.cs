/*
 * Declares a serializable class that has no fields or methods.
 */
using UnityEngine;

[System.Serializable]
public class SimpleAI
{
}
