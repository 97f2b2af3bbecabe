using System;
using UnityEngine;

/// <summary>
/// Blokada używąna do blokowania BETA wersji gry po określonej dacie.
/// </summary>
public class BlockApplicationAfterDate : MonoBehaviour
{
    /// <summary>
    /// Dzień miesiąca, w którym podczas uruchomienia Aplikacja zostanie zamknięta.
    /// </summary>
    [SerializeField]
    protected int blockingDateDay = 1;

    /// <summary>
    /// Miesiąc, w którym podczas uruchomienia Aplikacja zostanie zamknięta.
    /// </summary>
    [SerializeField]
    protected int blockingDateMonth = 5;

    /// <summary>
    /// Rok w którym podczas uruchomienia Aplikacja zostanie zamknięta.
    /// </summary>
    [SerializeField]
    protected int blockingDateYear = 2015;

    private void Awake()
    {
        CheckForBlockingLocal();
    }

    /// <summary>
    /// Sprawdzanie czy podana w ustawieniach data jest już przekroczona. Jeżeli tak to gra zostanie zamknięta.
    /// </summary>
    private void CheckForBlockingLocal()
    {
        DateTime now = DateTime.Now;
        Debug.Log(now.ToLongDateString());
        DateTime dateToBlock = new DateTime(blockingDateYear, blockingDateMonth, blockingDateDay);

        if (now.CompareTo(dateToBlock) > 0)
        {
            Debug.Log("out of date");
            Application.Quit();
        }
        else
        {
            Debug.Log("date ok");
        }
    }
}
