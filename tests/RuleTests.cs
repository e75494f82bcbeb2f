/*
 * Each test follows one rule or branch of the game through a single path: block cutting and
 * snapping, character lookup and prices, startup failures, the revive choices, screenshot
 * handling, ad gating, the daily label, HSV conversion, prop placement and the French premium
 * menu. LoseTower and DieInDorlaTra are the shared ways of ending a game, and Near and Named do
 * tolerant comparisons and lookups by name. Some tests call Start twice so that two configurations
 * are checked in a single test. The static import of VeltenixFlowConfiguration brings StoreTarget
 * into scope.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static VeltenixFlowConfiguration;

// The rules and branches the jobs rest on, one path each.
public class RuleTests : GameTest
{
    /// <summary>
    /// Both ends of the range are inclusive, and the default tolerance is 0.01 either way.
    /// </summary>
    static void Near(float expected, float actual, float within = 0.01f)
    {
        Assert.InRange(actual, expected - within, expected + within);
    }

    static GameObject Named(string name)
    {
        // The result is null when nothing has that name, and if several match, the last one in
        // FindObjectsOfType order is returned.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);
    }

    // a tower game lost by tapping the first block at its start, then its 3 s finish
    static void LoseTower()
    {
        Do("play", "tap");
        // 3.5 s covers the roughly 3 s finish after a miss.
        Host.Run(3.5f);
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
    }

    // DorlaTra's player held against the top death area
    static void DieInDorlaTra()
    {
        Do("hold 540 1920");
        // Half a second of holding is enough to reach the death area before the pointer is
        // released.
        Host.Run(0.5f);
        Do("release");
    }

    static Popup OpenPopup => PopupManager.instance.getCurrentPopup();

    [Fact]
    public void Block_FitCutsTheOverhangPerfectSnapsAndOffTheTowerFalls()
    {
        Start(Scenes.Tower);
        Do("play");

        // travelling along x over the 3-wide base: the part past x = 1.5 is cut off
        Block first = Stack(1.0f);
        // Tapping about 1 past the centre of the 3-wide base keeps about 2. The block is centred
        // at 1.5 − 1 = 0.5, and the 1-wide falling piece is centred at 1.5 + 0.5 = 2.
        float kept = first.blockPoints.Size.x;
        Near(2.0f, kept, 0.15f);
        Near(1.5f - kept / 2, first.transform.position.x);
        GameObject piece = Named("FallingBlock(Clone)");
        Near(3 - kept, piece.GetComponent<BoxCollider>().bounds.size.x);
        Near(1.5f + (3 - kept) / 2, piece.transform.position.x);
        // A placed block becomes kinematic, so physics no longer moves it.
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);

        // travelling along z over the 3-deep first block: the part past z = 1.5 is cut off
        Block second = Stack(1.0f);
        float keptZ = second.blockPoints.Size.z;
        Near(2.0f, keptZ, 0.15f);
        // The width cut on the first block carries over, and only the depth is cut now.
        Near(kept, second.blockPoints.Size.x);
        Near(1.5f - keptZ / 2, second.transform.position.z);
        piece = Named("FallingBlock(Clone)");
        // Both falling pieces still exist at this point.
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "FallingBlock(Clone)"));
        Near(3 - keptZ, piece.GetComponent<BoxCollider>().bounds.size.z);
        Near(1.5f + (3 - keptZ) / 2, piece.transform.position.z);

        // within 0.15 of the block below: snapped onto it, size kept, border shown
        Block third = Stack(0.0f);
        // Snapping sets x and z exactly to the centre of the block below.
        Near(third.previousBlockPoints.TopCenter.x, third.transform.position.x, 0.001f);
        Near(third.previousBlockPoints.TopCenter.z, third.transform.position.z, 0.001f);
        Near(kept, third.blockPoints.Size.x);
        Assert.True(third.Border.activeSelf);

        // tapped as it comes in, 4.5 away: it falls
        Block fourth = Moving();
        // A tap this far off leaves the block falling under gravity, and no new moving block is
        // made.
        Do("tap");
        Assert.False(fourth.GetComponent<Rigidbody>().isKinematic);
        Assert.True(fourth.GetComponent<Rigidbody>().useGravity);
        Assert.Null(Moving());
    }

    [Fact]
    public void Characters_IdsAreIndexesNegativeGivesFirstPastTheEndThrows()
    {
        Start(Scenes.Tower);
        Character[] all = CharacterManager.instance.characters;
        Assert.Equal(new[] { 0, 1, 2 }, all.Select(c => c.id));
        // A negative id returns the first character, while id 3 goes past the array and throws.
        Assert.Same(all[0], CharacterManager.instance.getCharacter(-1));
        Assert.Same(all[2], CharacterManager.instance.getCharacter(2));
        Assert.Throws<IndexOutOfRangeException>(() => CharacterManager.instance.getCharacter(3));
        // The third character, which the like button unlocks, has price −1. Under FRENCH_PREMIUM
        // it costs 100 instead.
        Assert.Equal(new[] { 0, 50, -1 }, all.Select(c => c.price));

        Start(Scenes.Tower, c => c.storeTarget = StoreTarget.FRENCH_PREMIUM);
        Assert.Equal(new[] { 0, 50, 100 }, CharacterManager.instance.characters.Select(c => c.price));
    }

    [Fact]
    public void Characters_DorlaTraPlayerWearsTheSelectedPrefab()
    {
        // Character 1's prefab is tagged beforehand so that the test can recognise the child the
        // player gets.
        Start(Scenes.DorlaTraGame, c => ((ExampleCharacter)c.characters[1]).characterPrefab.tag = "Circle");
        Do("select 1");
        Transform player = DorlaTra.Player.instance.transform;
        Assert.Equal(1, player.childCount);
        Assert.Equal("Renderer", player.GetChild(0).name);
        Assert.Equal("Circle", player.GetChild(0).tag);
        Assert.Equal(Vector3.zero, player.GetChild(0).localPosition);
    }

    [Fact]
    public void Flow_StartupStopsWithoutConfigurationOrPopupManager()
    {
        Start(Scenes.Tower, withConfiguration: false);
        // Without a configuration, the flow logs an error and stops in LOADING.
        Assert.True(Logged("[ERROR] No VeltenixFlowConfiguration is set in the 'Configuration' GameObject."));
        Assert.Equal(VeltenixFlow.State.LOADING, State);

        Start(Scenes.Tower, withPopupManager: false);
        Assert.True(Logged("[ERROR] No 'PopupManager' has been found."));
        // The first message is not found, which shows that the second Start began with a fresh
        // log. Without a PopupManager, GameManager is never created.
        Assert.False(Logged("No VeltenixFlowConfiguration"));
        Assert.Equal(VeltenixFlow.State.LOADING, State);
        Assert.Null(GameManager.instance);
    }

    [Fact]
    public void Revive_OnlyAFinishedVideoRevives()
    {
        Start(Scenes.DorlaTraGame);
        Do("play");
        DieInDorlaTra();
        Assert.IsType<Popup_Revive>(OpenPopup);

        // A skipped video leaves the popup open and counts no revive.
        Heyzap.HZIncentivizedAd.viewerSkips = true;
        Do("video");
        Assert.IsType<Popup_Revive>(OpenPopup);
        Assert.False(DorlaTra.GameManager.instance.playing);
        Assert.Equal(0, VeltenixFlow.instance.revivesThisGame);

        Heyzap.HZIncentivizedAd.viewerSkips = false;
        Do("video");
        Assert.Null(OpenPopup);
        Assert.True(DorlaTra.GameManager.instance.playing);
        Assert.Equal(1, VeltenixFlow.instance.revivesThisGame);
        Assert.Equal(Vector3.zero, DorlaTra.Player.instance.transform.position);
        Assert.Equal(VeltenixFlow.State.GAMEPLAY_SCREEN, State);
    }

    [Fact]
    public void Revive_CloseIgnoredWithoutCanCancelAndTheCountdownEndsTheGame()
    {
        // canCancel false makes "close" do nothing, and timeToRevive 2 lets the countdown run out
        // after the second second.
        Start(Scenes.DorlaTraGame, c => { c.canCancel = false; c.timeToRevive = 2; });
        Do("play");
        DieInDorlaTra();
        Do("close");
        Host.Run(1);
        Assert.IsType<Popup_Revive>(OpenPopup);
        Assert.Equal(VeltenixFlow.State.GAMEPLAY_SCREEN, State);
        Host.Run(1);
        Assert.Null(OpenPopup);
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
    }

    [Fact]
    public void Revive_RefusedWithoutCoins()
    {
        // With coins disabled, no revive is offered and the game ends at once.
        Start(Scenes.DorlaTraGame, c => c.enableCoins = false);
        Do("play");
        DieInDorlaTra();
        Assert.Null(OpenPopup);
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
    }

    [Fact]
    public void Flow_TheGamesOwnScreenshotSpareTerminateGamesPass()
    {
        Start(Scenes.DorlaTraGame);
        Do("play");
        // The game's own screenshot request is taken once, and game over then does not take a
        // second one.
        DorlaTra.GameManager.instance.eventTakeScreenshot.Invoke();
        Host.Run(0.1f);
        Assert.Equal(1, Host.log.Count(l => l.StartsWith("[Screenshot]")));
        DieInDorlaTra();
        Do("close");
        Assert.Equal(VeltenixFlow.State.LOST_SCREEN, State);
        Host.Run(0.5f);
        Assert.Equal(1, Host.log.Count(l => l.StartsWith("[Screenshot]")));
    }

    [Fact]
    public void Ads_NoAdsOwnerGetsNoBannerNorInterstitial()
    {
        // A saved noAds flag suppresses both the banner and the interstitial.
        Saved("noAds", 1);
        Start(Scenes.Tower, c => c.interstitialFrequency = 1);
        Assert.False(Heyzap.HZBannerAd.shown);
        LoseTower();
        Assert.Equal(0, Heyzap.HZInterstitialAd.shows);
    }

    [Fact]
    public void Ads_BannerHiddenForFrenchPremiumAndOnTopWhenAsked()
    {
        Start(Scenes.Tower, c => c.storeTarget = StoreTarget.FRENCH_PREMIUM);
        Assert.False(Heyzap.HZBannerAd.shown);

        // bannerAtBottom false puts the banner at the top.
        Start(Scenes.Tower, c => c.bannerAtBottom = false);
        Assert.True(Heyzap.HZBannerAd.shown);
        Assert.Equal(Heyzap.HZBannerShowOptions.POSITION_TOP, Heyzap.HZBannerAd.position);
    }

    [Fact]
    public void Ads_InterstitialEverySecondLostGame()
    {
        // Frequency 2 skips the first lost game and shows on the second.
        Start(Scenes.Tower, c => c.interstitialFrequency = 2);
        LoseTower();
        Assert.Equal(0, Heyzap.HZInterstitialAd.shows);
        Do("home");
        LoseTower();
        Assert.Equal(1, Heyzap.HZInterstitialAd.shows);
    }

    [Fact]
    public void Ads_UnityAdsServesWhenHeyzapHasNoFillAndSkippedVideosFail()
    {
        Start(Scenes.Tower);
        var results = new System.Collections.Generic.List<Ads.RewardedVideoResult>();
        // When Heyzap has no fill, the rewarded video falls back to Unity Ads, and a Skipped
        // result gives FAIL.
        UnityEngine.Advertisements.Advertisement.ready.Add("rewardedVideo");
        UnityEngine.Advertisements.Advertisement.result = UnityEngine.Advertisements.ShowResult.Skipped;
        Heyzap.HZIncentivizedAd.noFill = true;
        Ads.instance.showRewardedVideo(r => results.Add(r));
        Assert.True(Logged("[Ads] Unity Ads rewardedVideo: Skipped"));

        Heyzap.HZIncentivizedAd.noFill = false;
        Heyzap.HZIncentivizedAd.viewerSkips = true;
        // A Heyzap skip also gives FAIL, and Unity Ads is not asked again, so its log count stays
        // at 1.
        Ads.instance.showRewardedVideo(r => results.Add(r));
        Assert.Equal(1, Host.log.Count(l => l.Contains("Unity Ads rewardedVideo")));
        Assert.True(Logged("Heyzap rewarded video: incentivized_result_incomplete"));
        Assert.Equal(new[] { Ads.RewardedVideoResult.FAIL, Ads.RewardedVideoResult.FAIL }, results);
    }

    [Fact]
    public void Daily_LabelShowsHoursPastADay()
    {
        Host.SetDataPath(saves);
        // 100000 s is 27 h 46 min 40 s, so the hours are not wrapped at 24. About a second has
        // gone by when the label is read, which is why 35 to 40 seconds are accepted.
        PlayerPrefs.SetString("nextDailyTime", DateTime.Now.AddSeconds(100000).Ticks.ToString());
        PlayerPrefs.Save();
        Start(Scenes.Tower);
        Host.Run(1);
        string label = UnityEngine.Object.FindObjectOfType<DailyButton>().dailyLabel.text;
        Assert.StartsWith("27:46:", label);
        Assert.InRange(int.Parse(label.Substring(6)), 35, 40);
    }

    [Fact]
    public void Colors_HSVToRGBOnKnownColours()
    {
        void Is(float r, float g, float b, Color c)
        {
            Near(r, c.r, 1e-4f);
            Near(g, c.g, 1e-4f);
            Near(b, c.b, 1e-4f);
        }
        // Hue runs from 0 to 1, with 1 giving the same red as 0. Saturation 0 gives grey at the
        // given value, value 0 gives black, and (0, 0.5, 0.4) gives (0.4, 0.2, 0.2).
        Is(1, 0, 0, ColorManager.HSVToRGB(0, 1, 1));
        Is(0, 1, 0, ColorManager.HSVToRGB(1 / 3f, 1, 1));
        Is(0, 0, 1, ColorManager.HSVToRGB(2 / 3f, 1, 1));
        Is(0.5f, 1, 0, ColorManager.HSVToRGB(0.25f, 1, 1));
        Is(0, 1, 1, ColorManager.HSVToRGB(0.5f, 1, 1));
        Is(1, 0, 0, ColorManager.HSVToRGB(1, 1, 1));
        Is(0.5f, 0.5f, 0.5f, ColorManager.HSVToRGB(0.7f, 0, 0.5f));
        Is(0, 0, 0, ColorManager.HSVToRGB(0.3f, 1, 0));
        Is(0.4f, 0.2f, 0.2f, ColorManager.HSVToRGB(0, 0.5f, 0.4f));
    }

    // gives PropSpawner a free area of that size, as a cut block does, and lets its animation end
    static GameObject Area(float x, float z, Vector3 at)
    {
        GameObject area = new GameObject("Area");
        area.transform.position = at;
        area.transform.localScale = new Vector3(x, 1, z);
        // The area's x and z scale are its size.
        GameManager.instance.PropSpaceAvailable.Invoke(area);
        // One second lets the spawn animation end before anything is checked.
        Host.Run(1);
        return area;
    }

    [Fact]
    public void Props_ModuleByAreaSizeProceduralForThinAreasClearedOnReset()
    {
        Start(Scenes.Tower);
        // A 2 × 1.5 area gets "Module 2x1" and a 3 × 2.5 area gets "Module 3x2", each at the
        // area's position with unit scale.
        GameObject area = Area(2, 1.5f, new Vector3(1, 0.75f, 0.5f));
        GameObject module = Named("Module 2x1(Clone)");
        Assert.Equal(area.transform.position, module.transform.position);
        Assert.Equal(Vector3.one, module.transform.localScale);
        Area(3, 2.5f, new Vector3(0, 1.5f, 1));
        Assert.NotNull(Named("Module 3x2(Clone)"));

        // A 0.5-wide area is filled by a procedural module instead. Its floor is scaled to (0.5,
        // 2, 1), and it holds three props within ±0.15 in x and ±0.6 in z.
        area = Area(0.5f, 2, new Vector3(-1, 0.75f, 0.3f));
        GameObject procedural = Named("Procedural Module");
        Assert.Equal(area.transform.position, procedural.transform.position);
        Assert.Equal(Vector3.one, procedural.transform.localScale);
        Transform[] props = Enumerable.Range(0, procedural.transform.childCount).Select(procedural.transform.GetChild).Where(t => t.name != "Floor").ToArray();
        Assert.Equal(3, props.Length);
        Assert.All(props, p => Assert.Contains(p.name, new[] { "Tree(Clone)", "Bench(Clone)", "Lamp(Clone)" }));
        Assert.All(props, p => Assert.True(Math.Abs(p.localPosition.x) <= 0.15f && Math.Abs(p.localPosition.z) <= 0.6f));
        Assert.Equal(new Vector3(0.5f, 2, 1), procedural.transform.Find("Floor").localScale);

        // Going home removes every spawned module.
        Do("home");
        Assert.Null(Named("Module 2x1(Clone)"));
        Assert.Null(Named("Module 3x2(Clone)"));
        Assert.Null(Named("Procedural Module"));
    }

    [Fact]
    public void Menu_FrenchPremiumHidesSocialButtons()
    {
        Start(Scenes.Tower, c => c.storeTarget = StoreTarget.FRENCH_PREMIUM);
        Transform grid = GameObject.Find("FlowButtons/Grid").transform;
        // Under FRENCH_PREMIUM only the shop button stays visible in the grid.
        Assert.All(new[] { "0 Button_Like", "1 Button_Star", "3 Button_Stats", "4 Button_Noads" }, b => Assert.False(grid.Find(b).gameObject.activeSelf));
        Assert.True(grid.Find("2 Button_Shop").gameObject.activeSelf);
    }

    [Fact]
    public void Rate_NotShownOnceRated()
    {
        // A saved rated flag stops the rate popup even when it is due after one game.
        Saved("rated", 1);
        Start(Scenes.Tower, c => c.gameToShowRate = 1);
        LoseTower();
        Assert.Null(OpenPopup);
    }
}
