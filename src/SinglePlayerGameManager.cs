using UnityEngine;

/// <summary>
/// The zombie match; either flag stops the waves.
/// </summary>
public class SinglePlayerGameManager : MonoBehaviour
{
    public bool gameOver;
    public bool gameOver1;

    #region Singleton

    private static SinglePlayerGameManager _instance;

    public static SinglePlayerGameManager Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    #endregion
}
