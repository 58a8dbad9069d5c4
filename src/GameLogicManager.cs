using UnityEngine;

/// <summary>
/// Scene singleton for score, run time and extra-life state; a duplicate destroys its own game
/// object.
/// </summary>
public class GameLogicManager : MonoBehaviour
{
    public static GameLogicManager instance;

    public int gameScore { get; set; }          //score of the game
    public bool gameExtraLife { get; private set; }  //extra life
    public bool gameActive { get; private set; }     //game state flag
    public float gameTime { get; private set; }      //count of game time

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        // Spawning the player in Awake means Player exists before any Start runs.
        SkinManager.instance.SpawnPlayer();
    }

    private void Update()
    {
        // Time counts only while the run is active, so the end panel pauses it.
        if (instance.gameActive)
            instance.gameTime += Time.deltaTime;
    }

    /// <summary>
    /// Initialization
    /// </summary>
    private void Start()
    {
        gameScore = 0;
        gameExtraLife = false;
        gameActive = true;
    }

    /// <summary>
    /// End of the game
    /// </summary>
    public void EndGame()
    {
        // Cleared first so no more time is counted once the end sequence begins.
        gameActive = false;
        Player.instance.KillPlayer();
        GameUIManager.instance.ShowEndGamePanel();
    }

    /// <summary>
    /// Game fully over
    /// </summary>
    public void FinishGame()
    {
        // Stats are saved and skin unlocks checked before leaving, as the scene load drops this
        // manager.
        GeneralManager.instance.UpdateStats();
        SkinManager.instance.CheckForNewSkin();
        GeneralManager.instance.LoadScene("Main Menu");
    }

    /// <summary>
    /// Extralive available
    /// </summary>
    public void ExtraLifeUsed()
    {
        // Respawn turns the shield on, so the player is not hit again at once.
        Player.instance.Respawn();
        gameExtraLife = true;
        GeneralManager.instance.extraLives -= 1;
        gameActive = true;
    }
}
