// Host example: does the engine's part for the game. It builds the two scenes and their prefabs in code (art is blank,
// each sprite a placeholder named after what it shows), runs the frames and passes on the player's clicks and drags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds every prefab once in the static constructor, which runs before Main, and registers one
/// builder per scene; each command then acts on the live objects and moves time on only in whole
/// frames of FrameTime.
/// </summary>
public static class Host
{
    public const float FrameTime = 1 / 60f;

    /// <summary>
    /// Keyed by the name given to Prefab, so the block prefabs must be built before the lines,
    /// which look them up here and would otherwise throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    static Host()
    {
        GameObject[] skins = { Snake("Green Snake"), Snake("Gold Snake") };
        foreach (string type in new[] { "Green", "Red", "Double", "Half", "Speed", "Shield" })
            Block(type);
        Line("Line", false);
        Line("Saw Line", true);
        foreach (string colour in new[] { "Green", "Red" })
            Prefab(colour + " Floating Text").AddComponent<FloatingText>().gameObject.AddComponent<Text>();

        // A builder runs on every load of its scene, so each load makes fresh scene objects while
        // the prefabs and the skins array stay the same.
        SceneManager.AddScene("Main Menu", () => BuildMainMenu(skins));
        SceneManager.AddScene("Game", BuildGame);
    }

    /// <summary>
    /// Reads commands, one a line, until the input ends; an optional first argument seeds Random
    /// </summary>
    public static void Main(string[] args)
    {
        // Fixes the decimal point both for the numbers that drag and wait parse and for the
        // coordinates that Show prints, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // A seed gives the same random lines on each run of the same commands; a first argument
        // that is not an integer makes int.Parse throw.
        Start(args.Length > 0 ? int.Parse(args[0]) : null);
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Run(line.Trim()));
    }

    /// <summary>
    /// A first start: nothing kept, nothing saved, "Main Menu" loaded
    /// </summary>
    public static void Start(int? seed)
    {
        // Managers is kept across loads, so it survives an earlier Start; destroying it makes the
        // managers' static instances compare equal to null, so the menu's new ones take their
        // place.
        GameObject managers = GameObject.Find("Managers");
        if (managers)
            Object.Destroy(managers);
        PlayerPrefs.DeleteAll();
        if (seed != null)
            UnityEngine.Random.InitState(seed.Value);
        SceneManager.LoadScene("Main Menu");
        Engine.Step(FrameTime);
    }

    public static string Run(string command)
    {
        // Splits only at the first space, so "click Play Button" keeps the whole button name as
        // its argument.
        string[] words = command.Split(' ', 2);
        string argument = words.Length > 1 ? words[1] : string.Empty;
        // A drag or wait without a number falls through to the unknown command reply, while an
        // empty line gives no output.
        bool number = float.TryParse(argument, out float value);
        if (words[0] == "click")
            return Click(argument) ? string.Empty : "no button \"" + argument + "\" is shown\n";
        if (words[0] == "drag" && number)
            Drag(value);
        else if (words[0] == "wait" && number)
            Wait(value);
        else if (words[0] == "show")
            return Show();
        else if (command.Length > 0)
            return "unknown command: " + command + "\n";
        return string.Empty;
    }

    /// <summary>
    /// Clicks an active button, then runs a frame
    /// </summary>
    public static bool Click(string name)
    {
        // Find sees only active objects, so a button under a hidden panel counts as not shown; a
        // found object without a Button also gives false.
        GameObject buttonObject = GameObject.Find(name);
        Button button = buttonObject ? buttonObject.GetComponent<Button>() : null;
        if (!button)
            return false;
        // The wired action runs directly; the frame after it lets Awake and Start run on anything
        // it spawned or on a scene it loaded.
        button.onClick();
        Engine.Step(FrameTime);
        return true;
    }

    /// <summary>
    /// A sideways drag in pixels, as the game scene's event trigger passes it on, then a frame
    /// </summary>
    public static void Drag(float dx)
    {
        Player.instance?.MovePlayer(new PointerEventData { delta = new Vector2(dx, 0) });
        Engine.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        // Rounds to whole frames: 1 second gives 60 steps, 0.5 gives 30, and anything under 1/120
        // second gives none.
        for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++)
            Engine.Step(FrameTime);
    }

    /// <summary>
    /// The scene, then each active object that draws or can be clicked
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
        // Walks the active objects depth-first from the roots, so children follow their parent,
        // and the inactive prefabs and hidden panels are left out.
        foreach (Transform shown in Object.FindObjectsOfType<Transform>())
        {
            List<string> parts = new List<string>();
            string text = shown.GetComponent<TextMesh>()?.text ?? shown.GetComponent<Text>()?.text;
            if (text != null)
                parts.Add("\"" + text + "\"");
            if (shown.GetComponent<Image>() is Image image)
                parts.Add(image.sprite.name);
            if (shown.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && sprite.enabled)
                parts.Add(sprite.sprite.name + (sprite.color.a < 1 ? " alpha " + sprite.color.a : string.Empty));
            if (shown.GetComponent<Button>())
                parts.Add("button");
            // Checked before the animator, so an object that has only an Animator gets no line.
            if (parts.Count == 0)
                continue;
            if (shown.GetComponent<Animator>() is Animator animator && animator.lastTrigger != null)
                parts.Add("played " + animator.lastTrigger);
            // World position to at most two decimals: Score Text under the canvas at the origin
            // prints as "Score Text 540 1500", so canvas children read in screen pixels and all
            // else in world units.
            screen.AppendLine($"{shown.name} {shown.position.x:0.##} {shown.position.y:0.##} {string.Join(" ", parts)}");
        }
        return screen.ToString();
    }

    private static void BuildMainMenu(GameObject[] skins)
    {
        Add("Main Camera").AddComponent<Camera>();
        GameObject managers = Add("Managers");
        managers.AddComponent<GeneralManager>();
        // Set returns the component, so calls chain; these scores make the gold skin unlock at a
        // best score of 30.
        managers.AddComponent<SkinManager>().Set("skins", skins).Set("skinScores", new[] { 0, 30 });

        GameObject canvas = Add("Canvas");
        Add("Score Text", canvas, 540, 1500).AddComponent<Text>();
        Add("Best Score Text", canvas, 540, 1400).AddComponent<Text>();
        Add("Selected Skin Image", canvas, 540, 1100).AddComponent<Image>();
        Button("Play Button", canvas, 540, 600, () => GeneralManager.instance.LoadScene("Game"));
        GameObject panel = Add("New Skin Panel", canvas, 540, 960);
        Add("New Skin Image", panel).AddComponent<Image>();

        MainMenu menu = Add("Main Menu").AddComponent<MainMenu>();
        Button("Use Skin Button", panel, -200, -300, menu.UseNewSkin);
        Button("Close Skin Button", panel, 200, -300, menu.HideNewSkinPanel);
    }

    private static void BuildGame()
    {
        Add("Main Camera").AddComponent<Camera>();
        Add("Game Logic Manager").AddComponent<GameLogicManager>();
        // At y 6 the spawner sits above the camera's view, which reaches y 5, and the shredder at
        // y -7 lies below that view.
        Add("Line Spawner", null, 0, 6).AddComponent<LineSpawner>().Set("lines", new[] { prefabs["Line"], prefabs["Saw Line"] });
        Collider(Add("Shredder", null, 0, -7), 20, 1).gameObject.AddComponent<Shredder>();

        GameObject canvas = Add("Canvas");
        canvas.AddComponent<GameUIManager>().Set("greenFloatingText", prefabs["Green Floating Text"]).Set("redFloatingText", prefabs["Red Floating Text"]);
        Add("Game Score Text", canvas, 540, 1800).AddComponent<Text>();
        GameObject panel = Add("End Game Panel", canvas, 540, 960);
        Button("Extra Life Button", panel, 0, 100, () =>
        {
            GameLogicManager.instance.ExtraLifeUsed();
            panel.SetActive(false);
        });
        Button("Finish Button", panel, 0, -100, () => GameLogicManager.instance.FinishGame());
    }

    /// <summary>
    /// A Player: its head, its size text, then body parts at steps below the head
    /// </summary>
    private static GameObject Snake(string skin)
    {
        GameObject player = Prefab(skin);
        // The head sits at the prefab's origin, y -3 in the world, with five body parts 0.6 apart
        // below it; part 5 is at local -3, world -6.
        player.transform.localPosition = new Vector3(0, -3, 0);
        player.AddComponent<Player>();
        Collider(Sprite("Player Head", player, 0, 0, skin + " Head"), 0.8f, 0.8f);
        Add("Size Text", player, 0, 0.7f).AddComponent<TextMesh>();
        for (int part = 1; part <= 5; part++)
            Sprite("Body Part " + part, player, 0, -0.6f * part, skin + " Body");
        return player;
    }

    private static void Block(string type)
    {
        GameObject block = Prefab(type);
        block.AddComponent<SpriteRenderer>().sprite = new Sprite(type + " Block");
        block.AddComponent<Block>().Set("blockType", type);
        Collider(block, 1, 1).gameObject.AddComponent<Animator>();
        if (type == "Green" || type == "Red")
            Add("Points", block).AddComponent<TextMesh>();
    }

    /// <summary>
    /// Five block spawners across the screen, with a wide collider for the shredder
    /// </summary>
    private static void Line(string name, bool saw)
    {
        GameObject line = Prefab(name);
        Collider(line, 6, 0.2f);
        GameObject[] blocks = { prefabs["Green"], prefabs["Red"], prefabs["Double"], prefabs["Half"] };
        GameObject[] specialBlocks = { prefabs["Speed"], prefabs["Shield"] };
        // Five spawners 1.1 apart, at x -2.2, -1.1, 0, 1.1 and 2.2, all inside the line's 6-wide
        // collider.
        for (int column = -2; column <= 2; column++)
            Add("Block Spawner", line, column * 1.1f).AddComponent<BlockSpawner>().Set("blocks", blocks).Set("specialBlocks", specialBlocks);
        if (saw)
            Collider(Sprite("Saw", line, 1.1f, -1.5f, "Saw"), 0.8f, 0.8f).gameObject.AddComponent<Saw>().gameObject.AddComponent<Animator>();
    }

    private static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // Left inactive, so the engine never wakes its behaviours and Find and Show skip it; kept,
        // so scene loads leave it in place; Instantiate makes active copies.
        prefab.SetActive(false);
        Object.DontDestroyOnLoad(prefab);
        prefabs[name] = prefab;
        return prefab;
    }

    private static GameObject Add(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        GameObject obj = new GameObject(name);
        // A null parent leaves the object a root; setting parent moves its Transform from the
        // roots list into the parent's children.
        obj.transform.parent = parent ? parent.transform : null;
        obj.transform.localPosition = new Vector3(x, y, 0);
        return obj;
    }

    private static GameObject Sprite(string name, GameObject parent, float x, float y, string sprite)
    {
        GameObject obj = Add(name, parent, x, y);
        obj.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
        return obj;
    }

    private static Collider2D Collider(GameObject obj, float width, float height)
    {
        Collider2D collider = obj.AddComponent<Collider2D>();
        collider.size = new Vector2(width, height);
        return collider;
    }

    private static void Button(string name, GameObject parent, float x, float y, Action click)
    {
        Add(name, parent, x, y).AddComponent<Button>().onClick = click;
    }

    /// <summary>
    /// Sets a serialized field, as a scene file would
    /// </summary>
    private static T Set<T>(this T component, string field, object value)
    {
        // Looks up a non-public instance field of T, the static type at the call site; a misspelt
        // name gives null, and SetValue then throws NullReferenceException.
        typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }
}
