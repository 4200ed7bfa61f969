/*
 * Captures a box of world blocks as a structure file. Opening the panel shows the highlighted
 * block's position, which serves as the origin. Save reads two corner coordinates from the input
 * fields and collects every non-air block between them with its offset from that origin. It then
 * writes the list as JSON.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StructureVUI : MonoBehaviour, IVoxelPlayerUI
{
    public string blockName;
    public string[] IUIToEnable;

    public bool useWorldDataPath;
    public string saveLocation;

    public TMP_Text blockPos;
    public TMP_InputField startX;
    public TMP_InputField startY;
    public TMP_InputField startZ;
    public TMP_InputField endX;
    public TMP_InputField endY;
    public TMP_InputField endZ;
    public TMP_InputField nameField;

    StructureDataFileEditor FE;

    private void Start()
    {
        FE = new StructureDataFileEditor();
    }

    public string BlockName()
    {
        return blockName;
    }

    public string[] Toggle(bool e)
    {
        gameObject.SetActive(e);
        Cursor.visible = e;
        Cursor.lockState = e ? CursorLockMode.None : CursorLockMode.Locked;
        if (e)
        {
            blockPos.text = (VoxelPlayerController.current.highlightChunk + ChunkInfo.localPosByIndex(VoxelPlayerController.current.highlightIndex)).ToString();
        }
        return IUIToEnable;
    }

    public void Save()
    {
        NamePositionCollection fileToWrite = new NamePositionCollection()
        {
            namesAndPositions = new List<NamePosition>()
        };

        // int.Parse throws on empty or non-numeric text, so all six fields must hold integers.
        Vector3Int start = new Vector3Int(int.Parse(startX.text), int.Parse(startY.text), int.Parse(startZ.text));
        Vector3Int end = new Vector3Int(int.Parse(endX.text), int.Parse(endY.text), int.Parse(endZ.text));

        if (World.current == null || World.currentDataPath == null) { Debug.Log("World or dataPath not Set"); return; }
        // Min and max make the corners order-free and the bounds inclusive: a start x of 5 and an
        // end x of 2 visit 2, 3, 4 and 5.
        for (int x = Mathf.Min(start.x, end.x); x <= Mathf.Max(start.x, end.x); x++)
        {
            for (int y = Mathf.Min(start.y, end.y); y <= Mathf.Max(start.y, end.y); y++)
            {
                for (int z = Mathf.Min(start.z, end.z); z <= Mathf.Max(start.z, end.z); z++)
                {
                    // With the highlighted block at (10, 0, 10), the block at (12, 1, 10) is
                    // stored at (2, 1, 0).
                    Vector3 position = new Vector3Int(x, y, z) - (VoxelPlayerController.current.highlightChunk + ChunkInfo.localPosByIndex(VoxelPlayerController.current.highlightIndex));
                    string name = World.current.blocks[World.current.GetBlockID(new Vector3Int(x,y,z), new FastNoiseLite(1337))].name;
                    if (name != "Air")
                    {
                        fileToWrite.namesAndPositions.Add(new NamePosition(position, name));
                    }
                }
            }
        }
        string path = "";
        if (useWorldDataPath)
        {
            path = World.currentDataPath;
        }
        // The save folder is the world data path, when that option is enabled, followed by
        // saveLocation; the file name gets a .txt suffix.
        path += saveLocation;
        FE.Write(fileToWrite, path, nameField.text + ".txt");
    }

    public void WritingName(bool e)
    {
        // Tells the player controller whether the name field is being typed in.
        VoxelPlayerController.current.editingText = e;
    }
}
