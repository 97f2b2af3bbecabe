/*
 * Persistent singleton that reads the current player's money, action points and score. Awake
 * stores the latest instance and keeps it across scene loads, and each getter returns 0 while no
 * player is set.
 */
using UnityEngine;

public class BasicController : MonoBehaviour {

    public GlobalPlayer player;

    private static BasicController instance;
	
    public static BasicController Instance { get { return instance; } }

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public int GetPlayerMoney()
    {
        if( player != null)
        {

            return player.Economy.Money.ParameterValue;

        }

        return 0;
    }

    public int GetPlayerAP()
    {
        if (player != null)
        {
            return player.ActionPoints.ParameterValue;
        }
        return 0;
    }

    public int GetPlayerScore()
    {
        if (player != null)
        {
            return player.ScorePoints.ParameterValue;
        }
        return 0;
    }


}
