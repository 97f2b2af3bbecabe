using UnityEngine;

/// <summary>
/// Game scene is attached to other scenes to diffrintianed them while awaking.
/// </summary>
public class GameScene : MonoBehaviour
{
    #region Public types

    public enum SceneType
    {
        main,
        game,
        empty
    }
    #endregion Public types

    #region Public fields

    public string sceneName;

    public SceneType sceneType;
    #endregion Public fields
}
