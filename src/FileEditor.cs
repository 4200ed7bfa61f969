/*
 * Reads and writes text files and turns them into typed game data. FileEditor does the raw disk
 * work. The biome, structure and structure-data editors wrap it: they map a file or resource name
 * to a class in Voxel_World_Gen and fill an instance of it with Unity's JsonUtility.
 * Structure-data files hold block names with positions, saved and loaded as a
 * NamePositionCollection.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Voxel_World_Gen;

public struct FileEditor
{
    string filePath;
    string fileName;

    public FileInfo[] GetFiles(string filePath)
    {
        // Creating the directory first means a missing folder yields an empty list instead of an
        // error, and an existing folder is left as it is.
        Directory.CreateDirectory(filePath);
        DirectoryInfo DI = new DirectoryInfo(filePath);
        return DI.GetFiles();
    }

    public string Read(string filePath, string fileName)
    {
        // The path is joined by plain concatenation, so the folder must end with a separator.
        filePath += fileName;
        using (StreamReader reader = new StreamReader(Path.Combine(filePath)))
        {
            return reader.ReadToEnd();
        }
    }


    public void Write(string toWirte, string filePath, string fileName)
    {
        Directory.CreateDirectory(filePath);
        filePath += fileName;
        // CreateText replaces any existing file with the same name.
        using (StreamWriter writer = File.CreateText(filePath))
        {
            writer.Write(toWirte);
        }
    }
}

public struct BiomeFileEditor
{
    public FileEditor editor;
    public FileInfo[] GetFiles(string filePath)
    {
        return editor.GetFiles(filePath);
    }

    public IBiome Read(string filePath, string fileName)
    {
        // The file name without its extension names the class, so Forest.json is loaded into a new
        // Voxel_World_Gen.Forest before the JSON overwrites its fields.
        object o = System.Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + Path.GetFileNameWithoutExtension(fileName)));
        JsonUtility.FromJsonOverwrite(editor.Read(filePath, fileName), o);
        return o as IBiome;
    }

    public IBiome[] Read()
    {
        // Reads the same kind of data from Resources/Data/Biomes, where each asset's name is its
        // class name.
        TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Data/Biomes");
        List<IBiome> iBiomes = new List<IBiome>();
        for (int i = 0; i < textAssets.Length; i++)
        {
            object o = System.Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + textAssets[i].name));
            JsonUtility.FromJsonOverwrite(textAssets[i].text, o);
            iBiomes.Add(o as IBiome);
        }
        return iBiomes.ToArray();
    }
    public void Write(IBiome file, string filePath, string fileName)
    {
        editor.Write(file.ToJson(), filePath, fileName);
    }
}

public struct StructureFileEditor
{
    public FileEditor editor;
    public FileInfo[] GetFiles(string filePath)
    {
        return editor.GetFiles(filePath);
    }

    public IStructure Read(string filePath, string fileName)
    {
        object o = System.Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + Path.GetFileNameWithoutExtension(fileName)));
        JsonUtility.FromJsonOverwrite(editor.Read(filePath, fileName), o);
        return o as IStructure;
    }

    public IStructure[] Read()
    {
        List<IStructure> iStructures = new List<IStructure>();
        TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Data/Structures");
        TextAsset[] StructureSetsTexts = Resources.LoadAll<TextAsset>("Data/StructureSets");
        // The i-th structure asset gets the i-th asset from Data/StructureSets, so both folders
        // must hold matching items in the same load order.
        for (int i = 0; i < textAssets.Length; i++)
        {
            object o = System.Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + textAssets[i].name));
            JsonUtility.FromJsonOverwrite(textAssets[i].text, o);
            iStructures.Add(o as IStructure);
            iStructures[i].SetStructure(JsonUtility.FromJson<NamePositionCollection>(StructureSetsTexts[i].text));
        }
        return iStructures.ToArray();
    }
    public void Write(IStructure file, string filePath, string fileName)
    {
        editor.Write(file.ToJson(), filePath, fileName);
    }
}

public struct IDPosition
{
    public Vector3 position;
    public int ID;

    public IDPosition(Vector3 position, int ID)
    {
        this.position = position;
        this.ID = ID;
    }
}

[System.Serializable]
public struct NamePosition
{
    public Vector3 position;
    public string name;

    public NamePosition(Vector3 position, string name)
    {
        this.position = position;
        this.name = name;
    }
}

[System.Serializable]
public class NamePositionCollection
{
    public List<NamePosition> namesAndPositions;
}

public struct StructureDataFileEditor
{
    public FileEditor editor;
    public FileInfo[] GetFiles(string filePath)
    {
        return editor.GetFiles(filePath);
    }

    public NamePositionCollection Read(string filePath, string fileName)
    {
        return JsonUtility.FromJson<NamePositionCollection>(editor.Read(filePath, fileName));
    }

    public void Write(NamePositionCollection file, string filePath, string fileName)
    {
        // The true argument writes indented JSON.
        editor.Write(JsonUtility.ToJson(file, true), filePath, fileName);
    }
}
