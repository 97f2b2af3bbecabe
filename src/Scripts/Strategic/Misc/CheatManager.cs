using UnityEngine;

/// <summary>
/// Debug keys for testing a game. Nothing happens unless cheats are enabled;
/// the war theatre window reads EnableCheats for its own keys (UiRunningTheatreView).
/// </summary>
[System.Serializable]
public class CheatManager
{
    [SerializeField]
    private bool enableCheats = false;

    [Header("Human player")]
    [SerializeField]
    private KeyCode addMoneyKey = KeyCode.F7;
    [SerializeField]
    private int moneyToAdd = 1000;
    [SerializeField]
    private KeyCode addActionPointsKey = KeyCode.F8;
    [SerializeField]
    private int actionPointsToAdd = 10;

    public bool EnableCheats
    {
        get { return enableCheats; }
    }

    /// <summary>
    /// Called every frame (MainMenu.Update)
    /// </summary>
    public void HandleCheats()
    {
        GlobalManager manager = GlobalManager.Instance;
        if (!EnableCheats || manager.gameStage != GlobalManager.GameStage.actualyGame || manager.Player == null)
        {
            return;
        }

        GlobalPlayer player = manager.Player;

        if (Input.GetKeyUp(addMoneyKey))
        {
            player.Economy.Money.ParameterValue += moneyToAdd;
            Debug.Log(string.Format("[CheatManager] {0} money for {1}", moneyToAdd, player.Country.id));
        }

        if (Input.GetKeyUp(addActionPointsKey))
        {
            player.ActionPoints.ParameterValue += actionPointsToAdd;
            Debug.Log(string.Format("[CheatManager] {0} action points for {1}", actionPointsToAdd, player.Country.id));
        }
    }
}
