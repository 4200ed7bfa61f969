/*
 * Drives the first-person player in the voxel world. At start it registers blocks, tools and
 * object items in the inventory, collects the block UI panels by block name, and waits behind a
 * loading screen until nearby chunks are ready. Each frame, Update toggles panels, refreshes
 * biome-based lighting, resolves the held tool, raycasts for the targeted block and moves the
 * character through Velocity, which clips each axis with VoxelPhysics direction checks. Breaking
 * runs as a coroutine that owns the highlight colour until it ends, and placing happens inside
 * BlockLookingAt. On destroy, the save delegate writes world and player data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Voxel_World_Gen;

/*
  _____ Player Controller Component _____
  - Basic Movement
  - Loading World...
 */
public class VoxelPlayerController : MonoBehaviour
{
  // Different Scripts To Access:
  public Transform cam;
  /// <summary>
  /// Set in Awake so other scripts, such as the chest view, can read highlightChunk and
  /// highlightIndex before any Start runs.
  /// </summary>
  public static VoxelPlayerController current;
  public InventoryController inventory;
  /// <summary>
  /// Maps a block name, or "Hand", to its panel; a right click on a block whose name has an entry
  /// here opens that panel.
  /// </summary>
  public Dictionary<string, IVoxelPlayerUI> UIByName = new Dictionary<string, IVoxelPlayerUI>();
  public GameObject[] UIOBJs;
  public IVoxelPlayerUI[] UIs;
  public CharacterController characterController;
  public VoxelPhysics physV;
  public GameObject loadingScreen;
  public GameObject sun;
  public GameObject torch;
  // Set In Game Manager:
  [HideInInspector] public Vector3Int renderDistance;
  [HideInInspector] public int seed;
  /// <summary>
  /// Built from seed in Start; BiomeCheck and DisplayBlock sample it through BlockGen, so seed must
  /// be assigned before Start runs.
  /// </summary>
  FastNoiseLite noiseGen;
  // Unity Movement Stuff:
  public float walkSpeed;
  public float sprintSpeed;
  public float jumpHeight;
  bool isSprinting;
  bool jumping;
  [HideInInspector] public bool paused;
  [HideInInspector] public bool editingText;
  /// <summary>
  /// True only when the chunk at the player's position exists and is rendered; while it is false,
  /// Velocity returns zero movement.
  /// </summary>
  public bool activeChunk;
  /// <summary>
  /// Vertical speed; gravity keeps it between -55.5 and -0.05 while not jumping, and a jump writes
  /// a per-frame distance into it.
  /// </summary>
  public float ySpeed;
  public bool isGrounded;
  // Debugger Stuff
  public GameObject blockText;
  public Material aboveGroundSkybox;
  public Material belowGroundSkybox;
  [HideInInspector] public Color previousAmbientColor;
  // Check If There's A New Biome;
  [HideInInspector] public Vector3 highlightChunk;
  [HideInInspector] public Vector3 placeChunk;
  public System.Action<string> biomeChanged;
  [HideInInspector] public string lastBiome;
  // Save
  public System.Action save;
  // Block Stuff:
  [Header("BlockStuff")]
  public GameObject highlightBlockOBJ;
  MeshFilter highlightBlockMeshFilter;
  Mesh highlightBlockDefaultMesh;
  Material highlightMat;
  /// <summary>
  /// The block under the crosshair and the empty cell in front of it; both reset to nullBlock,
  /// whose name is "null", when nothing is targeted.
  /// </summary>
  Block highlightBlock = new Block();
  Block placeBlock = new Block();
  public Block nullBlock;
  public GameObject placeBlockOBJ;
  [HideInInspector] public int highlightIndex;
  [HideInInspector] public int placeIndex;
  public float reach;
  public ToolItem toolDefault;
  [HideInInspector] public ToolItem tool;
  public List<ToolItem> toolItems = new List<ToolItem>();
  public Dictionary<string, ToolItem> conversionToolTable = new Dictionary<string, ToolItem>();
  public List<ItemGameObject> gameObjectItems = new List<ItemGameObject>();
  public Dictionary<string, ItemGameObject> conversionGameObjectTable = new Dictionary<string, ItemGameObject>();
  /// <summary>
  /// Set when the mouse moves or the world changes, so the raycast in BlockLookingAt runs only when
  /// the target may differ.
  /// </summary>
  bool lookingUpdate = false;
  /// <summary>
  /// While a break coroutine runs, BlockLookingAt skips both highlighting and placing.
  /// </summary>
  bool breaking = false;
  public Color blockCanBreak;
  public Color blockUnbreakable;
  public Color blockBroken;

  // Debuggers:
  bool displayDebugger;
  public bool displayBlockDebugger;
  bool displayChunkDebugger;
  [Header("Debuggers")]
  public GameObject displayDebuggerOBJ;
  public GameObject displayBlockDebuggerOBJ;
  public GameObject displayChunkDebuggerOBJ;
  void Awake()
  {
    current = this;
  }
  void Start()
  {
    // OnDestroy invokes save, so it must be assigned here before the object can be destroyed.
    save = Save;
    biomeChanged += BiomeChanged;
    // Set All Start Related Values.
    cam = Camera.main.transform;
    noiseGen = new FastNoiseLite(seed);

    nullBlock = new Block(); nullBlock.name = "null";
    // Starting both on nullBlock lets the name checks against "null" treat the start as nothing
    // targeted.
    placeBlock = nullBlock; highlightBlock = nullBlock;

    // Set Highlight Block Values With Default MeshFilter.
    highlightBlockMeshFilter = highlightBlockOBJ.GetComponent<MeshFilter>();
    highlightBlockDefaultMesh = highlightBlockMeshFilter.mesh;
    // Set Mouse Values.
    Cursor.lockState = CursorLockMode.Locked;
    Cursor.visible = false;
    // Initialize Items With Conversion Tables
    foreach (Block block in World.current.blocks)
    {
      if (!inventory.itemByName.ContainsKey(block.name))
      {
        inventory.items.Add(block);
        inventory.itemByName.Add(block.name, new ItemQuantitySlots(inventory.items[inventory.items.Count - 1]));
      }
    }
    foreach (ToolItem item in toolItems)
    {
      // Dictionary.Add throws on a repeated key, so every tool name must be unique; the same holds
      // for object item names.
      conversionToolTable.Add(item.name, item);
      if (!inventory.itemByName.ContainsKey(item.name))
      {
        inventory.items.Add(item);
        inventory.itemByName.Add(item.name, new ItemQuantitySlots(inventory.items[inventory.items.Count - 1]));
      }
    }
    foreach (ItemGameObject item in gameObjectItems)
    {
      conversionGameObjectTable.Add(item.name, item);
      if (!inventory.itemByName.ContainsKey(item.name))
      {
        inventory.items.Add(item);
        inventory.itemByName.Add(item.name, new ItemQuantitySlots(inventory.items[inventory.items.Count - 1]));
      }
    }
    UIs = new IVoxelPlayerUI[UIOBJs.Length];
    for (int i = 0; i < UIOBJs.Length; i++)
    {
      UIs[i] = UIOBJs[i].GetComponent<IVoxelPlayerUI>();
    }
    // Every panel is closed and registered under its block name; two panels reporting the same
    // name make Add throw.
    foreach (var item in UIs)
    {
      // Close All UI
      item.Toggle(false);
      UIByName.Add(item.BlockName(), item);
    }
    physV.CalculateBounds();
    // Highlight Block Material.
    highlightMat = highlightBlockOBJ.GetComponent<MeshRenderer>().sharedMaterial;
    displayDebuggerOBJ.SetActive(false);
    displayBlockDebuggerOBJ.SetActive(false);
    displayChunkDebuggerOBJ.SetActive(false);

    previousAmbientColor = RenderSettings.ambientSkyColor;
    // paused stays true until Loading finishes, so Update returns early and the player stays
    // still.
    paused = true;
    StartCoroutine(Loading());
  }
  IEnumerator Loading()
  {
    loadingScreen.SetActive(true);
    int initialRPF = World.current.chunksRenderPerFrame;
    int initialPPF = World.current.chunksToPoolPerFrame;
    // Chunk throughput is raised tenfold for rendering and fivefold for pooling while loading,
    // then restored; for example, 2 rendered per frame becomes 20.
    World.current.chunksRenderPerFrame = initialRPF * 10;
    World.current.chunksToPoolPerFrame = initialPPF * 5;
    bool currentCheckActive = false;
    Chunk thisChunk = null;
    // Repeats each frame until the player's own chunk has been seen rendered at least once and
    // both the job queue and the needed-chunk list are empty.
    while (currentCheckActive == false || (World.current.chunkJobInfo.Count > 0 || World.current.chunksNeeded.Count > 0))
    {
      loadingScreen.transform.GetChild(0).GetComponent<TMP_Text>().text = "Chunks To Initialize: " + World.current.chunksNeeded.Count;
      if (World.current.GetChunk(transform.position, out thisChunk))
      {
        if (thisChunk.rendered)
        {
          currentCheckActive = true;
        }
      }
      yield return null;
    }
    World.current.chunksRenderPerFrame = initialRPF;
    World.current.chunksToPoolPerFrame = initialPPF;
    loadingScreen.SetActive(false);
    paused = false;
  }
  IEnumerator JumpDelay()
  {
    jumping = true;
    isGrounded = false;
    // Each frame rises 7 percent of jumpHeight. With a height of 1, that is 0.07 per frame for 15
    // frames, since 1 - 14 × 0.07 = 0.02 is still above zero.
    float percent = 0.07f;
    float disPS = jumpHeight * percent;
    float JH = jumpHeight;
    while (JH > 0)
    {
      ySpeed = disPS;
      JH -= disPS;
      // The upward check writes the allowed distance back into ySpeed, and a true result stops the
      // rise early.
      if (physV.CheckDirection(2, ySpeed, out ySpeed))
        break;
      yield return null;
    }
    jumping = false;
    yield return null;
  }
  void Update()
  {
    // The inventory button flips pause, closes every panel, then opens the Hand panel plus the
    // names it returns; when pause turns off, all of them close.
    if (Input.GetButtonDown("Inventory") && !editingText)
    {
      paused = !paused;
      foreach (var item in UIs)
      {
        item.Toggle(false);
      }
      string[] toEnable = UIByName["Hand"].Toggle(paused);
      foreach (var item in toEnable)
      {
        UIByName[item].Toggle(paused);
      }
    }
    if (paused)
      return;
    Chunk thisChunk = null;
    activeChunk = false;
    if (World.current.GetChunk(transform.position, out thisChunk))
    {
      if (thisChunk.rendered)
      {
        activeChunk = true;
      }
    }

    BiomeCheck();
    Debuggers();
    Item holdItem = inventory.HotbarSelectedSlot.item;
    // The held item replaces the default tool only when its name is in the tool table; an empty
    // hand or any other item uses toolDefault.
    tool = toolDefault;
    if (holdItem != null)
    {
      if (conversionToolTable.ContainsKey(holdItem.name))
        tool = conversionToolTable[holdItem.name];
    }
    float mouseX = Input.GetAxis("Mouse X");
    float mouseY = Input.GetAxis("Mouse Y");
    if (mouseX != 0 || mouseY != 0)
    {
      lookingUpdate = true;
    }
    BlockLookingAt();

    // Right click opens the targeted block's panel only with an empty hand or a held block item.
    // BlockLookingAt has already run this frame, so the same click may also have placed a held
    // block.
    if (Input.GetKeyDown(KeyCode.Mouse1))
    {
      if (UIByName.ContainsKey(highlightBlock.name))
      {
        if (holdItem == null || World.current.blockByName.ContainsKey(holdItem.name))
        {
          paused = !paused;
          string[] toEnable = UIByName[highlightBlock.name].Toggle(paused);
          foreach (var item in toEnable)
          {
            UIByName[item].Toggle(paused);
          }
        }
      }
    }

    // A jump starts only when direction 3, the same check Velocity uses for ground, reports
    // contact and no jump coroutine is running.
    if (Input.GetButton("Jump") && physV.CheckDirection(3, 0, out _) && !jumping)
    {
      StartCoroutine(JumpDelay());
    }
    // Mouse X turns around the camera's local up and Mouse Y around its local right; Velocity
    // strips the roll this builds up.
    cam.Rotate(Vector3.right * -mouseY * 1);
    cam.Rotate(Vector3.up * mouseX * 1);
    characterController.Move(Velocity());
    // The tilt roll is applied after Velocity has zeroed roll, so it lasts only until the next
    // frame's Velocity call.
    if (Input.GetButton("Tilt Clockwise"))
    {
      cam.Rotate(Vector3.forward * -50);
    }
    else if (Input.GetButton("Tilt CounterClockwise"))
    {
      cam.Rotate(Vector3.forward * 50);
    }
  }

  /// <summary>
  /// Builds this frame's displacement: vertical speed plus walk or sprint input, turned by the
  /// camera's yaw, scaled by deltaTime, then clipped per axis by VoxelPhysics.
  /// </summary>
  public Vector3 Velocity()
  {
    // Outside a rendered chunk, the player is held still and the world is flagged to run chunk
    // jobs.
    if (!activeChunk)
    {
      World.current.chunkJobNeeded = true;
      return Vector3.zero;
    }
    float horizontal = Input.GetAxis("Horizontal");
    float vertical = Input.GetAxis("Vertical");
    if (!jumping && activeChunk)
    {
      // At 60 fps, ySpeed drops by about 0.163 per frame, from -0.05 to about -0.213 after one
      // frame. The upper bound of -0.05 keeps a small downward push, so the ground check keeps
      // firing.
      ySpeed = Mathf.Clamp(ySpeed - 9.8f * Time.deltaTime, -55.5f, -0.05f);
    }
    Vector3 vel = new Vector3(0, ySpeed, 0);
    if (Input.GetButton("Sprint"))
    {
      vel += new Vector3(horizontal, 0, vertical) * sprintSpeed;
    }
    else
    {
      vel += new Vector3(horizontal, 0, vertical) * walkSpeed;
    }

    cam.eulerAngles = new Vector3(cam.eulerAngles.x, cam.eulerAngles.y, 0);

    // Rotating by yaw alone makes movement input follow where the camera faces horizontally,
    // ignoring pitch.
    vel = Quaternion.Euler(0, cam.eulerAngles.y, 0) * vel;
    // During a jump, only the horizontal part is scaled by deltaTime, because ySpeed already holds
    // a per-frame distance from JumpDelay.
    if (jumping)
    {
      vel = new Vector3(vel.x, 0, vel.z) * Time.deltaTime + new Vector3(0, vel.y, 0);
    }
    else
      vel *= Time.deltaTime;
    // When the downward check reports contact, vel.y becomes the distance it allows and ySpeed
    // resets to the -0.05 floor; jumping skips this.
    if (physV.CheckDirection(3, vel.y, out float affectedY) && !jumping)
    {
      ySpeed = -0.05f;
      isGrounded = true;
      vel.y = affectedY;
    }
    else
      isGrounded = false;
    // Each horizontal axis is checked only in the direction it moves: 5 and 4 for positive and
    // negative x, 1 and 0 for positive and negative z. The allowed distance then replaces that
    // axis value.
    if (vel.x > 0)
    {
      if (physV.CheckDirection(5, vel.x, out affectedY))
      {
        vel.x = affectedY;
      }
    }
    else if (vel.x < 0)
    {
      if (physV.CheckDirection(4, vel.x, out affectedY))
      {
        vel.x = affectedY;
      }
    }
    if (vel.z > 0)
    {
      if (physV.CheckDirection(1, vel.z, out affectedY))
      {
        vel.z = affectedY;
      }
    }
    else if (vel.z < 0)
    {
      if (physV.CheckDirection(0, vel.z, out affectedY))
      {
        vel.z = affectedY;
      }
    }
    return vel;
  }
  public void BiomeCheck()
  {
    // Samples the generator at the player's floored cell. biomeChanged fires only when the biome
    // type name differs from lastBiome, which starts null, so the first call always fires.
    Vector3 vector = new Vector3(Mathf.Floor(transform.position.x), Mathf.Floor(transform.position.y), Mathf.Floor(transform.position.z));
    Dictionary<string, float> noiseByName = BlockGen.CreateNoiseByName(vector, noiseGen);
    int height = BlockGen.HeigthByNoise(noiseByName["Height"]);
    string name = BlockGen.BiomeToUse(vector, noiseGen, noiseByName, height).GetType().Name;
    if (name != lastBiome)
    {
      lastBiome = name;
      biomeChanged.Invoke(name);
    }
  }
  public void BiomeChanged(string name)
  {
    // The type name DefaultBaseUnder selects underground lighting with the torch on, sun and fog
    // off and black ambient; any other biome restores the ambient colour saved in Start.
    if (name == "DefaultBaseUnder")
    {
      sun.SetActive(false);
      torch.SetActive(true);
      RenderSettings.skybox = belowGroundSkybox;
      RenderSettings.ambientIntensity = 0f;
      RenderSettings.fog = false;
      RenderSettings.ambientSkyColor = Color.black;
    }
    else
    {
      sun.SetActive(true);
      torch.SetActive(false);
      RenderSettings.skybox = aboveGroundSkybox;
      RenderSettings.ambientIntensity = 0.9f;
      RenderSettings.fog = true;
      RenderSettings.ambientSkyColor = previousAmbientColor;
    }
  }
  public void BlockLookingAt()
  {
    // The ray runs reach units along the camera's forward direction. A hit counts only when the
    // cell before it is Air, and that cell becomes the placement target.
    if (lookingUpdate)
    {
      bool found = false;
      VoxelPhysics.RaycastInfo info;
      if (VoxelPhysics.Raycast(cam.position, cam.forward, reach, out info))
      {
        highlightChunk = info.chunk.transform.position;
        highlightIndex = info.blockIndex;
        highlightBlock = World.current.blocks[info.chunk.blockIDs[highlightIndex]];
        // Floored hit position plus 0.5 centres the marker on the block; for example, a hit at
        // (3.7, 10.2, -1.4) puts it at (3.5, 10.5, -1.5).
        highlightBlockOBJ.transform.position = new Vector3(Mathf.Floor(info.position.x), Mathf.Floor(info.position.y), Mathf.Floor(info.position.z)) + new Vector3(0.5f, 0.5f, 0.5f);
        if (info.blockNamePrevious == "Air")
        {
          placeChunk = info.chunkPrevious.transform.position;
          placeIndex = info.blockIndexPrevious;
          placeBlock = World.current.blocks[info.chunkPrevious.blockIDs[placeIndex]];
          placeBlockOBJ.transform.position = new Vector3(Mathf.Floor(info.positionPrevious.x), Mathf.Floor(info.positionPrevious.y), Mathf.Floor(info.positionPrevious.z)) + new Vector3(0.5f, 0.5f, 0.5f);
          found = true;
        }
      }
      // With no valid target, both markers hide, both blocks reset to nullBlock, and raycasting
      // stops until mouse movement or a block change sets lookingUpdate again.
      if (!found)
      {
        placeBlockOBJ.SetActive(false);
        highlightBlockOBJ.SetActive(false);
        placeBlock = nullBlock; highlightBlock = nullBlock;
        lookingUpdate = false;
      }
    }
    if (!breaking)
    {
      if (highlightBlock.name != "null" && highlightBlock.name != "Air")
      {
        highlightBlockOBJ.SetActive(true);
        // The marker colour shows whether the current tool's toughness reaches the block's.
        if (highlightBlock.toughness > tool.toughness)
        {
          highlightMat.color = blockUnbreakable;
        }
        else
        {
          highlightMat.color = blockCanBreak;
        }
        Chunk thisChunk;
        // The result of GetChunk is not checked, so a chunk is expected at highlightChunk whenever
        // a block is highlighted.
        World.current.GetChunk(highlightChunk, out thisChunk);
        if (Input.GetMouseButton(0) && thisChunk.rendered)
        {
          // Holding the left button starts the break coroutine, which sets breaking and so
          // prevents further starts until it ends.
          StartCoroutine(Breaking(thisChunk));
        }
      }
      if (placeBlock.name == "Air" && highlightBlock.name != "Air" && highlightBlock.name != "null") // Then Check If Place Block.
      {
        ItemSlot currentHotbarSlot = inventory.HotbarSelectedSlot;
        Chunk thisChunk;
        World.current.GetChunk(placeChunk, out thisChunk);
        // Placing needs a held item whose name is also a block name; the preview marker shows only
        // then.
        if (currentHotbarSlot.item != null && World.current.blockByName.ContainsKey(currentHotbarSlot.item.name))
        {
          placeBlockOBJ.SetActive(true);
          if (Input.GetMouseButtonDown(1) && thisChunk.rendered)
          {
            if (conversionGameObjectTable.ContainsKey(currentHotbarSlot.item.name))
            {
              Debug.Log("GameObjects Not available. Should we be trying to enable them?");
              return;
            }
            else
            {
              // The block ID is looked up by the held item's name, so item and block names must
              // match.
              thisChunk.PlaceBlock(placeIndex, World.current.blockIDByName[currentHotbarSlot.item.name]);
              if (World.current.blockByName[currentHotbarSlot.item.name].isTID)
              {
                // Blocks flagged isTID get a data object whose type is found by name: the item
                // name with Data appended, in the Voxel_World_Gen namespace. It is created at the
                // chunk position plus the cell's local offset.
                ITypeIndexData newITID = System.Activator.CreateInstance(System.Type.GetType("Voxel_World_Gen." + currentHotbarSlot.item.name + "Data")) as ITypeIndexData;
                newITID.Create(placeChunk + ChunkInfo.localPosByIndex(placeIndex));
              }
              // Split(1) removes one item from the held stack, and lookingUpdate forces a fresh
              // raycast because the target cell is now filled.
              currentHotbarSlot.Split(1);
              lookingUpdate = true;
            }
          }
        }
        else
        {
          placeBlockOBJ.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// The time needed is block toughness divided by the tool's speedMult, or doubled with no drop
  /// when the tool is too weak. For example, toughness 3 with speedMult 1.5 takes 2 seconds, and
  /// with a weaker tool it takes 6.
  /// </summary>
  public IEnumerator Breaking(Chunk chunk)
  {
    breaking = true;
    // The index is captured at the start, so a change of target while the timer runs cancels the
    // break.
    int index = highlightIndex;
    bool breakable = true;
    float toDestroy = highlightBlock.toughness;
    float passed = 0;
    if (toDestroy > tool.toughness)
    {
      toDestroy *= 2;
      breakable = false;
    }
    else
    {
      toDestroy /= tool.speedMult;
    }
    Color blockOriginal = highlightMat.color;
    passed = 0;
    while (passed < toDestroy)
    {
      // Releasing the button, losing the marker or looking at another index cancels; meanwhile the
      // marker colour blends toward blockBroken by the fraction of time passed.
      if (!highlightBlockOBJ.activeSelf || Input.GetMouseButtonUp(0) || index != highlightIndex)
        break;
      highlightMat.color = Color.Lerp(blockOriginal, blockBroken, Mathf.InverseLerp(0, toDestroy, passed));
      yield return null;
      passed += Time.deltaTime;
    }
    if (highlightBlockOBJ.activeSelf && !Input.GetMouseButtonUp(0) && index == highlightIndex)
    {
      if (!highlightBlock.notVoxel)
      {
        chunk.BreakBlock(highlightIndex);
      }
      else
      {
        Debug.Log("GameObjects Not available. Should we be trying to enable them?");
      }
      if (breakable)
      {
        string itemName = "null";
        if (conversionToolTable.ContainsKey(itemName))
        {
          itemName = conversionToolTable[itemName].name;
        }
        else
        {
          itemName = highlightBlock.name;
        }
        ItemSlot emptySlot = null;
        bool stacked = false;
        // Slots are scanned in reverse of GetComponentsInChildren order. The first non-full stack
        // with the same name takes one item; otherwise the first empty slot met is filled, and
        // with neither nothing is added.
        ItemSlot[] allSlots = inventory.content.GetComponentsInChildren<ItemSlot>();
        System.Array.Reverse(allSlots);
        foreach (ItemSlot item in allSlots)
        {
          if (item.item != null)
          {
            if (item.item.name == itemName)
            {
              if (item.quantity < item.item.maxStack)
              {
                item.Add(1);
                stacked = true;
                break;
              }
            }
          }
          else
          {
            if (emptySlot == null)
            {
              emptySlot = item;
            }
          }
        }
        if (!stacked && emptySlot != null)
        {
          emptySlot.Fill(inventory.itemByName[itemName].item, 1);
        }
      }
    }
    // Whether the break completed or was cancelled, the coroutine restores the colour, hides both
    // markers and resets both targets, forcing a new raycast next frame.
    lookingUpdate = true;
    breaking = false;
    highlightMat.color = blockOriginal;
    placeBlockOBJ.SetActive(false);
    highlightBlockOBJ.SetActive(false);
    placeBlock = nullBlock; highlightBlock = nullBlock;
  }

  // Debugger Things:
  public void Debuggers()
  {
    // F3 must be held for the debug overlay. B and C toggle the block and chunk panels only while
    // it is held, and both panels show only while a real block is targeted.
    if (Input.GetKey(KeyCode.F3))
    {
      displayDebugger = true;
    }
    else
    {
      displayDebugger = false;
    }
    displayDebuggerOBJ.SetActive(displayDebugger);
    if (Input.GetKeyDown(KeyCode.B) && displayDebugger)
    {
      displayBlockDebugger = !displayBlockDebugger;
    }
    displayBlockDebuggerOBJ.SetActive(false);
    if (displayBlockDebugger && highlightBlock.name != "Air" && highlightBlock.name != "null")
    {
      displayBlockDebuggerOBJ.SetActive(true);
      DisplayBlock();
    }

    if (Input.GetKeyDown(KeyCode.C) && displayDebugger)
    {
      displayChunkDebugger = !displayChunkDebugger;
    }
    displayChunkDebuggerOBJ.SetActive(false);
    if (displayChunkDebugger && highlightBlock.name != "Air" && highlightBlock.name != "null")
    {
      displayChunkDebuggerOBJ.SetActive(true);
      // Centres a cube on the chunk whose corner is highlightChunk and scales it 0.01 percent
      // above ChunkInfo.size.
      displayChunkDebuggerOBJ.transform.position = highlightChunk + (Vector3.one * (ChunkInfo.size / 2));
      displayChunkDebuggerOBJ.transform.localScale = new Vector3(ChunkInfo.size, ChunkInfo.size, ChunkInfo.size) * 1.0001f;
    }
  }
  public void DisplayBlock()
  {
    Chunk thisChunk;
    World.current.GetChunk(highlightChunk, out thisChunk);
    // Removing the 0.5 centring offset recovers the block's integer cell, which is then sampled
    // the same way BiomeCheck samples the player's cell.
    Vector3 blockOBJPosition = highlightBlockOBJ.transform.position - new Vector3(0.5f, 0.5f, 0.5f);
    Dictionary<string, float> noiseByName = BlockGen.CreateNoiseByName(blockOBJPosition, noiseGen);
    int heightByNoise = BlockGen.HeigthByNoise(noiseByName["Height"]);
    string biomeName = BlockGen.BiomeToUse(blockOBJPosition, noiseGen, noiseByName, heightByNoise).GetType().Name;
    displayBlockDebuggerOBJ.SetActive(true);
    displayBlockDebuggerOBJ.transform.GetChild(0).GetComponent<TMP_Text>().text = "Block: " + highlightBlock.name;
    displayBlockDebuggerOBJ.transform.GetChild(1).GetComponent<TMP_Text>().text = "Biome: " + biomeName;
    displayBlockDebuggerOBJ.transform.GetChild(2).GetComponent<TMP_Text>().text = "Chunk Index: " + highlightIndex;
    displayBlockDebuggerOBJ.transform.GetChild(3).GetComponent<TMP_Text>().text = "Top: " + heightByNoise;
    displayBlockDebuggerOBJ.transform.GetChild(4).GetComponent<TMP_Text>().text = "Pos: " + blockOBJPosition;
  }

  //Save World;
  void OnDestroy()
  {
    save.Invoke();
  }
  public void Save()
  {
    // Nothing is written unless the world has saveLoad set; the player file stores position,
    // render distance and seed as indented JSON.
    if (World.current.saveLoad)
    {
      inventory.UpdateItemsToSave();
      SaveSystem.Save();
      PlayerData data = new PlayerData(transform.position, renderDistance, seed);
      World.current.FE.Write(JsonUtility.ToJson(data, true), World.savesPath, "PlayerData.txt");
    }
  }
}

[System.Serializable]
public class CustomItem : Item
{
}

[System.Serializable]
public class ToolItem : CustomItem
{
  /// <summary>
  /// toughness is compared with a block's toughness to decide whether it can break, and speedMult
  /// divides the break time.
  /// </summary>
  public float toughness;
  public float speedMult;
  public float dmg;
}
[System.Serializable]
public class ItemGameObject : CustomItem
{
  // Optional GameObject Prefab To Instantiate Instead.
  public GameObject OBJ;
  // List of prefabs to instantiate instead. Overrides Single Prefab
  public List<GameObject> randomizedObjects;
  // Optional Size To Change OBJ Size By;
  public Vector3 size;
}

/// <summary>
/// Holds exactly the three values Save writes to the player data file as JSON.
/// </summary>
public class PlayerData
{
  public Vector3 pos;
  public Vector3Int renderDis;
  public int seed;
  public PlayerData() { }
  public PlayerData(Vector3 position, Vector3Int renderDistance, int seed)
  {
    pos = position;
    renderDis = renderDistance;
    this.seed = seed;
  }
}
