using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu: shows the last and best score, the current skin, and offers a skin unlocked in the
/// last run.
/// </summary>
public class MainMenu : MonoBehaviour
{
    private GameObject newSkinPanel;
    private Image newSkinImage;
    private Image skinIcon;

    private Text scoreText;
    private Text bestScoreText;

    /// <summary>
    /// -1 means no new skin is waiting.
    /// </summary>
    private int newSkinIndex = -1;

    private void Start()
    {
        InitMenu();
        ShowNewSkinPanel();
    }

    /// <summary>
    /// Hide panel withnew skin
    /// </summary>
    public void HideNewSkinPanel()
    {
        newSkinPanel.SetActive(false);
    }

    /// <summary>
    /// Use new skin
    /// </summary>
    public void UseNewSkin()
    {
        // Guards against a second press after the skin has been applied and the index reset.
        if(newSkinIndex!=-1)
        {
            //destroy prev player
            Player.instance.DestroyPlayer();
            //set new skin
            SkinManager.instance.selectedSkin = newSkinIndex;
            // Saved before respawning so the selection is kept even if spawning fails.
            GeneralManager.instance.SaveSkin();
            //spawn new player
            SkinManager.instance.SpawnPlayer();
            // Refreshed after the respawn so the icon reads the sprite of the new player.
            SetSelectedSkinImage();
            //hide new skin panel
            HideNewSkinPanel();

            // Reset so a further press does nothing.
            newSkinIndex = -1;
        }
    }

    /// <summary>
    /// Show new skin panel when skin is available
    /// </summary>
    private void ShowNewSkinPanel()
    {
        // Copied locally, because the shared value is cleared below and the offer must show only
        // once.
        newSkinIndex = SkinManager.instance.newSkinIndex;
        //pokaz panel o nowym skinie
        if (newSkinIndex != -1)
        {
            GameObject skin = SkinManager.instance.GetNewSkin(newSkinIndex);
            newSkinImage.sprite = skin.GetComponentInChildren<SpriteRenderer>().sprite;

            newSkinPanel.SetActive(true);
            // Cleared so returning to the menu does not offer the same skin again.
            SkinManager.instance.newSkinIndex = -1;
        }
    }

    /// <summary>
    /// Set actual skin image
    /// </summary>
    private void SetSelectedSkinImage()
    {
        // Depends on a Player already existing; InitMenu spawns one before calling this.
        skinIcon.sprite = FindObjectOfType<Player>().GetComponentInChildren<SpriteRenderer>().sprite;
    }

    private void InitMenu()
    {
        // GameObject.Find only sees active objects, so the panel must start active in the scene
        // and is hidden below.
        newSkinPanel = GameObject.Find("New Skin Panel");
        newSkinImage = GameObject.Find("New Skin Image").GetComponent<Image>();
        skinIcon = GameObject.Find("Selected Skin Image").GetComponent<Image>();

        scoreText = GameObject.Find("Score Text").GetComponent<Text>();
        bestScoreText = GameObject.Find("Best Score Text").GetComponent<Text>();
        
        //ukryj panel na poczatku
        newSkinIndex = -1;
        newSkinPanel.SetActive(false);

        //pokaz wynik i najlepszy wynik
        scoreText.text = GeneralManager.instance.lastScore + string.Empty;
        bestScoreText.text = GeneralManager.instance.bestScore + string.Empty;

        //respawn player
        SkinManager.instance.SpawnPlayer();
        SetSelectedSkinImage();
    }
}
