using UnityEngine;

/// <summary>
/// Kept across scenes: the skins, the selected one and the one unlocked by the last run.
/// </summary>
public class SkinManager : MonoBehaviour
{
    public static SkinManager instance;

    [SerializeField] private GameObject[] skins;    //player prefabs of the skins
    [SerializeField] private int[] skinScores;      //best score that unlocks each skin, rising

    public int selectedSkin { get; set; }           //index of the selected skin
    public int newSkinIndex { get; set; } = -1;     //skin unlocked by the last run, -1 if none

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            // Loaded here, as MainMenu.Start and GameLogicManager.Awake spawn the player.
            selectedSkin = PlayerPrefs.GetInt("SelectedSkin");
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    /// <summary>
    /// Spawn player with selected skin
    /// </summary>
    public void SpawnPlayer()
    {
        Instantiate(skins[selectedSkin]);
    }

    /// <summary>
    /// Offer the highest skin that the best score has newly unlocked
    /// </summary>
    public void CheckForNewSkin()
    {
        // Skin 0 is the starting skin; the highest unlocked one is saved so none is offered twice.
        for (int i = PlayerPrefs.GetInt("UnlockedSkin") + 1; i < skins.Length; i++)
        {
            if (GeneralManager.instance.bestScore >= skinScores[i])
            {
                newSkinIndex = i;
                PlayerPrefs.SetInt("UnlockedSkin", i);
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Get skin prefab
    /// </summary>
    public GameObject GetNewSkin(int index)
    {
        return skins[index];
    }
}
