/*
 * Runs the game headless from the console: Main checks the game name, has Scenes.Start build and
 * load the flow scene, then loops reading typed lines until end of input or "quit". Command turns
 * each line into pointer input or a call on a button handler, and then advances the world by
 * frames through Host. Press wraps each handler call so that an exception is logged and a frame
 * still runs. Status prints the flow state, score, coins and open popup after every command. It
 * also prints the player position for the dorlatra game, or the block counts for the tower game.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part on the stand-ins of stubs/. It loads the flow scene, runs frames and
/// turns typed commands into taps and the presses of the scenes' buttons.
/// Usage: dotnet run --project example -- [main|dorlatra] [save folder]
/// </summary>
public static class Program
{
    /// <summary>
    /// Every simulated step lasts 1/60 s, and every known command except wait ends with exactly one
    /// step of this length.
    /// </summary>
    public const float Frame = 1 / 60f;
    const string Usage = "commands: tap | hold X Y | release | wait S | play | home | select N | like | star | shop | stats | noads"
        + " | sound on | sound off | revive | video | close | shake | quit";

    public static int Main(string[] args)
    {
        string game = args.Length > 0 ? args[0] : Scenes.Tower;
        if (game != Scenes.Tower && game != Scenes.DorlaTraGame)
        {
            Console.WriteLine("usage: dotnet run --project example -- [" + Scenes.Tower + "|" + Scenes.DorlaTraGame + "] [save folder]");
            return 1;
        }
        // The second argument is the save folder and defaults to the working directory;
        // Scenes.Start must come first, because Host.Run and Status need the loaded scenes and
        // singletons.
        Scenes.Start(game, args.Length > 1 ? args[1] : Directory.GetCurrentDirectory());
        // Seeding from the tick count gives each run a different random sequence.
        UnityEngine.Random.InitState(Environment.TickCount);
        Host.Run(1);
        Console.WriteLine(Status());
        string line;
        // End of input stops the loop the same way "quit" does, and trimming lets " quit " count
        // as well.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            if (!Command(line))
            {
                Console.WriteLine(Usage);
            }
            Console.WriteLine(Status());
        }
        Host.Quit();
        return 0;
    }

    // Runs one typed command; false when it is not known.
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[2];
        // Only words 1 and 2 are parsed, with the invariant culture, and a word that fails to
        // parse leaves 0; for example, "hold 540 960" gives numbers = (540, 960), and "hold x"
        // gives (0, 0).
        for (int i = 1; i < words.Length && i <= 2; i++)
        {
            float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i - 1]);
        }
        string argument = words.Length > 1 ? words[1] : "";
        // Scenes.Start sets the screen to 1080x1920, so the centre is (540, 960).
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        switch (words.Length == 0 ? "" : words[0])
        {
            // A tap presses, runs one frame and releases; the release then gets its own frame
            // after the switch, so a tap spans two frames.
            case "tap":
                Host.SetPointer(true, centre);
                Host.RunFrame(Frame);
                Host.SetPointer(false, centre);
                break;
            case "hold":
                Host.SetPointer(true, new Vector2(numbers[0], numbers[1]));
                break;
            case "release":
                // A release keeps the current pointer position, so it ends a hold wherever that
                // hold was placed.
                Host.SetPointer(false, Input.mousePosition);
                break;
            case "wait":
                // Returning here skips the trailing frame, because Host.Run is given the seconds
                // to simulate and the frame step.
                Host.Run(numbers[0], Frame);
                return true;
            case "play":
                return Press(() => VeltenixFlow.instance.setState(VeltenixFlow.State.GAMEPLAY_SCREEN));
            case "home":
                return Press(() => VeltenixFlow.instance.setState(VeltenixFlow.State.START_SCREEN));
            case "select":
                // The number is truncated to an int, so "select 1.9" picks character 1.
                return Press(() => VeltenixFlow.instance.setCharacter(CharacterManager.instance.getCharacter((int)numbers[0])));
            case "like":
                return Press(() => OnScreen<FlowButtons>().onLikeClick());
            case "star":
                return Press(() => OnScreen<FlowButtons>().onStarClick());
            case "shop":
                return Press(() => OnScreen<FlowButtons>().onShopClick());
            case "stats":
                return Press(() => OnScreen<FlowButtons>().onStatsClick());
            case "noads":
                return Press(() => OnScreen<FlowButtons>().onNoadsClick());
            // "sound" with any other argument falls through to default, so the usage text is
            // printed.
            case "sound" when argument == "on":
                return Press(() => OnScreen<FlowButtons>().onSound_turnOn());
            case "sound" when argument == "off":
                return Press(() => OnScreen<FlowButtons>().onSound_turnOff());
            case "revive":
                return Press(() => OnScreen<Popup_Revive>().onReviveClick());
            case "video":
                return Press(() => OnScreen<Popup_Revive>().onVideoClick());
            case "close":
                return Press(() => Close(PopupManager.instance.getCurrentPopup()));
            case "shake":
                return Press(() => OnScreen<DailyButton>().Shake());
            default:
                return false;
        }
        // Only tap, hold and release reach this point; every other branch has already returned.
        Host.RunFrame(Frame);
        return true;
    }

    // A button press, then a frame; an exception is logged, as Unity logs one from a button's handler.
    static bool Press(Action button)
    {
        try
        {
            button();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        Host.RunFrame(Frame);
        return true;
    }

    // The open popup's close button: the revive popup's onCloseClick, the plain popups' hide.
    static void Close(Popup popup)
    {
        if (popup == null)
        {
            throw new InvalidOperationException("no popup is on screen");
        }
        if (popup is Popup_Revive revive)
        {
            revive.onCloseClick();
        }
        else
        {
            popup.hide();
        }
    }

    /// <summary>
    /// Throws when no object of the type is found, so a command aimed at a missing screen is logged
    /// through Press.
    /// </summary>
    static T OnScreen<T>() where T : Component
    {
        T found = UnityEngine.Object.FindObjectOfType<T>();
        if (found == null)
        {
            throw new InvalidOperationException(typeof(T).Name + " is not on screen");
        }
        return found;
    }

    public static string Status()
    {
        VeltenixFlow flow = VeltenixFlow.instance;
        // This happens before Scenes.Start has built the flow scene, or after its reset cleared
        // the singletons.
        if (flow == null || SaveGameSystem.instance == null)
        {
            return "[status] not started";
        }
        Popup popup = PopupManager.instance != null ? PopupManager.instance.getCurrentPopup() : null;
        DailyButton daily = UnityEngine.Object.FindObjectOfType<DailyButton>();
        Character character = flow.getCurrentCharacter();
        string status = "[status] state=" + flow.flowState + " score=" + flow.getScore() + " best=" + SaveGameSystem.instance.getHighScore()
            + " coins=" + SaveGameSystem.instance.getCoins() + " popup=" + (popup != null ? popup.GetType().Name : "none")
            + " daily=" + (daily != null ? daily.dailyLabel.text : "-") + " char=" + (character != null ? character.name : "-");
        // The dorlatra game adds the player position with two decimals and returns, so the tower
        // block fields appear only for the tower game.
        if (DorlaTra.Player.instance != null)
        {
            Vector3 p = DorlaTra.Player.instance.transform.position;
            return status + " player=(" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
        }
        Block[] blocks = UnityEngine.Object.FindObjectsOfType<Block>();
        Block moving = blocks.FirstOrDefault(b => b.blockState == Block.BlockState.MOVING);
        // The block count covers only DISABLED and STARTING_BASE blocks, so the block still moving
        // is not included.
        status += " blocks=" + blocks.Count(b => b.blockState == Block.BlockState.DISABLED || b.blockState == Block.BlockState.STARTING_BASE);
        if (moving != null)
        {
            status += " moving=" + moving.transform.position + " size=" + moving.transform.localScale;
        }
        return status;
    }
}
