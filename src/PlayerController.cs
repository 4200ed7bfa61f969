/*
 * Connects the player's Health and Stamina components to the UI sliders and to the
 * VoxelPlayerController, and applies fall damage, melee hits, sprint drain and tool clicks each
 * frame. Start loads saved COFPlayerData from PlayerData.txt when it exists, then registers
 * BiomeChanged and Save as callbacks on the voxel controller and subscribes to the health and
 * stamina events. BiomeChanged switches lighting, skybox, fog and render distance between an
 * underground set and an above-ground set. The underGround flag it sets tells UpdateRenderDistance
 * which of the two PD fields to store into. FixedUpdate keeps one light prefab instance per
 * tracked "Light" block position, and Save writes position, render distances, seed and volume back
 * to JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Linq;
using UnityEngine.UI;
using System;
using System.Collections.Concurrent;

public class PlayerController : MonoBehaviour
{
    [Header("Object references")]
    public Slider healthBar;
    public Slider staminaBar;
    /// <summary>
    /// Attached child collider that is used to damage enemies
    /// </summary>
    public BoxCollider hitCollider;
    public GameObject lightPrefab;
    public TMP_InputField XZ,
        up,
        DN;
    public TMP_Text title;
    public Slider musicSlider;

    /// <summary>
    /// Subtracted once per Update frame while Sprint is held, without Time.deltaTime scaling.
    /// </summary>
    public float sprintDMG;
    /// <summary>
    /// how much stamina you'll loose when you attack
    /// </summary>
    public float attackSTMDMG;
    /// <summary>
    /// speed when out of stamina
    /// </summary>
    public float staminaOutSpeed;

    /// <summary>
    /// walking speed that you recover to from out of stamina
    /// </summary>
    private float walkSpeed;

    /// <summary>
    /// sprint speed that you recover to from out of stamina
    /// </summary>
    private float sprintSpeed;
    /// <summary>
    /// Multiplies the landing speed into damage: landing at ySpeed -15 with a scale of 2 deals 30.
    /// </summary>
    public float fallDamageScale;

    public List<ScriptableObject> toolItems;

    /// <summary>
    /// Filled in Start from toolItems, keyed by asset name; an asset that does not implement
    /// ICoFToolItem is stored as null, and a repeated name makes Add throw.
    /// </summary>
    public Dictionary<string, ICoFToolItem> toolByName = new Dictionary<string, ICoFToolItem>();

    [Header("Info")]
    public string biome;
    /// <summary>
    /// Biome names required by the UnderGround region; it stays empty when no such region exists.
    /// </summary>
    List<string> underGroundNames;
    /// <summary>
    /// Set by BiomeChanged before it calls UpdateRenderDistance, so the clamped values land in
    /// PD.renderDisUnder or PD.renderDis to match the current area.
    /// </summary>
    bool underGround;

    /// <summary>
    /// Keys are block positions and values are light instances. A null value makes FixedUpdate
    /// create the instance. Being concurrent, it lets FixedUpdate remove and add entries while
    /// enumerating its keys.
    /// </summary>
    public ConcurrentDictionary<Vector3, GameObject> lightOBJByPos = new ConcurrentDictionary<Vector3, GameObject>();

    /// <summary>
    /// Sets current in Awake so other components can reach PlayerController.current from their own
    /// Start.
    /// </summary>
    private void Awake()
    {
        current = this;
    }

    void Start()
    {
        W = World.current;
        PD = new COFPlayerData();
        // PD keeps its constructor defaults unless the save file exists; FromJsonOverwrite
        // replaces only the fields present in the JSON.
        if (W.FE.GetFiles(World.savesPath).Select(names => names.Name).ToList().Contains("PlayerData.txt"))
        {
            JsonUtility.FromJsonOverwrite(W.FE.Read(World.savesPath, "PlayerData.txt"), PD);
            BGMController.current.musicSource.volume = PD.musicVolume;
        }
        VPC = VoxelPlayerController.current;
        // From here on, biome changes and save requests from the voxel controller run BiomeChanged
        // and Save.
        VPC.biomeChanged = BiomeChanged;
        VPC.save = Save;

        XZ.text = W.renderDistanceXZ.ToString();
        up.text = W.renderDistanceUp.ToString();
        DN.text = W.renderDistanceDown.ToString();

        musicSlider.value = PD.musicVolume;

        BGMController.current.musicSource.volume = PD.musicVolume;

        underGroundNames = new List<string>();
        // Regions are matched by type name. If several UnderGround regions existed, the last one's
        // biome list would be kept.
        foreach (Voxel_World_Gen.IRegion region in BlockGen.regions)
        {
            if (region.GetType().Name == "UnderGround")
            {
                Voxel_World_Gen.UnderGround underGround = region as Voxel_World_Gen.UnderGround;
                underGroundNames = underGround.requiredBiomes.ToList();
            }
        }
        health = gameObject.GetComponent<Health>();
        healthBar.maxValue = health.startingValue;
        healthBar.value = health.startingValue;
        // The bar reads health.value rather than the event info, so it always shows the
        // component's current value.
        health.HealthChanged += (HealthChangeInfo info) => { healthBar.value = health.value; };
        health.Died += (DeathInfo info) => { Debug.Log(info.murderer); health.isDead = true; };
        // stamina is not fetched here, so it must be assigned in the inspector before Start runs.
        staminaBar.maxValue = stamina.startingValue;
        staminaBar.value = stamina.startingValue;
        
        // Captures the normal speeds before any StaminaOut overwrites them, so StaminaPositive can
        // restore them.
        walkSpeed = VPC.walkSpeed;
        sprintSpeed = VPC.sprintSpeed;

        stamina.StaminaChanged += (float info) =>
        {
            staminaBar.value = info;
            if (stamina.value > 5.01f)
            {
                staminaBar.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                staminaBar.transform.GetChild(0).gameObject.SetActive(false);
            }
        };
        // Runs when forced recovery ends. Adding 4 moves stamina from 0 to 4, which is still below
        // 5.01, so the bar's first child stays hidden until regeneration passes that value.
        stamina.StaminaPositive += () => 
        {
            stamina.StaminaChange(4);
            VPC.walkSpeed = walkSpeed;
            VPC.sprintSpeed = sprintSpeed;
        };
        stamina.StaminaOut += () =>
        {
            VPC.walkSpeed = staminaOutSpeed;
            VPC.sprintSpeed = staminaOutSpeed;
        };
        foreach (ScriptableObject SO in toolItems)
        {
            toolByName.Add(SO.name, SO as ICoFToolItem);
        }
    }

	void Update()
    {
        // While airborne, the latest vertical speed is remembered; on the first grounded frame a
        // stored speed below -10 becomes damage. For example, -14 with scale 1 deals 14, then the
        // value resets so the hit is not repeated.
        if (VPC.isGrounded)
        {
            if (lastYSpeed < -10f)
            {
                health.Hit(new HitInfo(-lastYSpeed * fallDamageScale, "Gravity"));
                lastYSpeed = 0;
            }
        }
        else
        {
            lastYSpeed = VPC.ySpeed;
        }

        // Attacks are blocked during forced stamina recovery and while paused. Stamina is spent
        // only when the ray hits a collider within reach, and the target receives the tool's
        // damage through a "Hit" message.
        if (Input.GetMouseButtonDown(0) && stamina.recoveryTime <= 0 && !VPC.paused)
        {
            if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hit, VPC.reach))
            {
                hit.collider.gameObject.SendMessage("Hit", new HitInfo(VPC.tool.dmg, "Player"));
                stamina.StaminaChange(-attackSTMDMG);
            }
        }
        if (Input.GetButton("Sprint") && stamina.recoveryTime <= 0)
        {
            //take stamina while sprinting
            stamina.StaminaChange(-sprintDMG);
        }

        // Tool actions are looked up by the selected hotbar item's name, so only items whose name
        // matches a toolItems asset react to right and middle clicks.
        if(VPC.inventory.HotbarSelectedSlot.item != null)
        {
            if (toolByName.ContainsKey(VPC.inventory.HotbarSelectedSlot.item.name))
            {
                if (Input.GetMouseButtonDown(1))
                {
                    toolByName[VPC.inventory.HotbarSelectedSlot.item.name].RightClick();
                }
                if (Input.GetMouseButtonDown(2))
                {
                    toolByName[VPC.inventory.HotbarSelectedSlot.item.name].MiddleClick();
                }
            }
        }
    }

    private void FixedUpdate()
    {
        // Drops a light when its chunk is no longer loaded, or when the rendered chunk no longer
        // holds the "Light" block ID at that position. A remaining entry with a null or destroyed
        // object is replaced by a new prefab centred in the voxel, so (3,4,5) gets a light at
        // (3.5,4.5,5.5).
        foreach (Vector3 pos in lightOBJByPos.Keys)
        {
            if (!W.chunkByPos.ContainsKey(ChunkInfo.chunkPosByGlobalPos(pos)) ||
                (W.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].rendered &&
                 W.chunkByPos[ChunkInfo.chunkPosByGlobalPos(pos)].blockIDs[ChunkInfo.indexByLocalPos(pos - ChunkInfo.chunkPosByGlobalPos(pos))] != W.blockIDByName["Light"]))
            {
                lightOBJByPos.TryRemove(pos, out GameObject hit);
                if (hit != null)
                {
                    Destroy(hit);
                }
            }
            if (lightOBJByPos.TryGetValue(pos, out GameObject currentHit))
            {
                if (currentHit == null)
                {
                    lightOBJByPos.TryRemove(pos, out _);
                    currentHit = Instantiate(current.lightPrefab);
                    currentHit.transform.position = pos + (Vector3.one * 0.5f);
                    lightOBJByPos.TryAdd(pos, currentHit);
                }
            }
        }
    }

    public void UpdateRenderDistance()
    {
        // Unparsable text yields 0, and the clamp to 1..6 turns it into 1; "9" becomes 6. The
        // clamped values are written back to the fields, stored in PD for the current area, and
        // the world is flagged to rerun its chunk job.
        int.TryParse(XZ.text, out int xz);
        int.TryParse(up.text, out int upDis);
        int.TryParse(DN.text, out int downDis);
        Vector3Int renderDistance = new Vector3Int(Mathf.Clamp(xz, 1, 6), Mathf.Clamp(upDis, 1, 6), Mathf.Clamp(downDis, 1, 6));
        W.renderDistanceXZ = renderDistance.x;
        W.renderDistanceUp = renderDistance.y;
        W.renderDistanceDown = renderDistance.z;
        XZ.text = renderDistance.x.ToString();
        up.text = renderDistance.y.ToString();
        DN.text = renderDistance.z.ToString();

        if (underGround == true)
        {
            PD.renderDisUnder = renderDistance;
        }
        else
        {
            PD.renderDis = renderDistance;
        }
        W.chunkJobNeeded = true;
    }

    /// <summary>
    /// Copies the slider value into PD and onto the music source.
    /// </summary>
    public void UpdateAudio()
    {
        PD.musicVolume = musicSlider.value;
        BGMController.current.musicSource.volume = PD.musicVolume;
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Puts the stored render distances for the new area into the input fields, then calls
    /// UpdateRenderDistance to re-parse, clamp and apply them. underGround is set first so the
    /// values are stored back into the same PD field.
    /// </summary>
    public void BiomeChanged(string name)
    {
        biome = name;

        //lightning and sun handlers
        if (underGroundNames.Contains(name))
        {
            underGround = true;
            VPC.sun.SetActive(false);
            VPC.torch.SetActive(true);
            RenderSettings.skybox = VPC.belowGroundSkybox;
            RenderSettings.ambientIntensity = 0f;
            RenderSettings.fog = false;
            RenderSettings.ambientSkyColor = Color.black;
            XZ.text = PD.renderDisUnder.x.ToString();
            up.text = PD.renderDisUnder.y.ToString();
            DN.text = PD.renderDisUnder.z.ToString();
            UpdateRenderDistance();
            title.text = "Render Distance Low";
        }
        else
        {
            underGround = false;
            VPC.sun.SetActive(true);
            VPC.torch.SetActive(false);
            RenderSettings.skybox = VPC.aboveGroundSkybox;
            RenderSettings.ambientIntensity = 0.9f;
            RenderSettings.fog = true;
            RenderSettings.ambientSkyColor = VPC.previousAmbientColor;
            XZ.text = PD.renderDis.x.ToString();
            up.text = PD.renderDis.y.ToString();
            DN.text = PD.renderDis.z.ToString();
            UpdateRenderDistance();
            title.text = "Render Distance";
        }


        //music stuff
        if (name == "Void")
        {
            BGMController.current.enabled = false;
            BGMController.current.musicSource.Pause();
        }
        else
        {
            BGMController.current.enabled = true;
        }
    }

    /// <summary>
    /// Only when the world allows saving: inventory and the save system go first, then PD is
    /// rebuilt from the current position, render distances, seed and live music volume, and written
    /// as indented JSON.
    /// </summary>
    public void Save()
    {
        if (W.saveLoad)
        {
            InventoryController.current.UpdateItemsToSave();
            SaveSystem.Save();
            PD = new COFPlayerData(transform.position, PD.renderDis, PD.renderDisUnder, VPC.seed, BGMController.current.musicSource.volume);
            W.FE.Write(JsonUtility.ToJson(PD, true), World.savesPath, "PlayerData.txt");
        }
    }

    public COFPlayerData PD;
    public static PlayerController current;

    World W;
    VoxelPlayerController VPC;
    Health health;
    public Stamina stamina;
    /// <summary>
    /// Last vertical speed seen while airborne; only reset after fall damage is applied.
    /// </summary>
    float lastYSpeed;
}

/// <summary>
/// Adds the underground render distance and music volume to the saved player data. The
/// parameterless constructor supplies the defaults used when no save file exists. Each Vector3Int
/// is (horizontal, up, down), matching how UpdateRenderDistance maps x, y and z.
/// </summary>
public class COFPlayerData : PlayerData
{
    public Vector3Int renderDisUnder;
    public float musicVolume;

    public COFPlayerData()
    {
        pos = Vector3.zero;
        renderDis = new Vector3Int(5, 2, 2);
        renderDisUnder = new Vector3Int(2, 1, 6);
        seed = 5;
        musicVolume = 0.25f;
    }

    public COFPlayerData(Vector3 position, Vector3Int renderDistance, Vector3Int renderDisUnder, int seed, float musicVolume)
    {
        pos = position;
        renderDis = renderDistance;
        this.renderDisUnder = renderDisUnder;
        this.seed = seed;
        this.musicVolume = musicVolume;
    }
}
