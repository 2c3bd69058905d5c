using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program anew: the game's static instances, the engine and the stand-ins'
/// test settings are reset, then the Example's scene is built. What the program prints is kept in
/// Out.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameManagerCtrl Manager;
    protected GameUICtrl UI;
    protected readonly StringWriter Out = new StringWriter();
    private readonly TextWriter ConsoleOut = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Out);
        Start();
    }

    public void Dispose()
    {
        Console.SetOut(ConsoleOut);
    }

    // Step data given here stands in for the shipped JsonFile of that name.
    protected void Start(string shipJson = null, string camJson = null)
    {
        foreach (Type type in typeof(GameManagerCtrl).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, null);
            }
        }
        Engine.Reset();
        Advertisement.TestReady = true;
        Advertisement.TestResult = ShowResult.Finished;
        MobileAds.TestLoadFails = false;
        UnityPurchasing.TestPays = false;
        if (shipJson != null)
            Resources.Register("JsonFile/ShipAction", new TextAsset { text = shipJson });
        if (camJson != null)
            Resources.Register("JsonFile/CamAction", new TextAsset { text = camJson });

        Manager = GameScene.Build();
        UI = GameObject.Find("GameUI").GetComponent<GameUICtrl>();
    }

    protected static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string TextOf(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static GameObject Map()
    {
        Transform maps = GameObject.Find("MapList").transform;
        for (int i = 0; i < maps.childCount; i++)
        {
            if (maps.GetChild(i).gameObject.activeSelf)
                return maps.GetChild(i).gameObject;
        }
        return null;
    }

    // A ship chosen with a play in hand, as the player does after an ad.
    protected void Choose(int ship)
    {
        Manager.PlayCount = 1;
        UI.StartSelectShip();
        UI.SelectShipNum(ship);
    }

    protected void Launch(int ship)
    {
        Choose(ship);
        UI.StartGame();
        TapInZone();
    }

    // Frames until the gauge's fill is inside its zone (ten seconds at most), then the tap.
    protected void TapInZone()
    {
        GameScene.GageZone(out float low, out float high);
        for (int i = 0; i < 500 && (GameScene.GageFill() <= low + 0.01f || GameScene.GageFill() >= high - 0.01f); i++)
            Engine.Frame(GameScene.FrameTime);
        UI.StartShip();
    }

    // Plays the flight, tapping inside each gauge's zone, until the mission panel opens.
    protected void FlyToEnd(Action eachFrame = null)
    {
        for (int i = 0; i < 5000 && !Shown("MissionPanel"); i++)
        {
            if (Shown("GageBackground"))
                TapInZone();
            Engine.Frame(GameScene.FrameTime);
            eachFrame?.Invoke();
        }
    }
}
