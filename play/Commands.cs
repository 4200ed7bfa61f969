// The player's side: typed commands become input, UI clicks and edits; show prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voxel_World_Gen;

public static class Commands
{
    // What a click, the end of an edit (or a slide) and a select do on a control; the scenes fill these.
    static readonly Dictionary<GameObject, Action> clicks = new Dictionary<GameObject, Action>();
    static readonly Dictionary<GameObject, Action> edits = new Dictionary<GameObject, Action>();
    static readonly Dictionary<GameObject, Action> selects = new Dictionary<GameObject, Action>();

    public static void Clear()
    {
        clicks.Clear();
        edits.Clear();
        selects.Clear();
    }

    /// <summary>
    /// A null action is skipped, so wiring only an edit keeps any click already set for the same
    /// control. A second non-null action of the same kind replaces the first.
    /// </summary>
    public static void Wire(GameObject control, Action click = null, Action edit = null, Action select = null)
    {
        if (click != null) clicks[control] = click;
        if (edit != null) edits[control] = edit;
        if (select != null) selects[control] = select;
    }

    /// <summary>
    /// Runs one command line. Blank lines and lines whose first word starts with # do nothing. Any
    /// exception thrown inside a command, such as a bad number or a missing control, becomes an
    /// "error:" line instead of stopping the host.
    /// </summary>
    public static void Run(string line)
    {
        List<string> a = Split(line);
        if (a.Count == 0 || a[0].StartsWith("#")) return;
        try
        {
            switch (a[0])
            {
                case "frames":
                    // With no count, one frame runs. The loop also stops as soon as Engine.Quit is
                    // set, so the remaining frames of a "frames 100" are dropped after a quit.
                    int n = a.Count > 1 ? int.Parse(a[1]) : 1;
                    for (int i = 0; i < n && !Engine.Quit; i++) Engine.Frame();
                    break;
                case "hold": Input.Hold(Arg(a, 1)); break;
                case "release": Input.Release(Arg(a, 1)); break;
                // The key is down for exactly one Engine.Frame and released afterwards. Reading
                // a[1] directly is safe because Arg has already checked that it exists.
                case "press":
                    Input.Hold(Arg(a, 1));
                    Engine.Frame();
                    Input.Release(a[1]);
                    break;
                case "axis": Input.SetAxis(Arg(a, 1), Number(Arg(a, 2))); break;
                case "click": Click(Find(Arg(a, 1))); break;
                // Every word after the control name is rejoined with single spaces. Unquoted runs
                // of spaces therefore collapse: type Seed 12   34 sets the text to "12 34", while
                // a quoted part keeps its spaces.
                case "type": Type(Find(Arg(a, 1)), string.Join(" ", a.Skip(2))); break;
                case "slide": Slide(Find(Arg(a, 1)), Number(Arg(a, 2))); break;
                case "choose": Choose(Find(Arg(a, 1)), Arg(a, 2)); break;
                case "show": Console.Write(Show()); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("error: unknown command " + a[0]); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>
    /// The exception message starts with the command word, so the printed line reads, for example,
    /// "error: click: missing argument".
    /// </summary>
    static string Arg(List<string> a, int i)
    {
        if (i >= a.Count) throw new Exception(a[0] + ": missing argument");
        return a[i];
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same way whatever the machine's locale is.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // Words split at spaces; a quoted part ("Chest Slot 3") is one word.
    static List<string> Split(string line)
    {
        var words = new List<string>();
        var word = new StringBuilder();
        // `any` records that the current word has begun. A pair of empty quotes therefore still
        // yields an empty word, while repeated spaces yield none.
        bool quoted = false, any = false;
        foreach (char c in line.Trim())
        {
            // A quote only toggles the mode and is itself dropped, so ab"c d"e becomes the single
            // word abc de.
            if (c == '"') { quoted = !quoted; any = true; }
            else if (c == ' ' && !quoted)
            {
                if (any) words.Add(word.ToString());
                word.Clear();
                any = false;
            }
            else { word.Append(c); any = true; }
        }
        if (any) words.Add(word.ToString());
        return words;
    }

    /// <summary>
    /// A matching name alone is not enough for Find. The object must also have a wired click or
    /// edit, or carry one of these components.
    /// </summary>
    static bool IsControl(GameObject go) =>
        clicks.ContainsKey(go) || edits.ContainsKey(go) || go.GetComponent<UIEvent>() != null || go.GetComponent<ItemSlot>() != null
        || go.GetComponent<CoFCraftingButton>() != null || go.GetComponent<TMP_InputField>() != null
        || go.GetComponent<Slider>() != null || go.GetComponent<TMP_Dropdown>() != null;

    // An active control by its name, or an editor row by the text of its label (child 0).
    static GameObject Find(string name)
    {
        // The first label match is only remembered and is returned after the whole scan. A control
        // whose own name matches therefore beats an editor row, even when the row comes earlier in
        // Engine.Objects.
        GameObject row = null;
        foreach (GameObject go in Engine.Objects)
        {
            if (!go.activeInHierarchy) continue;
            if (go.name == name && IsControl(go)) return go;
            // A row needs at least two children with a TMP_Text at child 0, so a lone label object
            // is never taken for a row.
            if (row == null && go.transform.childCount > 1 && go.transform.GetChild(0).GetComponent<TMP_Text>() is TMP_Text label
                && label.text == name)
                row = go;
        }
        if (row != null) return row;
        throw new Exception("no active control named " + name);
    }

    static T Part<T>(GameObject go) where T : Component
    {
        // The object itself is checked first, then its descendants. Passing an editor row
        // therefore resolves to the field, slider or dropdown inside it.
        T part = go.GetComponent<T>() ?? go.GetComponentsInChildren<T>().FirstOrDefault();
        if (part == null) throw new Exception(go.name + " has no " + typeof(T).Name);
        return part;
    }

    static void Edited(GameObject control, GameObject row)
    {
        // The order is: an edit action wired to the inner control, then a UIEvent on that control,
        // then a UIEvent on the found object. In the editor's slider row the slider has neither,
        // so the row's own UIEvent.Edit runs.
        if (edits.TryGetValue(control, out Action edit)) edit();
        else if (control.GetComponent<UIEvent>() != null) control.GetComponent<UIEvent>().Edit();
        else if (row.GetComponent<UIEvent>() != null) row.GetComponent<UIEvent>().Edit();
    }

    static void Click(GameObject go)
    {
        CoFCraftingButton recipe = go.GetComponent<CoFCraftingButton>();
        // Scene buttons are bare objects with no components, so they respond only through their
        // wired click, which is checked first.
        if (clicks.TryGetValue(go, out Action click)) click();
        else if (recipe != null)
        {
            // Its Start sets the icon; it runs on the frame after the panel opens.
            if (go.transform.GetChild(0).GetComponent<Image>().sprite == null)
                throw new Exception(go.name + " is not ready: run a frame after opening its panel");
            recipe.Clicked();
        }
        else if (go.GetComponent<UIEvent>() != null) go.GetComponent<UIEvent>().Edit();
        else if (go.GetComponent<ItemSlot>() != null) InventoryController.current.SlotClicked(go.GetComponent<ItemSlot>());
        else throw new Exception(go.name + " cannot be clicked");
    }

    static void Type(GameObject go, string text)
    {
        TMP_InputField field = Part<TMP_InputField>(go);
        // The select action runs before the text changes and the edit action runs after, imitating
        // focus followed by end of edit. For the structure name field this brackets the typing
        // with WritingName(true) and WritingName(false).
        if (selects.TryGetValue(field.gameObject, out Action select)) select();
        // The text is assigned in one step, so only the single Edited call reports the change.
        field.text = text;
        Edited(field.gameObject, go);
    }

    static void Slide(GameObject go, float value)
    {
        Slider slider = Part<Slider>(go);
        slider.value = value;
        // Edited runs after the new value is in place, so handlers read the updated value.
        Edited(slider.gameObject, go);
    }

    // An option by index, or by its text.
    static void Choose(GameObject go, string option)
    {
        TMP_Dropdown dropdown = Part<TMP_Dropdown>(go);
        // Matching by text comes first, so an option whose text is "2" is chosen by text even when
        // index 2 also exists.
        int index = dropdown.options.FindIndex(o => o.text == option);
        // int.TryParse sets index to 0 when it fails, so it is reset to -1. Without this, an
        // unknown name would pick the first option.
        if (index < 0 && !int.TryParse(option, out index)) index = -1;
        // This rejects both unknown text and out-of-range numbers. For example, "choose File 5"
        // fails on the editor's one-option file dropdown.
        if (index < 0 || index >= dropdown.options.Count) throw new Exception(go.name + " has no option " + option);
        dropdown.value = index;
        Edited(dropdown.gameObject, go);
    }

    // Every active text, field, slider, slot, dropdown, image and button, then the player and the prefabs' live copies.
    public static string Show()
    {
        var s = new StringBuilder();
        // This is null outside the biome editor, which turns off the editor-row handling below.
        Transform rows = EditorController.current != null ? EditorController.current.UIParent : null;
        foreach (GameObject go in Engine.Objects)
        {
            Transform parent = go.transform.parent;
            // Under starts at the object itself, so an enemy and all its parts are skipped here
            // and reported in the second loop instead. Children of slots and recipe buttons are
            // skipped through their parent, leaving only the slot or button line. Objects exactly
            // two levels below the rows container are folded into their row's line.
            if (!go.activeInHierarchy || Under<EnemyTest>(go.transform) || Under<ItemSlot>(parent) || Under<CoFCraftingButton>(parent)
                || (rows != null && parent != null && parent.parent == rows))
                continue;
            // A direct child of the rows container is a whole editor row, which Row prints as a
            // single line.
            if (rows != null && parent == rows)
            {
                s.AppendLine(Row(go));
                continue;
            }
            // Example: "slot Slot 0: Stone x12 (held)". The "(held)" suffix appears only on the
            // inventory's selected hotbar slot.
            ItemSlot slot = go.GetComponent<ItemSlot>();
            if (slot != null)
                s.AppendLine("slot " + go.name + ": " + (slot.item == null ? "empty" : slot.item.name + " x" + slot.quantity)
                    + (InventoryController.current != null && slot == InventoryController.current.HotbarSelectedSlot ? " (held)" : ""));
            // One object can print several lines, one for each of these components it carries.
            if (go.GetComponent<TMP_Text>() != null) s.AppendLine("text " + go.name + ": " + go.GetComponent<TMP_Text>().text);
            if (go.GetComponent<TMP_InputField>() != null) s.AppendLine("field " + go.name + ": " + go.GetComponent<TMP_InputField>().text);
            if (go.GetComponent<Slider>() != null) s.AppendLine("slider " + go.name + ": " + Value(go.GetComponent<Slider>()));
            TMP_Dropdown d = go.GetComponent<TMP_Dropdown>();
            if (d != null)
                s.AppendLine("dropdown " + go.name + ": [" + string.Join(", ", d.options.Select(o => "\"" + o.text + "\"")) + "] chosen " + d.value);
            if (go.GetComponent<Image>() != null) s.AppendLine("image " + go.name + ": " + Tint(go.GetComponent<Image>().color));
            // A plain button line is printed for a recipe button, or for any control that is not a
            // field, slider or dropdown. Slots are excluded because they already printed a slot
            // line.
            if (slot == null && (go.GetComponent<CoFCraftingButton>() != null || (IsControl(go) && go.GetComponent<TMP_InputField>() == null
                && go.GetComponent<Slider>() == null && d == null)))
                s.AppendLine("button " + go.name);
        }

        VoxelPlayerController vpc = VoxelPlayerController.current;
        if (vpc != null)
        {
            // The player line holds the position and camera angles, followed by flags that are
            // appended only when they are true.
            s.Append("player " + vpc.transform.position + " facing " + vpc.cam.eulerAngles + (vpc.paused ? " paused" : ""));
            if (PlayerController.current != null) s.Append(" biome " + PlayerController.current.biome);
            s.Append(vpc.sun.activeSelf ? " sun" : "").Append(vpc.torch.activeSelf ? " torch" : "");
            // The block name is found by looking up the ID stored at highlightIndex in the chunk's
            // blockIDs in World.current.blocks. It is printed only while the highlight is shown
            // and GetChunk finds the chunk.
            if (vpc.highlightBlockOBJ.activeSelf && World.current.GetChunk(vpc.highlightChunk, out Chunk chunk))
                s.Append(" looking at " + World.current.blocks[chunk.blockIDs[vpc.highlightIndex]].name + " " + vpc.highlightBlockOBJ.transform.position);
            s.AppendLine();
            if (vpc.displayChunkDebuggerOBJ.activeSelf) s.AppendLine("chunk outline " + vpc.displayChunkDebuggerOBJ.transform.position);
        }
        if (BGMController.current != null)
        {
            AudioSource music = BGMController.current.musicSource;
            // The volume uses invariant culture so that the line reads the same on every machine.
            s.AppendLine("music " + (music.isPlaying ? "playing " + music.clip.name : "silent") + " volume " + music.volume.ToString(CultureInfo.InvariantCulture));
        }
        // This loop ignores activeInHierarchy, so an inactive enemy is still listed, as "dead".
        foreach (GameObject go in Engine.Objects)
        {
            if (go.GetComponent<EnemyTest>() != null)
                s.AppendLine("enemy " + go.transform.position + (go.activeSelf ? " health " + go.GetComponent<EnemyTest>().healthText.text : " dead"));
            if (go.GetComponent<BowsArrow>() != null) s.AppendLine("arrow " + go.transform.position);
        }
        if (PlayerController.current != null)
            foreach (GameObject light in PlayerController.current.lightOBJByPos.Values)
                if (light != null) s.AppendLine("light " + light.transform.position);
        return s.ToString();
    }

    static bool Under<T>(Transform t)
    {
        // The walk starts at t itself, so Under<T>(go.transform) is true when go itself carries T.
        // A null t returns false.
        for (; t != null; t = t.parent)
            if (t.GetComponent<T>() != null) return true;
        return false;
    }

    /// <summary>
    /// Each channel is printed with two decimals; for example, white prints RGBA(1.00, 1.00, 1.00,
    /// 1.00).
    /// </summary>
    static string Tint(Color c) => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", c.r, c.g, c.b, c.a);

    /// <summary>
    /// Prints value/max; a music slider at half prints 0.5/1.
    /// </summary>
    static string Value(Slider slider) =>
        slider.value.ToString(CultureInfo.InvariantCulture) + "/" + slider.maxValue.ToString(CultureInfo.InvariantCulture);

    // An editor row: its label, then the field's text or the slider's value.
    static string Row(GameObject row)
    {
        // A row containing a field prints as "field" and one containing a slider as "slider". Any
        // other row prints "text" with only its label, for example a button row with just its
        // label.
        string label = row.transform.GetChild(0).GetComponent<TMP_Text>().text;
        TMP_InputField field = row.GetComponentsInChildren<TMP_InputField>().FirstOrDefault();
        if (field != null) return "field " + label + ": " + field.text;
        Slider slider = row.GetComponentsInChildren<Slider>().FirstOrDefault();
        if (slider != null) return "slider " + label + ": " + Value(slider);
        return "text " + label;
    }
}
