/*
 * Quits the application in Awake once today's date is strictly after the configured date; the
 * configured day itself still runs.
 */
using System;
using UnityEngine;

public class DateGameLock : MonoBehaviour
{
    [SerializeField]
    private int Year = 2013;
    [SerializeField]
    private int Month = 10;
    [SerializeField]
    private int Day = 14;

    private void Awake()
    {
        if ( System.DateTime.Today.Date > new System.DateTime( Year, Month, Day ) )
        {
            Debug.LogWarning( "Closed by time trial limit" );
            Application.Quit();
        }
    }
}
