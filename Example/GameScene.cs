using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the engine's scene and prefabs would hold, built in code: the placeholder prefabs under
/// the paths ResourcePool loads, and every object the scripts find by name, laid out as they read
/// it. There is no art: bodies, sprites and materials are blank.
/// </summary>
public static class GameScene
{
    public const float FrameTime = 0.02f;
    public const int ShipCount = 2;

    /// <summary>
    /// Builds the scene, loads it (Awake) and plays its first frame (Start).
    /// </summary>
    public static GameManagerCtrl Build()
    {
        RegisterPrefabs();

        GameManagerCtrl manager = Node("GameManager").AddComponent<GameManagerCtrl>();
        GameObject camera = Node("Main Camera");
        camera.transform.position = new Vector3(0f, 10f, -60f);
        camera.AddComponent<CameraActionCtrl>();

        // Child order is the scene index: the Earth, orbit, the Moon and the return to Earth.
        GameObject maps = Node("MapList");
        Clouds(Node("Map0_Earth", maps));
        Node("Earth", Node("Map1_Orbit", maps)).AddComponent<PlanetRotate>();
        Serialize(Node("Moon", Node("Map2_Moon", maps)).AddComponent<PalnetRotate>(), "Rotate", 10f);
        Clouds(Node("Map3_Return", maps));

        GameObject ui = Node("GameUI");
        ui.AddComponent<GameUICtrl>();
        GameObject gage = Node("GageBackground", ui);
        Node("Fill", gage).AddComponent<Image>();
        GameObject touchArea = Node("TouchArea", gage);
        touchArea.AddComponent<Image>();
        touchArea.AddComponent<RectTransform>();
        Label("PushBtn", gage, 1);
        Label("GageHelp", gage, 12);

        GameObject mission = Node("MissionPanel", ui);
        Label("MissionText", mission, 3);
        Label("CloseBtn", mission, 2);

        Label("GameStartObj", ui, 0);
        Label("GameADObj", ui, 5);
        Label("ExitBtn", ui, 6);
        Node("ExplanationBtn", ui);

        GameObject exit = Node("ExitPanel", ui);
        Label("ExitText", exit, 7);
        Node("YesBtn", exit);
        Node("NoBtn", exit);

        GameObject adFailed = Node("ADFaildPanel", ui);
        Label("ADFaildText", adFailed, 9);
        Label("CloseBtn", adFailed, 2);

        Node("CountdownText", ui).AddComponent<Text>();
        Node("GageCountText", ui).AddComponent<Text>();
        Node("FailedBackground", ui);

        GameObject help = Node("ExplanationPanel", ui);
        Node("English", help).SetActive(false);
        Node("Korean", help).SetActive(false);

        IconPreview icons = Node("ShipIcons", Node("SelectShipPanel", ui)).AddComponent<IconPreview>();
        icons.icons = new Sprite[ShipCount];
        for (int i = 0; i < ShipCount; i++)
        {
            icons.icons[i] = new Sprite { name = "Ship" + i };
        }

        GameObject buy = Node("BuySelectPanel", ui);
        Label("BuyText", buy, 14);
        Label("ADBtn", buy, 15);
        Label("ADTimeText", buy, 8);
        Label("BuyBtn", buy, 16);

        GameObject buyFailed = Node("BuyFaildPanel", ui);
        Label("BuyFaildText", buyFailed, 17);
        Label("CloseBtn", buyFailed, 2);

        Engine.Load();
        Engine.Frame(FrameTime);
        return manager;
    }

    /// <summary>
    /// Plays the given seconds of frames.
    /// </summary>
    public static void Play(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
        {
            Engine.Frame(FrameTime);
        }
    }

    public static float GageFill()
    {
        return GameObject.Find("GageBackground").transform.GetChild(0).GetComponent<Image>().fillAmount;
    }

    /// <summary>
    /// The zone on the gauge's 500-unit bar, turned back into fill amounts.
    /// </summary>
    public static void GageZone(out float low, out float high)
    {
        RectTransform zone = GameObject.Find("TouchArea").GetComponent<RectTransform>();
        low = zone.offsetMin.y / 500f;
        high = (zone.offsetMax.y + 500f) / 500f;
    }

    private static void RegisterPrefabs()
    {
        // A ship: its body holding the stages, then the explosion.
        for (int i = 0; i < ShipCount; i++)
        {
            GameObject ship = Node("SpaceShip_" + (i + 1));
            ship.AddComponent<SpaceShipCtrl>().ShipIndex = i;
            GameObject body = Node("Body", ship);
            Stage("Stage0", body).transform.localPosition = new Vector3(0f, -5f, 0f);
            Stage("Stage1", body).transform.localPosition = new Vector3(0f, 5f, 0f);
            Node("Explosion", ship).AddComponent<ParticleSystem>();
            Resources.Register("prefabs/Ships/" + ship.name, ship);
        }

        // A lander: body, explosion, then the engine effect's holder; the Lander also has a stage.
        string[] landers = { "Lander", "Return_1", "Return_2" };
        for (int i = 0; i < landers.Length; i++)
        {
            GameObject lander = Node(landers[i]);
            Serialize(lander.AddComponent<LanderCtrl>(), "LanderIdx", i);
            Node("Body", lander);
            Node("Explosion", lander).AddComponent<ParticleSystem>();
            if (i != 1)
                Node("Fire", Node("Engine", lander)).AddComponent<ParticleSystem>();
            if (i == 0)
                Stage("Stage", lander);
            Resources.Register("prefabs/Ships/" + landers[i], lander);
        }

        Resources.Register("prefabs/Materials/EarthSky", new Material { name = "EarthSky" });
        Resources.Register("prefabs/Materials/SpaceSky", new Material { name = "SpaceSky" });
    }

    private static GameObject Node(string name, GameObject parent = null)
    {
        GameObject obj = new GameObject(name);
        if (parent != null)
            obj.transform.SetParent(parent.transform);
        return obj;
    }

    private static GameObject Stage(string name, GameObject parent)
    {
        GameObject stage = Node(name, parent);
        stage.AddComponent<SeparationCtrl>();
        Node("Fire", stage).AddComponent<ParticleSystem>();
        return stage;
    }

    private static void Clouds(GameObject map)
    {
        GameObject clouds = Node("Clouds", map);
        clouds.AddComponent<MeshRenderer>().materials = new[] { new Material { name = "Clouds" } };
        clouds.AddComponent<ScrollingUVs_PDS>();
    }

    private static void Label(string name, GameObject parent, int textIndex)
    {
        GameObject label = Node(name, parent);
        label.AddComponent<Text>();
        Serialize(label.AddComponent<TextGroupCtrl>(), "TextIndex", textIndex);
    }

    // What the editor's inspector does for a serialized private field.
    private static void Serialize(Component component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
