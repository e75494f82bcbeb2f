/*
 * Builds the scenes in code: Start clears the singletons and registers one builder per scene name
 * with Host, and then loads the flow scene. BuildFlow creates the configuration asset, the audio
 * prefab, the managers, the popups and the menu buttons. BuildTower and BuildDorlaTra build the
 * two game scenes, wiring prefabs, cameras and child objects into the public fields of the game
 * components. Make, Prefab, Asset and AddRenderer are small helpers that create named objects, and
 * Host.MakeAsset marks a built object as a prefab rather than a live object.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Lays out the scenes as the Unity editor would have held them: the objects, their inspector values,
/// the prefabs and the configuration asset. Art is blank placeholders. No game logic lives here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Tower and DorlaTraGame values are the two game names Program accepts, and Flow is the
    /// scene that Start always loads first.
    /// </summary>
    public const string Flow = "flow", Tower = "main", DorlaTraGame = "dorlatra";

    /// <summary>
    /// Seven named sounds plus block_perfect_01 to block_perfect_12, padded to two digits, make 19
    /// names; BuildFlow gives each one its own child with an AudioSource.
    /// </summary>
    public static readonly string[] Sounds = new[] { "intro", "play_game", "block_break_a", "block_break_b", "block_break_c",
        "block_resize_a", "block_resize_b" }.Concat(Enumerable.Range(1, 12).Select(i => "block_perfect_" + i.ToString("00"))).ToArray();

    // Empties the world and the game's singletons, then loads the flow scene, which loads the game scene.
    public static void Start(string gameScene, string dataPath, Action<VeltenixFlowConfiguration> configure = null,
        bool withConfiguration = true, bool withPopupManager = true)
    {
        // Host.Reset runs first, so no object from a previous start survives into the new world.
        Host.Reset();
        // Reflection sets every public static field named "instance" on every type in the game's
        // assembly to null, so no singleton from a previous start is left pointing at a destroyed
        // object.
        foreach (FieldInfo field in typeof(VeltenixFlow).Assembly.GetTypes().SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public))
            .Where(f => f.Name == "instance"))
        {
            field.SetValue(null, null);
        }
        // The weather and colour values are static, so they are reset by hand just like the
        // instance fields.
        WeatherRandomizer.WeatherState = WeatherRandomizer.Weather.CLEAR;
        ColorManager.ResetValues();
        Host.SetDataPath(dataPath);
        Host.SetScreen(1080, 1920);
        // The builders run only when Host loads their scene, so the flow builder captures its
        // options now; loading Flow builds the flow objects, and the game scene follows from
        // configuration.gameScene.
        Host.RegisterScene(Flow, () => BuildFlow(gameScene, configure, withConfiguration, withPopupManager));
        Host.RegisterScene(Tower, BuildTower);
        Host.RegisterScene(DorlaTraGame, BuildDorlaTra);
        Host.LoadScene(Flow);
    }

    /// <summary>
    /// The parent is set before SetActive, so an object created with active false starts inactive
    /// under its parent.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each material gets its own name built from the object name and index, such as "Block
    /// material 2".
    /// </summary>
    static Renderer AddRenderer(GameObject go, int materials)
    {
        Renderer renderer = go.AddComponent<Renderer>();
        renderer.materials = Enumerable.Range(0, materials).Select(i => new Material { name = go.name + " material " + i }).ToArray();
        return renderer;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    /// <summary>
    /// The children are created before Host.MakeAsset, so they become part of the prefab.
    /// </summary>
    static GameObject Prefab(string name, params string[] children)
    {
        GameObject prefab = Make(name);
        foreach (string child in children)
        {
            Make(child, prefab);
        }
        Host.MakeAsset(prefab);
        return prefab;
    }

    static void BuildFlow(string gameScene, Action<VeltenixFlowConfiguration> configure, bool withConfiguration, bool withPopupManager)
    {
        VeltenixFlowConfiguration configuration = ScriptableObject.CreateInstance<VeltenixFlowConfiguration>();
        configuration.gameScene = gameScene;
        // The tower game turns revive off, which also makes Popup_Revive.show refuse to open.
        if (gameScene == Tower)
        {
            configuration.enableRevive = false;
            // Prices 0, 50 and -1: only the price-0 character counts as owned by
            // SaveGameSystem.hasCharacter without being unlocked, and only the textured ones get
            // side and top textures.
            configuration.characters = new Character[] { StackCharacter("Classic", 0, false), StackCharacter("Brick", 50, true), StackCharacter("Liked", -1, true) };
        }
        else
        {
            configuration.characters = new Character[] { ExampleCharacter("Square", 0), ExampleCharacter("Circle", 50), ExampleCharacter("Liked", -1) };
        }
        GameObject gameAudio = Make("GameAudio");
        gameAudio.AddComponent<Audio>();
        foreach (string sound in Sounds)
        {
            Make(sound, gameAudio).AddComponent<AudioSource>();
        }
        // The audio object becomes a prefab held by the configuration, so it is not a live object
        // in the flow scene.
        Host.MakeAsset(gameAudio);
        configuration.gameAudio = gameAudio;
        // The configure callback runs after every default is set, so it can override any of them,
        // including gameScene and characters.
        configure?.Invoke(configuration);

        // When withConfiguration or withPopupManager is false, that object is left out of the
        // scene, so startup can run without it.
        if (withConfiguration)
        {
            Make("Configuration").AddComponent<ConfigurationReference>().configuration = configuration;
        }
        Make("SaveGameSystem").AddComponent<SaveGameSystem>();
        Make("CharacterManager").AddComponent<CharacterManager>();
        Make("VeltenixFlow").AddComponent<VeltenixFlow>();
        if (withPopupManager)
        {
            GameObject popups = Make("PopupManager");
            popups.AddComponent<PopupManager>();
            // The popups start inactive, because PopupManager.getCurrentPopup treats any active
            // child as the open popup.
            Make("Popup_Rate", popups, false).AddComponent<Popup_Rate>();
            Make("Popup_IAP", popups, false).AddComponent<Popup_IAP>();
            Make("Popup_GameServices", popups, false).AddComponent<Popup_GameServices>();
            Make("Popup_Revive", popups, false).AddComponent<Popup_Revive>();
        }
        Make("Ads").AddComponent<Ads>();
        GameObject loading = Make("LoadingScreen");
        loading.AddComponent<LoadingScreen>();
        Make("Splash", loading, false);
        Make("ScreenshotTaker").AddComponent<ScreenshotTaker>();

        GameObject menu = Make("FlowButtons");
        menu.AddComponent<FlowButtons>();
        Make("Button_SoundOn", menu).AddComponent<Animator>();
        // Only one sound button is active at a time; sound starts on.
        Make("Button_SoundOff", menu, false).AddComponent<Animator>();
        GameObject grid = Make("Grid", menu);
        // The grid slides up 300 units into place over half a second.
        grid.AddComponent<UIGrid>().enabled = false;
        TweenPosition slide = grid.AddComponent<TweenPosition>();
        slide.from = new Vector3(0, -300, 0);
        slide.duration = 0.5f;
        Make("0 Button_Like", grid);
        Make("1 Button_Star", grid);
        // The shop button carries an inactive "New" badge child.
        Make("New", Make("2 Button_Shop", grid), false);
        Make("3 Button_Stats", grid);
        Make("4 Button_Noads", grid);

        GameObject daily = Make("DailyButton");
        daily.AddComponent<UIButton>();
        TweenRotation spin = daily.AddComponent<TweenRotation>();
        // The daily button's spin goes to 360 degrees around z and stays disabled until it is
        // started.
        spin.to = new Vector3(0, 0, 360);
        spin.enabled = false;
        DailyButton dailyButton = daily.AddComponent<DailyButton>();
        // Status reads the text of this label.
        dailyButton.dailyLabel = Make("Label", daily).AddComponent<UILabel>();
        dailyButton.glowSprite = Make("Glow", daily, false);
    }

    static StackCharacter StackCharacter(string name, int price, bool textured)
    {
        StackCharacter character = ScriptableObject.CreateInstance<StackCharacter>();
        // The object name and the internal name are the same.
        character.name = character.internalName = name;
        character.price = price;
        if (textured)
        {
            character.TopLeftTexture = Asset<Texture2D>(name + " top left");
            character.TopRightTexture = Asset<Texture2D>(name + " top right");
            character.SideLeftTexture = Asset<Texture2D>(name + " side left");
            character.SideRightTexture = Asset<Texture2D>(name + " side right");
        }
        return character;
    }

    static ExampleCharacter ExampleCharacter(string name, int price)
    {
        ExampleCharacter character = ScriptableObject.CreateInstance<ExampleCharacter>();
        character.name = character.internalName = character.visualName = name;
        character.price = price;
        GameObject prefab = Make(name);
        prefab.AddComponent<SpriteRenderer>();
        Host.MakeAsset(prefab);
        character.characterPrefab = prefab;
        return character;
    }

    /// <summary>
    /// Every camera is orthographic, so size is half the visible height in world units.
    /// </summary>
    static Camera MakeCamera(string name, Vector3 position, Vector3 euler, float size)
    {
        GameObject go = Make(name);
        go.transform.position = position;
        go.transform.eulerAngles = euler;
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = size;
        return camera;
    }

    /// <summary>
    /// Three materials are required, because TextureScaler reads materials[0] for the top and
    /// materials[2] for the sides; only prefab blocks get a TextureScaler.
    /// </summary>
    static GameObject MakeBlock(string name, bool isPrefab)
    {
        GameObject block = Make(name);
        AddRenderer(block, 3);
        block.AddComponent<BoxCollider>();
        block.AddComponent<Rigidbody>();
        Make("Rain", block, false);
        if (isPrefab)
        {
            block.AddComponent<TextureScaler>();
        }
        return block;
    }

    static void BuildTower()
    {
        Camera mainCamera = MakeCamera("Main Camera", new Vector3(-10, 10, -10), new Vector3(30, 45, 0), 5.8f);
        // The MainCamera tag makes this the camera that Camera.main returns.
        mainCamera.gameObject.tag = "MainCamera";
        mainCamera.gameObject.AddComponent<SmoothMoveTo>();
        mainCamera.gameObject.AddComponent<WeatherRandomizer>().rainEffect = Make("Rain", mainCamera.gameObject, false);
        Camera background = MakeCamera("BackgroundCamera", new Vector3(0, 0, -10), Vector3.zero, 5);
        AddRenderer(Make("Background", background.gameObject), 1);
        Camera uiCamera = MakeCamera("UICamera", new Vector3(0, 0, -10), Vector3.zero, 1);
        Make("ColorManager").AddComponent<ColorManager>();

        GameObject falling = Prefab("FallingBlock");
        AddRenderer(falling, 3);
        falling.AddComponent<BoxCollider>();
        falling.AddComponent<Rigidbody>();

        GameObject blockPrefab = MakeBlock("Block", true);
        // The border starts hidden, and FadeInOut with setSize is attached to it.
        GameObject border = Make("Border", blockPrefab, false);
        AddRenderer(border, 1);
        border.AddComponent<FadeInOut>().setSize = true;
        Block prefabBlock = blockPrefab.AddComponent<Block>();
        prefabBlock.fallingBlockPrefab = falling;
        prefabBlock.Border = border;
        // The Block prefab becomes an asset only after its border and falling-block links are set.
        Host.MakeAsset(blockPrefab);

        GameObject startingBase = MakeBlock("Base", true);
        // The base is 3 by 3 and 0.75 high, matching the tower blocks.
        startingBase.transform.localScale = new Vector3(3, 0.75f, 3);
        startingBase.AddComponent<Block>().isStartingBase = true;
        GameObject[] tower = Enumerable.Range(1, 3).Select(i => MakeBlock("Tower " + i, false)).ToArray();
        for (int i = 0; i < tower.Length; i++)
        {
            // The tower blocks stack directly under the base at y = -0.75, -1.5 and -2.25, each
            // block one 0.75 height below the previous.
            tower[i].transform.position = new Vector3(0, -0.75f * (i + 1), 0);
            tower[i].transform.localScale = new Vector3(3, 0.75f, 3);
        }

        GameObject arrows = Make("ArrowEffect");
        ArrowEffect arrowEffect = arrows.AddComponent<ArrowEffect>();
        // There are four arrows and four textures, one per corner and one per SetTexture index
        // from 0 to 3.
        arrowEffect.arrows = Enumerable.Range(1, 4).Select(i => Make("Arrow " + i, arrows, false)).ToArray();
        foreach (GameObject arrow in arrowEffect.arrows)
        {
            AddRenderer(arrow, 1);
        }
        arrowEffect.textures = Enumerable.Range(0, 4).Select(i => (Texture)Asset<Texture2D>("Arrow texture " + i)).ToArray();
        arrowEffect.particles = Make("Particles", arrows).AddComponent<ParticleSystem>();

        // The marker starts hidden until PlaceMarker activates it.
        GameObject marker = Make("HighscoreMarker", null, false);
        marker.AddComponent<HighscoreMarker>().animator = marker.AddComponent<Animator>();

        GameObject gem = Make("Gem");
        GameObject gemLabel = Make("GemLabel", gem);
        gemLabel.AddComponent<SpriteRenderer>();

        GameObject managerObject = Make("GameManager");
        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.MainCamera = mainCamera;
        manager.backgroundCamera = background;
        manager.UICamera = uiCamera;
        manager.blockPrefab = blockPrefab;
        manager.startingBase = startingBase;
        manager.startingTower = tower;
        manager.ArrowEffect = arrows;
        manager.highscoreMarkPlacer = marker;
        GameObject combo = Make("Combo");
        manager.comboAnim = combo.AddComponent<Animator>();
        manager.ComboMul = Make("ComboMul", combo).AddComponent<SpriteRenderer>();
        // Range(2, 40) gives the 40 sprites x2 to x41, so index 0 is "x2".
        manager.comboNumbs = Enumerable.Range(2, 40).Select(i => Asset<Sprite>("x" + i)).ToArray();
        manager.gemAnim = Make("GemAnim", gem).AddComponent<Animator>();
        manager.gemLabel = gemLabel.AddComponent<Animator>();
        manager.worker = Make("Worker").AddComponent<Animator>();
        manager.oneGem = Asset<Sprite>("+1 gem");
        manager.twoGem = Asset<Sprite>("+2 gems");

        PropSpawner props = Make("PropSpawner").AddComponent<PropSpawner>();
        // Each module size gets a single prefab with a Floor child.
        props.modules_1x1 = new[] { Prefab("Module 1x1", "Floor") };
        props.modules_2x1 = new[] { Prefab("Module 2x1", "Floor") };
        props.modules_3x1 = new[] { Prefab("Module 3x1", "Floor") };
        props.modules_1x2 = new[] { Prefab("Module 1x2", "Floor") };
        props.modules_2x2 = new[] { Prefab("Module 2x2", "Floor") };
        props.modules_3x2 = new[] { Prefab("Module 3x2", "Floor") };
        props.modules_1x3 = new[] { Prefab("Module 1x3", "Floor") };
        props.modules_2x3 = new[] { Prefab("Module 2x3", "Floor") };
        // These props have no children.
        props.propsForProcedural = new[] { Prefab("Tree"), Prefab("Bench"), Prefab("Lamp") };
        props.FloorPrefab = Prefab("Floor");

        InGameUIManager ui = Make("InGameUI").AddComponent<InGameUIManager>();
        ui.MainCamera = mainCamera;
        ui.UICamera = uiCamera;
        ui.NextTargetIndicator = Make("NextTargetIndicator", ui.gameObject);
        ui.HighScoreIndicator = Make("HighScoreIndicator", ui.gameObject);
    }

    static void BuildDorlaTra()
    {
        Camera camera = MakeCamera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, 5);
        Make("GameManager").AddComponent<DorlaTra.GameManager>();
        GameObject playerObject = Make("Player");
        DorlaTra.Player player = playerObject.AddComponent<DorlaTra.Player>();
        player.mainCamera = camera;
        // The player object is kinematic and has a BoxCollider.
        player.speed = 10;
        playerObject.AddComponent<BoxCollider>();
        playerObject.AddComponent<Rigidbody>().isKinematic = true;
        // The death zones sit at y = ±5.5, just outside the camera's visible half height of 5.
        foreach (float y in new[] { 5.5f, -5.5f })
        {
            GameObject death = Make(y > 0 ? "DeathTop" : "DeathBottom");
            death.tag = "DeathTrigger";
            death.transform.position = new Vector3(0, y, 0);
            BoxCollider area = death.AddComponent<BoxCollider>();
            // Each trigger is a 20 by 1 box tagged DeathTrigger; the player's kinematic Rigidbody
            // lets Unity report the contact.
            area.size = new Vector3(20, 1, 1);
            area.isTrigger = true;
        }
    }
}
