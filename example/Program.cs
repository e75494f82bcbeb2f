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
        Scenes.Start(game, args.Length > 1 ? args[1] : Directory.GetCurrentDirectory());
        UnityEngine.Random.InitState(Environment.TickCount);
        Host.Run(1);
        Console.WriteLine(Status());
        string line;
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
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        try
        {
            switch (words[0])
            {
                case "tap":
                    Host.SetPointer(true, centre);
                    Host.RunFrame(Frame);
                    Host.SetPointer(false, centre);
                    Host.RunFrame(Frame);
                    return true;
                case "hold":
                    Host.SetPointer(true, new Vector2(Number(words[1]), Number(words[2])));
                    Host.RunFrame(Frame);
                    return true;
                case "release":
                    Host.SetPointer(false, Input.mousePosition);
                    Host.RunFrame(Frame);
                    return true;
                case "wait":
                    Host.Run(Number(words[1]), Frame);
                    return true;
                case "play":
                    VeltenixFlow.instance.setState(VeltenixFlow.State.GAMEPLAY_SCREEN);
                    break;
                case "home":
                    VeltenixFlow.instance.setState(VeltenixFlow.State.START_SCREEN);
                    break;
                case "select":
                    VeltenixFlow.instance.setCharacter(CharacterManager.instance.getCharacter(int.Parse(words[1])));
                    break;
                case "like":
                    Menu().onLikeClick();
                    break;
                case "star":
                    Menu().onStarClick();
                    break;
                case "shop":
                    Menu().onShopClick();
                    break;
                case "stats":
                    Menu().onStatsClick();
                    break;
                case "noads":
                    Menu().onNoadsClick();
                    break;
                case "sound" when words.Length > 1 && words[1] == "on":
                    Menu().onSound_turnOn();
                    break;
                case "sound" when words.Length > 1 && words[1] == "off":
                    Menu().onSound_turnOff();
                    break;
                case "revive":
                    Revive().onReviveClick();
                    break;
                case "video":
                    Revive().onVideoClick();
                    break;
                case "close":
                    Revive().onCloseClick();
                    break;
                case "shake":
                    UnityEngine.Object.FindObjectOfType<DailyButton>().Shake();
                    break;
                default:
                    return false;
            }
        }
        catch (Exception e) when (!(e is IndexOutOfRangeException || e is FormatException) || words[0] == "select")
        {
            // as Unity logs an exception thrown by a button's handler
            Debug.LogException(e);
        }
        catch (Exception)
        {
            return false;
        }
        Host.RunFrame(Frame);
        return true;
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    // the buttons of a closed menu or popup are not on screen: they still find their script, as a stale reference would
    static FlowButtons Menu()
    {
        return Resources<FlowButtons>();
    }

    static Popup_Revive Revive()
    {
        return Resources<Popup_Revive>();
    }

    static T Resources<T>() where T : Component
    {
        return PopupManagerObject().GetComponentsInChildren<T>(true).FirstOrDefault() ?? GameObject.Find("FlowButtons")?.GetComponent<T>()
            ?? throw new InvalidOperationException(typeof(T).Name + " is not on screen");
    }

    static GameObject PopupManagerObject()
    {
        return PopupManager.instance != null ? PopupManager.instance.gameObject : new GameObject();
    }

    public static string Status()
    {
        VeltenixFlow flow = VeltenixFlow.instance;
        if (flow == null || SaveGameSystem.instance == null)
        {
            return "[status] not started";
        }
        Popup popup = PopupManager.instance != null ? PopupManager.instance.getCurrentPopup() : null;
        DailyButton daily = UnityEngine.Object.FindObjectOfType<DailyButton>();
        string status = "[status] state=" + flow.flowState + " score=" + flow.getScore() + " best=" + SaveGameSystem.instance.getHighScore()
            + " coins=" + SaveGameSystem.instance.getCoins() + " popup=" + (popup != null ? popup.GetType().Name : "none")
            + " daily=" + (daily != null ? daily.dailyLabel.text : "-");
        if (DorlaTra.Player.instance != null)
        {
            Vector3 p = DorlaTra.Player.instance.transform.position;
            return status + " player=(" + p.x.ToString("0.00", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.00", CultureInfo.InvariantCulture) + ")";
        }
        Block[] blocks = UnityEngine.Object.FindObjectsOfType<Block>();
        Block moving = blocks.FirstOrDefault(b => b.blockState == Block.BlockState.MOVING);
        status += " blocks=" + blocks.Count(b => b.blockState == Block.BlockState.DISABLED || b.blockState == Block.BlockState.STARTING_BASE);
        if (moving != null)
        {
            status += " moving=" + moving.transform.position + " size=" + moving.transform.localScale;
        }
        return status;
    }
}
