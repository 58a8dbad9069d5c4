using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene singleton on the game canvas: score text, floating texts and the end game panel.
/// </summary>
public class GameUIManager : MonoBehaviour
{
    public static GameUIManager instance;

    [SerializeField] private GameObject greenFloatingText;  //green floating text prefab
    [SerializeField] private GameObject redFloatingText;    //red floating text prefab

    private Text gameScoreText;
    private GameObject endGamePanel;
    private GameObject extraLifeButton;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    private void Start()
    {
        gameScoreText = GameObject.Find("Game Score Text").GetComponent<Text>();
        // Found while the panel is still active, as GameObject.Find only sees active objects.
        endGamePanel = GameObject.Find("End Game Panel");
        extraLifeButton = GameObject.Find("Extra Life Button");

        endGamePanel.SetActive(false);
        UpdateGameScoreText();
    }

    /// <summary>
    /// Show game score
    /// </summary>
    public void UpdateGameScoreText()
    {
        gameScoreText.text = GameLogicManager.instance.gameScore + string.Empty;
    }

    /// <summary>
    /// Green floating text with points
    /// </summary>
    public void GreenFloatingText(int points, Transform target)
    {
        SpawnFloatingText(greenFloatingText, "+" + points, target);
    }

    /// <summary>
    /// Red floating text with points
    /// </summary>
    public void RedFloatingText(int points, Transform target)
    {
        SpawnFloatingText(redFloatingText, "-" + points, target);
    }

    /// <summary>
    /// Show end game panel, with the extra life only when one is left and none was used this game
    /// </summary>
    public void ShowEndGamePanel()
    {
        endGamePanel.SetActive(true);
        extraLifeButton.SetActive(GeneralManager.instance.extraLives > 0 && !GameLogicManager.instance.gameExtraLife);
    }

    /// <summary>
    /// Floating text on the canvas at the target's point on the screen
    /// </summary>
    private void SpawnFloatingText(GameObject floatingTextPrefab, string text, Transform target)
    {
        GameObject floatingText = Instantiate(floatingTextPrefab, transform);
        floatingText.transform.position = Camera.main.WorldToScreenPoint(target.position);
        floatingText.GetComponent<Text>().text = text;
    }
}
