using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Kept across scenes: last and best score, extra lives, object scale and scene loading; a
/// duplicate destroys its own game object.
/// </summary>
public class GeneralManager : MonoBehaviour
{
    public static GeneralManager instance;

    [SerializeField] private int startExtraLives = 1;   //extra lives of a first game

    public int lastScore { get; private set; }          //score of the last game
    public int bestScore { get; private set; }          //best score
    public int extraLives { get; set; }                 //extra lives left
    public float objectScaleMultiplier { get; private set; } //scale of objects laid out for 9:16

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            LoadStats();
            objectScaleMultiplier = (float)Screen.width / Screen.height / (9f / 16f);
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// Save last and best score of the finished game
    /// </summary>
    public void UpdateStats()
    {
        lastScore = GameLogicManager.instance.gameScore;
        if (lastScore > bestScore)
            bestScore = lastScore;

        PlayerPrefs.SetInt("LastScore", lastScore);
        PlayerPrefs.SetInt("BestScore", bestScore);
        PlayerPrefs.SetInt("ExtraLives", extraLives);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Save selected skin
    /// </summary>
    public void SaveSkin()
    {
        PlayerPrefs.SetInt("SelectedSkin", SkinManager.instance.selectedSkin);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Load scene by name
    /// </summary>
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Load saved stats
    /// </summary>
    private void LoadStats()
    {
        lastScore = PlayerPrefs.GetInt("LastScore");
        bestScore = PlayerPrefs.GetInt("BestScore");
        extraLives = PlayerPrefs.GetInt("ExtraLives", startExtraLives);
    }
}
