using System.Globalization;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One test for each thing a player does, driven as the Example drives the game.
public class PlayTests : GameTest
{
    /// <summary>
    /// Under the default step data there are two ships and three landers, yet nothing is spawned
    /// before a choice; the start screen sits on Map0 with the Earth sky and the banner showing.
    /// </summary>
    [Fact]
    public void StartLoadsTheDataAndShowsTheStartScreen()
    {
        ResourcePool pool = new ResourcePool().GetInstance();
        Assert.Equal(2, pool.GetShipCount());
        Assert.Equal(3, pool.GetLanderCount());
        Assert.False(Shown("SpaceShip_1(Clone)") || Shown("Lander(Clone)"));
        Assert.Equal("Map0_Earth", Map().name);
        Assert.Equal("EarthSky", RenderSettings.skybox.name);
        Assert.Contains("[AdMob] banner shown", Out.ToString());

        // Every panel must be inactive at the start; the name is passed as the assertion message
        // so a failure says which one was visible.
        foreach (string hidden in new[] { "GageBackground", "MissionPanel", "GameStartObj", "ExitPanel", "ADFaildPanel", "FailedBackground", "ExplanationPanel", "SelectShipPanel", "BuySelectPanel", "BuyFaildPanel" })
            Assert.False(Shown(hidden), hidden);
        Assert.Equal("Ready", TextOf("GameADObj"));
        Assert.Equal("Exit", TextOf("ExitBtn"));
    }

    /// <summary>
    /// Only the help child that matches the current UI culture is switched on.
    /// </summary>
    [Fact]
    public void HelpShowsTheChildOfTheMachinesLanguage()
    {
        UI.ExplanationOpen(true);
        Assert.True(Shown("English"));
        Assert.False(Shown("Korean"));
        UI.ExplanationOpen(false);
        Assert.False(Shown("ExplanationPanel"));

        CultureInfo machine = CultureInfo.CurrentUICulture;
        try
        {
            // The scene is rebuilt after the culture changes, so the help child and the labels are
            // picked for Korean, and the exit label reads in Korean.
            CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
            Start();
            UI.ExplanationOpen(true);
            Assert.True(Shown("Korean"));
            Assert.False(Shown("English"));
            Assert.Equal("종료", TextOf("ExitBtn"));
        }
        finally
        {
            // Restored in finally because every test runs in the same process and the later ones
            // expect the machine's culture.
            CultureInfo.CurrentUICulture = machine;
        }
    }

    [Fact]
    public void BackOpensTheExitPanelAndNoClosesIt()
    {
        // A back press is Escape held for a single frame, exactly as the Example's back command
        // does it.
        Input.HeldKeys.Add(KeyCode.Escape);
        Engine.Frame(GameScene.FrameTime);
        Input.HeldKeys.Clear();
        Assert.True(Shown("ExitPanel"));

        UI.ExitGame(false);
        Assert.False(Shown("ExitPanel"));

        // What "Yes" sends before the program ends.
        Manager.CustomAnalyticsExitLog();
        // The log method is called directly because ExitGame(true) would end the program.
        Assert.Contains("[Analytics] GameExit", Out.ToString());
    }

    /// <summary>
    /// With no plays left, choosing a ship opens the buy panel in place of the start button; with
    /// two plays, a choice spends one and shows GameStartObj.
    /// </summary>
    [Fact]
    public void ChoosingAShipSpendsAPlayOrOffersTheBuyPanel()
    {
        UI.StartSelectShip();
        Assert.True(Shown("SelectShipPanel"));
        Assert.False(Shown("GameADObj"));

        UI.SelectShipNum(0);
        Assert.True(Shown("BuySelectPanel"));
        Assert.False(Shown("GameStartObj"));

        Manager.PlayCount = 2;
        UI.SelectShipNum(1);
        Assert.Equal(1, Manager.PlayCount);
        Assert.True(Shown("GameStartObj"));
    }

    [Fact]
    public void AWatchedVideoGivesTwoPlays()
    {
        UI.StartSelectShip();
        UI.SelectShipNum(0);
        UI.StartAD();

        Assert.Contains("[Unity Ads] rewardedVideo shown: Finished", Out.ToString());
        Assert.Equal(2, Manager.PlayCount);
        Assert.True(Shown("GameStartObj"));
        Assert.False(Shown("BuySelectPanel"));
    }

    /// <summary>
    /// A video that is not ready and one that was skipped both fall back to the AdMob reward;
    /// because the AdMob load succeeds, the two plays still arrive and the switch is logged.
    /// </summary>
    [Theory]
    [InlineData(false, ShowResult.Finished)]
    [InlineData(true, ShowResult.Skipped)]
    public void AVideoNotReadyOrSkippedTurnsToAdMob(bool ready, ShowResult result)
    {
        Advertisement.TestReady = ready;
        Advertisement.TestResult = result;
        UI.StartSelectShip();
        UI.SelectShipNum(0);
        UI.StartAD();

        Assert.Contains("[Analytics] AdMobChange", Out.ToString());
        Assert.Equal(2, Manager.PlayCount);
        Assert.True(Shown("GameStartObj"));
    }

    /// <summary>
    /// When the AdMob load fails as well, HandleRewardLoaded takes its error branch: the failed
    /// panel opens and no play is given. Closing the panel brings back the ad button.
    /// </summary>
    [Fact]
    public void WhenAdMobFailsTooTheAdFailedPanelOpens()
    {
        Advertisement.TestResult = ShowResult.Failed;
        MobileAds.TestLoadFails = true;
        UI.StartSelectShip();
        UI.SelectShipNum(0);
        UI.StartAD();

        Assert.True(Shown("ADFaildPanel"));
        Assert.Equal(0, Manager.PlayCount);

        UI.GameAdFaild(false);
        Assert.False(Shown("ADFaildPanel"));
        Assert.True(Shown("GameADObj"));
    }

    /// <summary>
    /// TestPays is reset to false, so the store answers unpaid: NOADS stays 0, the key check fails
    /// and the banner is never hidden.
    /// </summary>
    [Fact]
    public void TheStoreAnswersUnpaid()
    {
        UI.StartBuy();

        Assert.True(Shown("BuyFaildPanel"));
        Assert.Equal(0, PlayerPrefs.GetInt("NOADS"));
        Assert.False(Manager.IsKeySame());
        Assert.DoesNotContain("banner hidden", Out.ToString());
    }

    /// <summary>
    /// After a paid purchase, choosing a ship goes straight to the start button without spending a
    /// play, so PlayCount stays at 0.
    /// </summary>
    [Fact]
    public void APaidNoAdsIsSavedHidesTheBannerAndStopsCounting()
    {
        UnityPurchasing.TestPays = true;
        UI.StartBuy();

        Assert.True(Manager.IsKeySame());
        Assert.Equal(Manager.NoAdsItemNum, PlayerPrefs.GetInt("NOADS"));
        Assert.Contains("[AdMob] banner hidden", Out.ToString());

        UI.StartSelectShip();
        UI.SelectShipNum(0);
        Assert.Equal(0, Manager.PlayCount);
        Assert.True(Shown("GameStartObj"));
    }

    [Fact]
    public void ATapInTheZoneLaunchesTheShipAndTheCamera()
    {
        Choose(0);
        UI.StartGame();
        GameObject ship = Manager.SelectShipObj();
        Assert.True(Shown("SpaceShip_1(Clone)"));
        GameScene.GageZone(out float low, out float high);
        // The level-0 zone is 0.28 wide, the same width EachLevelHasItsFillTimeAndZone checks.
        Assert.Equal(0.28f, high - low, 3);

        TapInZone();
        GameScene.Play(1f);
        // One second after the tap the ship is above y 40 and the camera has moved off its start
        // at z -60.
        Assert.True(ship.transform.position.y > 40f);
        Assert.NotEqual(-60f, GameObject.Find("Main Camera").transform.position.z);
        Assert.False(Manager.bGameOver);
    }

    /// <summary>
    /// Tapping right after StartGame finds the fill at zero, below the level-0 zone; not tapping
    /// for 1.6 s lets the 1.5-second gauge run out. Both end the same way.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMissedOrNoTapBlowsTheShipUp(bool tap)
    {
        Choose(0);
        UI.StartGame();
        if (tap)
            UI.StartShip();
        else
            GameScene.Play(1.6f);
        GameObject ship = Manager.SelectShipObj();

        Assert.True(Manager.bGameOver);
        Assert.True(Shown("FailedBackground"));
        // Child 0 of the ship is the Body, which is hidden; child 1 is the Explosion, which is
        // playing.
        Assert.False(ship.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(ship.transform.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Assert.False(Shown("MissionPanel"));

        // 2.1 s later the ship is back at y 0, and TextOf can only find MissionText once the
        // mission panel is open.
        GameScene.Play(2.1f);
        Assert.Equal(0f, ship.transform.position.y);
        Assert.Equal("The spacecraft exploded during the mission and all of the astronauts were killed.", TextOf("MissionText"));
    }

    [Fact]
    public void TheFlightPlaysEveryStepThroughTheMapsAndLanders()
    {
        List<string> seen = new List<string>();
        Launch(1);
        // Child 0 of the ship is the Body, which holds both stages.
        Transform stages = Manager.SelectShipObj().transform.GetChild(0);
        // An entry is added only when the map, sky or lander changes, so the list is the order of
        // the changes rather than one entry per frame.
        FlyToEnd(() =>
        {
            string now = Map().name + " " + RenderSettings.skybox.name + (Manager.LanderObj ? " " + Manager.LanderObj.gameObject.name : "");
            if (seen.Count == 0 || seen[seen.Count - 1] != now)
                seen.Add(now);
        });

        Assert.Equal(new[]
        {
            "Map0_Earth EarthSky", "Map1_Orbit SpaceSky", "Map2_Moon SpaceSky", "Map2_Moon SpaceSky Lander(Clone)",
            "Map2_Moon SpaceSky Return_1(Clone)", "Map2_Moon SpaceSky Return_2(Clone)", "Map3_Return EarthSky Return_2(Clone)"
        }, seen);
        // By the end, stage 0 has been separated and the fire of stage 1 is out.
        Assert.False(stages.GetChild(0).gameObject.activeSelf);
        Assert.False(stages.GetChild(1).gameObject.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.StartsWith("I have successfully completed", TextOf("MissionText"));
    }

    [Fact]
    public void ClosingTheMissionPutsTheStartScreenBack()
    {
        Launch(1);
        GameObject ship = Manager.SelectShipObj();
        FlyToEnd();
        // Closing a successful mission opens the store page, logs the play, removes the ship and
        // the landers, and puts back the camera, the Earth map and the ad button.
        UI.SetMissionPanel(false);

        Assert.Contains("[OpenURL] ", Out.ToString());
        Assert.Contains("[Analytics] PlayGameOver", Out.ToString());
        Assert.Null(Manager.SelectShipObj());
        Assert.False(Manager.LanderObj);
        Assert.False(Shown("Return_2(Clone)"));
        Assert.Equal("(0.0, 10.0, -60.0)", GameObject.Find("Main Camera").transform.position.ToString());
        Assert.Equal("Map0_Earth", Map().name);
        Assert.Equal("EarthSky", RenderSettings.skybox.name);
        Assert.True(Shown("GameADObj"));
        Assert.False(Shown("GageBackground"));

        // Another flight starts from the pad with its stages back.
        Launch(1);
        // The second flight reuses the same ship object, with its stages active again, and climbs
        // as the first one did.
        Assert.Same(ship, Manager.SelectShipObj());
        Assert.True(Shown("Stage0"));
        GameScene.Play(1f);
        Assert.InRange(ship.transform.position.y, 50f, 70f);
    }

    [Fact]
    public void ClosingAFailedMissionPutsTheBurningShipBackWithoutTheStorePage()
    {
        Launch(1);
        Transform ship = Manager.SelectShipObj().transform;
        // Launch already tapped the first gauge; this waits for the next gauge to appear and taps
        // at once, while the fill is still outside the zone.
        for (int i = 0; i < 1000 && !Shown("GageBackground"); i++)
            Engine.Frame(GameScene.FrameTime);
        UI.StartShip();
        GameScene.Play(2.1f);
        UI.SetMissionPanel(false);
        // A failed mission closes without opening the store page.
        Assert.DoesNotContain("[OpenURL]", Out.ToString());

        Choose(1);
        UI.StartGame();
        // When the same ship is chosen again its body is active, the explosion has stopped and the
        // stage fire is out.
        Assert.True(ship.GetChild(0).gameObject.activeSelf);
        Assert.False(ship.GetChild(1).GetComponent<ParticleSystem>().isPlaying);
        Assert.False(ship.GetChild(0).GetChild(0).gameObject.GetComponentInChildren<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void ScenePiecesTurnScrollAndMakeIcons()
    {
        // Every map is switched on so that Find can reach the Earth, the Moon and the Clouds,
        // which sit under different maps.
        Transform maps = GameObject.Find("MapList").transform;
        for (int i = 0; i < maps.childCount; i++)
            maps.GetChild(i).gameObject.SetActive(true);
        Material clouds = GameObject.Find("Clouds").GetComponent<Renderer>().materials[0];
        float offset = clouds.GetTextureOffset("_MainTex").x;

        GameScene.Play(1f);
        // In one second the Earth turns 0.2 degrees, the Moon turns its serialized Rotate of 10,
        // and the cloud texture offset moves by 1.
        Assert.Equal(0.2f, GameObject.Find("Earth").transform.rotation.eulerAngles.y, 2);
        Assert.Equal(10f, GameObject.Find("Moon").transform.rotation.eulerAngles.y, 2);
        Assert.Equal(offset + 1f, clouds.GetTextureOffset("_MainTex").x, 3);

        // Paused, the Earth still turns in real time.
        Time.timeScale = 0f;
        GameScene.Play(1f);
        Assert.Equal(0.4f, GameObject.Find("Earth").transform.rotation.eulerAngles.y, 2);

        // Opening the selection panel creates one icon child for each sprite in IconPreview.icons.
        UI.StartSelectShip();
        Transform icons = GameObject.Find("ShipIcons").transform;
        Assert.Equal(GameScene.ShipCount, icons.childCount);
        Assert.NotNull(icons.GetChild(1).GetComponent<Image>().sprite);
    }
}
