/*
 * Keeps the main menu settings in a COFPlayerData. Start loads PlayerData.txt from the Saves
 * folder under persistentDataPath when it is present and shows its values, the UI callbacks edit
 * the in-memory copy, and OnDestroy writes it back as JSON.
 */
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenuController : MonoBehaviour
{
    public AudioSource musicSource;

    public TMP_InputField XZ;
    public TMP_InputField up;
    public TMP_InputField DN;

    public TMP_InputField seed;

    public Slider musicSlider;

    private FileEditor FE;
    private string savesPath;
    private COFPlayerData PD;

    private void Start()
    {
        FE = new FileEditor();
        savesPath = Application.persistentDataPath + "/Saves/";

        PD = new COFPlayerData();

        if (FE.GetFiles(savesPath).Select(names => names.Name).ToList().Contains("PlayerData.txt"))
        {
            JsonUtility.FromJsonOverwrite(FE.Read(savesPath, "PlayerData.txt"), PD);
        }

        XZ.text = PD.renderDis.x.ToString();
        up.text = PD.renderDis.y.ToString();
        DN.text = PD.renderDis.z.ToString();
        seed.text = PD.seed.ToString();
        musicSlider.value = PD.musicVolume;
        musicSource.volume = PD.musicVolume;
    }

    #region UI Functions
    public void UpdateRenderDistance()
    {
        // Each distance is clamped to 1..6 and written back to its field, so typing 9 shows 6 and
        // typing 0, nothing or text shows 1.
        int.TryParse(XZ.text, out int xz);
        int.TryParse(up.text, out int upDis);
        int.TryParse(DN.text, out int downDis);
        Vector3Int rDis = new Vector3Int(Mathf.Clamp(xz, 1, 6), Mathf.Clamp(upDis, 1, 6), Mathf.Clamp(downDis, 1, 6));
        PD.renderDis = rDis;
        XZ.text = rDis.x.ToString();
        up.text = rDis.y.ToString();
        DN.text = rDis.z.ToString();
    }

    public void UpdateSeed()
    {
        int newSeed = int.Parse(seed.text);

        // A new seed resets the stored position and deletes the whole Saves folder and all
        // PlayerPrefs; PD survives in memory and is written again on destroy.
        if (newSeed != PD.seed)
        {
            PD.seed = newSeed;
            PD.pos = new Vector3();

            DirectoryInfo saveInfo = new DirectoryInfo(savesPath);
            saveInfo.Delete(true);
            PlayerPrefs.DeleteAll();
        }
    }

    public void UpdateAudio()
    {
        PD.musicVolume = musicSlider.value;
        musicSource.volume = PD.musicVolume;
    }

    public void Quit()
    {
        Application.Quit();
    }
    #endregion

    private void OnDestroy()
    {
        // Settings only reach disk here, when this object is destroyed.
        FE.Write(JsonUtility.ToJson(PD, true), savesPath, "PlayerData.txt");
    }
}
