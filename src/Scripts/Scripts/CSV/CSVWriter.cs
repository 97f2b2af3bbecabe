/*
 * MonoBehaviour whose Start, Update and Awake are empty virtual hooks for subclasses.
 */
using UnityEngine;

public class CSVWriter : MonoBehaviour
{
    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {

    }
    protected virtual void Awake()
    {

    }
}
