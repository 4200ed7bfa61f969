// The three scenes in build order (0 main menu, 1 game, 2 biome editor): the objects and field values
// the scripts read, as a scene file would hold them. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voxel_World_Gen;

public static class Scenes
{
    /// <summary>
    /// Scene indices follow this order: Program loads 0, which is MainMenu, and the menu's Editor
    /// button loads 2.
    /// </summary>
    public static void Register()
    {
        Commands.Clear();
        Engine.AddScene(MainMenu);
        Engine.AddScene(Game);
        Engine.AddScene(Editor);
    }

    public static void MainMenu()
    {
        // Each scene first drops the previous scene's wiring, so Commands' dictionaries refer only
        // to this scene's objects.
        Commands.Clear();
        GameObject menuObj = Obj("Main Menu");
        MainMenuController menu = menuObj.AddComponent<MainMenuController>();
        menu.musicSource = menuObj.AddComponent<AudioSource>();
        GameObject loaderObj = Obj("Scene Loader");
        SceneLoader loader = loaderObj.AddComponent<SceneLoader>();
        loader.transition = loaderObj.AddComponent<Animator>();
        loader.transitionTime = 1;

        Transform canvas = Obj("Canvas").transform;
        // The three render distance fields share one end-edit handler, so finishing an edit in any
        // of them runs UpdateRenderDistance.
        menu.XZ = Field("XZ", canvas, menu.UpdateRenderDistance);
        menu.up = Field("Up", canvas, menu.UpdateRenderDistance);
        menu.DN = Field("Down", canvas, menu.UpdateRenderDistance);
        menu.seed = Field("Seed", canvas, menu.UpdateSeed);
        // Bar sets only the maximum, here 1, and wires UpdateAudio as the slider's edit action.
        menu.musicSlider = Bar("Music", canvas, 1, menu.UpdateAudio);
        // Play calls LoadScene with no argument, while Editor passes index 2.
        Button("Play", canvas, () => loader.LoadScene());
        Button("Editor", canvas, () => loader.LoadScene(2));
        Button("Quit", canvas, menu.Quit);
    }

    public static void Game()
    {
        Commands.Clear();
        // World generation: the data in Resources/Data is tuned against these noises and height steps.
        World.NoiseInfo[] noises =
        {
            new World.NoiseInfo { name = "Height", scale = 0.01f, TwoD = true },
            new World.NoiseInfo { name = "Moisture", scale = 3f, TwoD = true },
            new World.NoiseInfo { name = "Heat", scale = 5f, TwoD = true },
            new World.NoiseInfo { name = "Caves", scale = 3f, TwoD = false },
        };
        // The steps are listed by falling maxNoise, from 1.01 down to -0.5, each paired with its
        // own maxHeight.
        World.HeightStep[] heightSteps =
        {
            new World.HeightStep { maxNoise = 1.01f, maxHeight = 90 },
            new World.HeightStep { maxNoise = 0.45f, maxHeight = 55 },
            new World.HeightStep { maxNoise = 0f, maxHeight = 35 },
            new World.HeightStep { maxNoise = -0.5f, maxHeight = 25 },
        };

        // Prefabs: only their copies run.
        GameObject lightPrefab = Obj("Light");
        // Marked as a prefab and handed to PlayerController.lightPrefab below.
        Engine.MarkPrefab(lightPrefab);

        GameObject arrowPrefab = Obj("Arrow");
        // The arrow is a thin box of 0.1 by 0.1 by 0.5.
        arrowPrefab.transform.localScale = new Vector3(0.1f, 0.1f, 0.5f);
        BowsArrow arrow = arrowPrefab.AddComponent<BowsArrow>();
        arrow.timeToDestroy = 30;
        arrow.DMG = 5;
        arrow.RB = arrowPrefab.AddComponent<Rigidbody>();
        arrowPrefab.AddComponent<BoxCollider>();
        // The arrow's VoxelPhysics uses 0.05 for its up, down and side check distances.
        arrow.physV = Body(arrowPrefab.transform, 0.05f, 0.05f, 0.05f);
        Engine.MarkPrefab(arrowPrefab);
        Bow bow = ScriptableObject.CreateInstance<Bow>();
        bow.name = "Bow";
        // The bow holds the arrow prefab and is given to PlayerController.toolItems below.
        bow.arrow = arrowPrefab;
        bow.arrowsSpeed = 20;

        GameObject enemyPrefab = Obj("Enemy");
        enemyPrefab.transform.localScale = new Vector3(0.8f, 1.8f, 0.8f);
        EnemyTest enemy = enemyPrefab.AddComponent<EnemyTest>();
        Health enemyHealth = enemyPrefab.AddComponent<Health>();
        // The enemy's health bar below has a maximum of 10, matching this starting value.
        enemyHealth.startingValue = 10;
        enemyHealth.alignedWith = new[] { "Enemy" };
        enemy.CC = enemyPrefab.AddComponent<CharacterController>();
        enemy.physV = Body(enemyPrefab.transform, 0.1f, 0.1f, 0.1f);
        enemy.ATKSpeed = 1;
        enemy.speed = 2;
        enemy.sight = 10;
        enemy.maxFollow = 20;
        enemy.timeTillMoveToSet = 3;
        // The bar and text are children of the enemy, so Show skips them and prints healthText
        // inside the enemy's own line.
        enemy.healthBar = Bar("Health Bar", enemyPrefab.transform, 10);
        enemy.healthText = Text("Health Text", enemyPrefab.transform);
        Engine.MarkPrefab(enemyPrefab);

        // The world and its blocks (index = ID).
        World world = Obj("World").AddComponent<World>();
        world.chunkSize = 16;
        world.renderDistanceXZ = 32;
        world.renderDistanceUp = 16;
        world.renderDistanceDown = 16;
        world.chunksRenderPerFrame = 4;
        world.chunksToPoolPerFrame = 4;
        world.seed = 5;
        world.saveLoad = true;
        world.worldDataPath = "Resources/Data/";
        world.mat = Mat("Blocks");
        world.noises = noises;
        world.heightSteps = heightSteps;
        world.blocks = new List<Block>();
        // names and toughness are parallel arrays of 26 entries each, and toughness is read by the
        // same index i, so both must stay the same length. A block's ID is its position in the
        // list: Stone is 1, with toughness 1.5.
        string[] names = { "Air", "Stone", "Dirt", "Grass", "Sand", "Dark Dirt", "Snow", "Lava Rock", "Onyx", "Diamond Ore", "Iron Ore",
            "Coal Ore", "Gold Block", "Cactus", "Oak Log", "Oak Leaf", "Birch Log", "Birch Leaf", "Blood Log", "Blood Leaf", "Oak Planks",
            "Crafting Table", "Light", "Chest", "Furnace", "Structure Block" };
        float[] toughness = { 0, 1.5f, 0.5f, 0.6f, 0.5f, 0.6f, 0.3f, 2.5f, 5, 3, 2, 1.5f, 2.5f, 0.4f, 1, 0.2f, 1, 0.2f, 1, 0.2f, 0.8f, 1, 0.1f, 1, 1.5f, 1 };
        for (int i = 0; i < names.Length; i++)
        {
            Block block = NewItem<Block>(names[i], 64);
            // All six faces use the block's own index.
            block.faces = new[] { i, i, i, i, i, i };
            block.toughness = toughness[i];
            // The transparent blocks are Air (ID 0) and the three names ending in " Leaf": Oak
            // Leaf, Birch Leaf and Blood Leaf.
            block.transparent = i == 0 || names[i].EndsWith(" Leaf");
            // Set only for Light, Chest and Furnace.
            block.isTID = names[i] == "Light" || names[i] == "Chest" || names[i] == "Furnace";
            world.blocks.Add(block);
        }

        // The player: World's spawn (top block + 1.67) puts the box's bottom downCheckDis above the ground.
        GameObject player = Obj("Player");
        // The player box is 0.6 wide and 1.24 tall, and the camera sits 0.4 up from the player's
        // origin.
        player.transform.localScale = new Vector3(0.6f, 1.24f, 0.6f);
        GameObject cam = Obj("Main Camera", player.transform);
        cam.transform.localPosition = new Vector3(0, 0.4f, 0);
        cam.AddComponent<Camera>();
        GameObject torch = Obj("Torch", cam.transform);
        torch.SetActive(false);
        // The hit collider sits 1.5 ahead and 0.4 up, starts disabled, and is handed to
        // PlayerController.hitCollider below.
        BoxCollider hit = Obj("Hit Collider", player.transform).AddComponent<BoxCollider>();
        hit.transform.localPosition = new Vector3(0, 0.4f, 1.5f);
        hit.enabled = false;
        VoxelPlayerController vpc = player.AddComponent<VoxelPlayerController>();
        PlayerController pc = player.AddComponent<PlayerController>();
        Health health = player.AddComponent<Health>();
        health.startingValue = 100;
        health.alignedWith = new[] { "Player" };
        Stamina stamina = player.AddComponent<Stamina>();
        stamina.startingValue = 100;
        stamina.recoverySpeed = 10;
        stamina.recoveryTime = 3;
        vpc.characterController = player.AddComponent<CharacterController>();
        vpc.physV = Body(player.transform, 0.1f, 0.05f, 0.1f);
        vpc.walkSpeed = 4;
        vpc.sprintSpeed = 7;
        vpc.jumpHeight = 1.3f;
        vpc.reach = 5;
        // Tool's numbers are toughness, speed multiplier and damage. The bare hand is the fallback
        // tool, and the pickaxe and bow form the ToolItem list.
        vpc.toolDefault = Tool("Hand", 1, 1, 2);
        vpc.toolItems = new List<ToolItem> { Tool("Pickaxe", 3, 3, 4), Tool("Bow", 1, 1, 1) };
        vpc.sun = Obj("Sun");
        vpc.torch = torch;
        vpc.aboveGroundSkybox = Mat("Sky");
        vpc.belowGroundSkybox = Mat("Cave");
        // Both markers start inactive, and Show prints "looking at" only while the highlight
        // marker is active.
        vpc.highlightBlockOBJ = Marker("Highlight Block");
        vpc.placeBlockOBJ = Marker("Place Block");
        vpc.blockCanBreak = Color.white;
        vpc.blockUnbreakable = new Color(1, 0, 0);
        vpc.blockBroken = Color.black;
        vpc.displayChunkDebuggerOBJ = Obj("Chunk Outline");

        Transform canvas = Obj("Canvas").transform;
        vpc.loadingScreen = Obj("Loading Screen", canvas);
        Text("Loading Text", vpc.loadingScreen.transform);
        vpc.displayDebuggerOBJ = Obj("Debugger", canvas);
        Text("Debugger Text", vpc.displayDebuggerOBJ.transform, "Debug: B block, C chunk");
        vpc.displayBlockDebuggerOBJ = Obj("Block Debugger", canvas);
        foreach (string line in new[] { "Block", "Biome", "Chunk Index", "Top", "Pos" })
            Text(line, vpc.displayBlockDebuggerOBJ.transform);
        // blockText is child 0, the "Block" line, because the texts are created in the order
        // listed above.
        vpc.blockText = vpc.displayBlockDebuggerOBJ.transform.GetChild(0).gameObject;
        // Both bars have a maximum of 100, matching the starting values of Health and Stamina.
        pc.healthBar = Bar("Health", canvas, 100);
        pc.staminaBar = Bar("Stamina", canvas, 100);
        Obj("Stamina Fill", pc.staminaBar.transform);
        pc.hitCollider = hit;
        pc.lightPrefab = lightPrefab;
        pc.toolItems = new List<ScriptableObject> { bow };
        pc.sprintDMG = 0.5f;
        pc.attackSTMDMG = 10;
        pc.staminaOutSpeed = 2;
        pc.fallDamageScale = 2;
        pc.stamina = stamina;

        // The inventory: ten slots (0-8 the hotbar, 9 the arrows), then the items that are neither blocks nor tools.
        InventoryController inventory = Obj("Inventory Controller").AddComponent<InventoryController>();
        inventory.content = Obj("Slots", canvas).transform;
        inventory.items = new List<Item> { NewItem<Item>("Iron Ingot", 64), NewItem<Item>("Gold Ingot", 64), NewItem<Item>("Arrow", 64) };
        for (int i = 0; i < 10; i++)
            Slot<ItemSlot>("Slot " + i, inventory.content, inventory, true);
        vpc.inventory = inventory;

        // The panels VoxelPlayerController opens by name; the hand panel holds the settings.
        HandVUI hand = Panel<HandVUI>("Hand Panel", canvas);
        // Each panel's blockName is either a block name from the list above or "Hand"/"Inventory",
        // and IUIToEnable names the blockNames of other panels.
        hand.blockName = "Hand";
        hand.IUIToEnable = new[] { "Inventory" };
        pc.title = Text("Title", hand.transform, "Render Distance");
        // The hand panel reuses the menu's control names XZ, Up, Down and Music, now wired to
        // PlayerController's handlers.
        pc.XZ = Field("XZ", hand.transform, pc.UpdateRenderDistance);
        pc.up = Field("Up", hand.transform, pc.UpdateRenderDistance);
        pc.DN = Field("Down", hand.transform, pc.UpdateRenderDistance);
        pc.musicSlider = Bar("Music", hand.transform, 1, pc.UpdateAudio);
        Button("Quit", hand.transform, pc.Quit);

        InventoryVUI inventoryPanel = Panel<InventoryVUI>("Inventory Panel", canvas);
        inventoryPanel.blockName = "Inventory";
        inventoryPanel.IUIToEnable = new string[0];

        CraftingTableVUI table = Panel<CraftingTableVUI>("Crafting Table Panel", canvas);
        table.blockName = "Crafting Table";
        table.IUIToEnable = new[] { "Hand", "Inventory" };

        ChestVUI chest = Panel<ChestVUI>("Chest Panel", canvas);
        chest.blockName = "Chest";
        chest.IUIToEnable = new[] { "Hand", "Inventory" };
        chest.content = Obj("Chest Slots", chest.transform).transform;
        for (int i = 0; i < 10; i++)
            Slot<ChestItemSlot>("Chest Slot " + i, chest.content, inventory, false).toUpdate = chest;

        PickFunaceVUI furnace = Panel<PickFunaceVUI>("Furnace Panel", canvas);
        furnace.blockName = "Furnace";
        furnace.IUIToEnable = new[] { "Hand", "Inventory" };
        Transform furnaceSlots = Obj("Furnace Slots", furnace.transform).transform;
        furnace.fuel = Slot<FurnaceItemSlot>("Fuel", furnaceSlots, inventory, false);
        furnace.smelt = Slot<FurnaceItemSlot>("Smelt", furnaceSlots, inventory, false);
        furnace.prod = Slot<FurnaceItemSlot>("Product", furnaceSlots, inventory, false);
        foreach (FurnaceItemSlot slot in new[] { furnace.fuel, furnace.smelt, furnace.prod })
            slot.toModify = new ItemNameAndQuantity();
        // Both furnace bars run up to 1.
        furnace.smeltingProgress = Bar("Smelting Progress", furnace.transform, 1);
        furnace.fuelLeft = Bar("Fuel Left", furnace.transform, 1);
        furnace.colorToChange = Obj("Tint", furnace.transform).AddComponent<Image>();
        furnace.ironColor = new Color(0.8f, 0.8f, 0.8f);
        furnace.goldColor = new Color(1, 0.85f, 0.2f);

        StructureVUI structure = Panel<StructureVUI>("Structure Panel", canvas);
        structure.blockName = "Structure Block";
        structure.IUIToEnable = new string[0];
        structure.useWorldDataPath = true;
        structure.saveLocation = "Captured/";
        structure.blockPos = Text("Block Position", structure.transform);
        structure.startX = Field("Start X", structure.transform);
        structure.startY = Field("Start Y", structure.transform);
        structure.startZ = Field("Start Z", structure.transform);
        structure.endX = Field("End X", structure.transform);
        structure.endY = Field("End Y", structure.transform);
        structure.endZ = Field("End Z", structure.transform);
        // The end edit reports WritingName(false), and the select wired on the next line reports
        // WritingName(true). Commands.Type runs the select, then sets the text, then runs the end
        // edit.
        structure.nameField = Field("Name", structure.transform, () => structure.WritingName(false));
        Commands.Wire(structure.nameField.gameObject, select: () => structure.WritingName(true));
        Button("Save", structure.transform, structure.Save);
        vpc.UIOBJs = new[] { hand.gameObject, inventoryPanel.gameObject, table.gameObject, chest.gameObject, furnace.gameObject, structure.gameObject };

        // Recipes: from logs to planks and a crafting table in the inventory, the rest at the table.
        inventoryPanel.OBJs = new[]
        {
            Recipe(inventoryPanel.transform, "Oak Planks", 4, "Oak Log", 1),
            Recipe(inventoryPanel.transform, "Crafting Table", 1, "Oak Planks", 4),
        };
        // Requirements come as name, count pairs; for example, Light makes 4 from 1 Coal Ore and 1
        // Oak Planks. Buttons are named after their product, so "click Pickaxe" presses that
        // recipe.
        table.OBJs = new[]
        {
            Recipe(table.transform, "Pickaxe", 1, "Oak Planks", 3),
            Recipe(table.transform, "Chest", 1, "Oak Planks", 4),
            Recipe(table.transform, "Furnace", 1, "Stone", 8),
            Recipe(table.transform, "Bow", 1, "Oak Planks", 3),
            Recipe(table.transform, "Arrow", 4, "Oak Planks", 1),
            Recipe(table.transform, "Light", 4, "Coal Ore", 1, "Oak Planks", 1),
            Recipe(table.transform, "Structure Block", 1, "Stone", 4),
        };

        FurnaceController furnaces = Obj("Furnace Controller").AddComponent<FurnaceController>();
        // There are two smeltables, each taking 5 to smelt, and two fuels: Coal Ore lasts 20 and
        // Oak Planks 5.
        furnaces.furnaceItems = new List<FurnaceItem>
        {
            Smeltable("Iron Ore", "Iron Ingot"), Smeltable("Gold Block", "Gold Ingot"), Fuel("Coal Ore", 20), Fuel("Oak Planks", 5),
        };

        GameObject music = Obj("Music");
        BGMController bgm = music.AddComponent<BGMController>();
        bgm.musicSource = music.AddComponent<AudioSource>();
        bgm.musicTracks = new List<AudioClip>();
        for (int i = 1; i <= 3; i++)
            bgm.musicTracks.Add(AudioClip.Create("Track " + i, (20 + 10 * i) * 44100, 2, 44100, false));
        bgm.minMaxDelay = new Vector2(5, 20);

        EnemySpawner spawner = Obj("Enemy Spawner").AddComponent<EnemySpawner>();
        spawner.timeTestSpawn = 5;
        spawner.maxTimeTestSpawn = 5;
        spawner.distanceFromPlayer = 12;
        spawner.enemyPrefab = enemyPrefab;
    }

    public static void Editor()
    {
        Commands.Clear();
        EditorController editor = Obj("Biome Editor").AddComponent<EditorController>();
        Transform canvas = Obj("Canvas").transform;
        GameObject file = Obj("File", canvas);
        editor.fileSelect = file.AddComponent<TMP_Dropdown>();
        // The file dropdown starts with a single empty option.
        editor.fileSelect.options.Add(new TMP_Dropdown.OptionData(""));
        file.AddComponent<UIEvent>();
        GameObject save = Obj("Save", canvas);
        save.AddComponent<UIEvent>();
        editor.save = save.transform;
        // Direct children of Fields are the editor rows that Commands.Show prints through Row.
        editor.UIParent = Obj("Fields", canvas).transform;
        editor.worldDataPath = "Resources/Data/";

        // Row prefabs in the layout CreateUIHelper reads.
        GameObject fieldRow = Obj("Field Row");
        Text("Label", fieldRow.transform);
        // In the field row, the UIEvent sits on the input itself, so an edit reaches it through
        // the control. In the slider row below, it sits on the row, which Commands.Edited reaches
        // as the found object.
        Field("Input", fieldRow.transform).gameObject.AddComponent<UIEvent>();
        GameObject sliderRow = Obj("Slider Row");
        sliderRow.AddComponent<UIEvent>();
        Text("Label", sliderRow.transform);
        Text("Value", sliderRow.transform);
        // The slider spans -1 to 1.
        Bar("Slider", sliderRow.transform, 1).minValue = -1;
        GameObject buttonRow = Obj("Button Row");
        // The button row has only its label, so with a single child Commands.Find cannot match it
        // by label.
        Text("Label", buttonRow.transform);
        GameObject dropdownRow = Obj("Dropdown Row");
        dropdownRow.AddComponent<TMP_Dropdown>();
        foreach (GameObject prefab in new[] { fieldRow, sliderRow, buttonRow, dropdownRow })
            Engine.MarkPrefab(prefab);
        editor.inputFieldPrefab = fieldRow;
        editor.sliderPrefab = sliderRow;
        editor.buttonPrefab = buttonRow;
        editor.dropdownPrefab = dropdownRow;
    }

    /// <summary>
    /// The parent is set without keeping the world position, so the new child's local transform
    /// stays at its defaults.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static TMP_Text Text(string name, Transform parent, string text = "")
    {
        TMP_Text t = Obj(name, parent).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    static TMP_InputField Field(string name, Transform parent, Action endEdit = null)
    {
        TMP_InputField field = Obj(name, parent).AddComponent<TMP_InputField>();
        // Wire ignores a null action, so a field with no handler stays unwired. It still counts as
        // a control through its TMP_InputField.
        Commands.Wire(field.gameObject, edit: endEdit);
        return field;
    }

    static Slider Bar(string name, Transform parent, float max, Action changed = null)
    {
        // Only the maximum is set here; the minimum and value stay as the Slider's defaults.
        Slider slider = Obj(name, parent).AddComponent<Slider>();
        slider.maxValue = max;
        Commands.Wire(slider.gameObject, edit: changed);
        return slider;
    }

    /// <summary>
    /// The wired click is a button's only behaviour and the only thing that makes it count as a
    /// control in Commands.
    /// </summary>
    static void Button(string name, Transform parent, Action click) => Commands.Wire(Obj(name, parent), click);

    static T Panel<T>(string name, Transform parent) where T : Component => Obj(name, parent).AddComponent<T>();

    static T Slot<T>(string name, Transform parent, InventoryController inventory, bool isInventory) where T : ItemSlot
    {
        GameObject go = Obj(name, parent);
        T slot = go.AddComponent<T>();
        slot.image = Obj("Icon", go.transform).AddComponent<Image>();
        slot.quantityText = Text("Count", go.transform, "0");
        // The icon and count start hidden, with the count text set to "0".
        slot.image.gameObject.SetActive(false);
        slot.quantityText.gameObject.SetActive(false);
        slot.inventory = inventory;
        slot.isInventory = isInventory;
        return slot;
    }

    // A recipe button named after its product, with its icon as child 0; requirements come in name, count pairs.
    static GameObject Recipe(Transform parent, string product, int count, params object[] needs)
    {
        GameObject go = Obj(product, parent);
        CoFCraftingButton button = go.AddComponent<CoFCraftingButton>();
        Obj("Icon", go.transform).AddComponent<Image>();
        button.product.Add(new ItemNameAndQuantity(product, count));
        // needs must alternate a string and an int. An odd number of entries or a wrong type
        // throws when the list is read.
        for (int i = 0; i < needs.Length; i += 2)
            button.requirements.Add(new ItemNameAndQuantity((string)needs[i], (int)needs[i + 1]));
        return go;
    }

    static T NewItem<T>(string name, int maxStack) where T : Item, new()
    {
        // Each item gets a new sprite built from its name.
        return new T { name = name, image = new Sprite(name), maxStack = maxStack };
    }

    static ToolItem Tool(string name, float toughness, float speedMult, float dmg)
    {
        ToolItem tool = NewItem<ToolItem>(name, 1);
        tool.toughness = toughness;
        tool.speedMult = speedMult;
        tool.dmg = dmg;
        return tool;
    }

    static FurnaceItem Smeltable(string name, string product)
    {
        FurnaceItem item = NewItem<FurnaceItem>(name, 64);
        item.smeltable = true;
        item.smeltTime = 5;
        item.itemProduced = product;
        return item;
    }

    static FurnaceItem Fuel(string name, float seconds)
    {
        FurnaceItem item = NewItem<FurnaceItem>(name, 64);
        item.fuel = true;
        item.fuelTime = seconds;
        return item;
    }

    static Material Mat(string name) => new Material { name = name };

    static VoxelPhysics Body(Transform obj, float up, float down, float side) =>
        new VoxelPhysics { obj = obj, upCheckDis = up, downCheckDis = down, sideCheckDis = side };

    static GameObject Marker(string name)
    {
        GameObject go = Obj(name);
        // A marker carries an empty mesh and a material named after it, and starts inactive.
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name);
        go.SetActive(false);
        return go;
    }
}
