// The host program: it plays the engine's part for the game's scripts. It builds the scene, then
// reads one command a line, each a button of the game (or the Back key, or waiting), plays the
// frames and prints what the screen shows. End of input ends the program.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The returned manager and the GameUI found next already exist and have run Awake and their first
// frame, so the commands below can drive them at once.
GameManagerCtrl manager = GameScene.Build();
GameUICtrl ui = GameObject.Find("GameUI").GetComponent<GameUICtrl>();
GameObject camera = GameObject.Find("Main Camera");
// PrintScreen reports the index of the active child of MapList as the map number, so this
// transform is kept rather than searched for again on every print.
Transform maps = GameObject.Find("MapList").transform;

Console.WriteLine("Commands: select, ship N, ad, buy, start, push, help, helpclose, exit, exitno, exityes, close, adfailclose, reset, back, wait S");
PrintScreen();

string line;
// ReadLine gives null only at end of input, which ends the loop and the program.
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;

    // Every command but wait plays a single 0.02-second frame, enough for the button's effect to
    // show in the print that follows.
    float seconds = GameScene.FrameTime;
    switch (words[0])
    {
        case "select": ui.StartSelectShip(); break;
        case "ship": ui.SelectShipNum(int.Parse(words[1])); break;
        case "ad": ui.StartAD(); break;
        case "buy": ui.StartBuy(); break;
        case "start": ui.StartGame(); break;
        case "push": ui.StartShip(); break;
        case "help": ui.ExplanationOpen(true); break;
        case "helpclose": ui.ExplanationOpen(false); break;
        case "exit": ui.ExitObjOpen(); break;
        case "exitno": ui.ExitGame(false); break;
        case "exityes": ui.ExitGame(true); break;
        case "close": ui.SetMissionPanel(false); break;
        case "adfailclose": ui.GameAdFaild(false); break;
        case "reset": ui.ResetObj(); break;
        // The key stays held only for the frames played for this command, because HeldKeys is
        // cleared right after them.
        case "back": Input.HeldKeys.Add(KeyCode.Escape); break;
        // Read with the invariant culture so "1.5" means the same on every machine; Play rounds
        // seconds / 0.02 to whole frames, so wait 1.5 plays 75 frames.
        case "wait": seconds = float.Parse(words[1], CultureInfo.InvariantCulture); break;
        default:
            Console.WriteLine("unknown command: " + words[0]);
            // continue skips the frames and the print, so an unknown command leaves the game where
            // it was.
            continue;
    }

    GameScene.Play(seconds);
    Input.HeldKeys.Clear();
    PrintScreen();
}

void PrintScreen()
{
    Console.WriteLine("-- screen --");
    PrintUI(ui.transform, "  ");

    // Find returns active objects only, so the gauge line is printed only while the gauge is on
    // screen.
    if (GameObject.Find("GageBackground") != null)
    {
        // The offsets are read as fill amounts on the 500-unit bar: offsetMin.y 200 and
        // offsetMax.y -160 give a zone from 0.40 to 0.68.
        GameScene.GageZone(out float low, out float high);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "gauge: fill {0:F2}, zone {1:F2} to {2:F2}", GameScene.GageFill(), low, high));
    }

    for (int i = 0; i < maps.childCount; i++)
    {
        if (maps.GetChild(i).gameObject.activeSelf)
            Console.WriteLine("map: " + i + ", sky: " + RenderSettings.skybox.name);
    }

    // With no ship in play the line prints none.
    GameObject ship = manager.SelectShipObj();
    Console.WriteLine("ship: " + (ship ? ship.name + " " + ship.transform.position : "none"));
    Console.WriteLine("lander: " + (manager.LanderObj ? manager.LanderObj.gameObject.name + " " + manager.LanderObj.GetPosition() : "none"));
    Console.WriteLine("camera: " + camera.transform.position);
    Console.WriteLine("plays: " + manager.PlayCount);
}

void PrintUI(Transform parent, string indent)
{
    for (int i = 0; i < parent.childCount; i++)
    {
        GameObject obj = parent.GetChild(i).gameObject;
        // An inactive object is skipped together with its whole subtree, so only what the player
        // sees is printed.
        if (!obj.activeSelf)
            continue;
        Text text = obj.GetComponent<Text>();
        // Newlines become " / " so each object stays on one output line; an empty or missing Text
        // prints the name alone.
        Console.WriteLine(indent + obj.name + (text != null && text.text.Length > 0 ? ": " + text.text.Replace("\n", " / ") : ""));
        PrintUI(obj.transform, indent + "  ");
    }
}
