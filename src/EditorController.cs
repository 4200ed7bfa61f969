/*
 * Lists the biome files in a folder under the project's Assets directory in a dropdown. Choosing
 * one loads it into a biome object, which builds its own editing UI, and the save control writes
 * it back. Start must run before any selection, because it sets the folder path that both handlers
 * use.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Voxel_World_Gen;

public class EditorController : MonoBehaviour
{
    public Transform UIParent;
    public Transform save;
    public TMP_Dropdown fileSelect;

    public BiomeFileEditor FE;
    public IBiome file;
    [Header("Starts at current Assets/")]
    public string worldDataPath;

    string filePath;
    string fileName;

    public GameObject buttonPrefab;
    public GameObject dropdownPrefab;
    public GameObject inputFieldPrefab;
    public GameObject sliderPrefab;

    public static EditorController current;


    private void Awake()
    {
        // Registers this instance as the shared one during Awake, which runs before any Start.
        current = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        save.GetComponent<UIEvent>().editHappend += (t) =>
        {
            FE.Write(file, filePath, fileName);
        };
        fileSelect.GetComponent<UIEvent>().editHappend += SelectedFile;

        // With worldDataPath set to Data/, the folder becomes Data/Biomes/ inside the Assets
        // folder, so worldDataPath needs its own trailing slash.
        filePath = Application.dataPath + "/" + worldDataPath + "Biomes/";
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        foreach (var f in FE.editor.GetFiles(filePath))
        {
            if (f.Extension != ".meta")
                options.Add(new TMP_Dropdown.OptionData(f.Name));
        }

        fileSelect.AddOptions(options);
    }

    public void SelectedFile(Transform calledFrom)
    {
        // Old fields are destroyed first, so choosing the empty option leaves the panel blank.
        foreach (Transform o in UIParent)
        {
            Destroy(o.gameObject);
        }
        if (fileSelect.options[fileSelect.value].text == "") return;
        fileName = fileSelect.options[fileSelect.value].text;
        file = FE.Read(filePath, fileName);
        file.CreateUI();
    }
}
