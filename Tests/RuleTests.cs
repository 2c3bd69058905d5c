/*
 * Checks the rules behind the flight by rebuilding the scene through Start with step data of the
 * test's own, then either reading the ResourcePool directly or playing a flight. Step flattens one
 * GetShipAction call into eleven floats, so a whole step is compared as a single array. Fields
 * that are absent or empty keep the reset defaults, which are 0 for times and distances and -1 for
 * the integer fields.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules the game rests on, each on step data of its own where it needs it.
public class RuleTests : GameTest
{
    // Found, time, PosX, distance, scene, touch, separation, fire, stop, lander, countdown.
    private static float[] Step(ResourcePool pool)
    {
        // Each call consumes one step, so successive calls walk through the selected ship's steps;
        // the rotation is read but not kept.
        bool found = pool.GetShipAction(out float time, out Vector3 pos, out Vector3 rot, out float distance, out int scene,
            out int touch, out int separation, out int fire, out int stop, out int lander, out int countDown);
        // found is stored as 1 or 0 so that it can sit in the same float array.
        return new[] { found ? 1f : 0f, time, pos.x, distance, scene, touch, separation, fire, stop, lander, countDown };
    }

    [Fact]
    public void AbsentOrEmptyFieldsKeepTheResetDefaults()
    {
        // The empty Time stays 0 and every absent field keeps its default, while PosX 5 and
        // TouchLevel 2 come through; the camera step carrying only ActionType keeps RotY at -180.
        Start("[[{ \"Time\": \"\", \"PosX\": 5, \"TouchLevel\": 2 }]]", "[[{ \"ActionType\": 1 }]]");
        ResourcePool pool = new ResourcePool().GetInstance();
        // ShipIdx selects which inner array of the step data is stepped through.
        pool.ShipIdx = 0;

        Assert.Equal(new float[] { 1, 0, 5, 0, -1, 2, -1, -1, -1, -1, -1 }, Step(pool));
        Assert.True(pool.GetCamAction(out float time, out Vector3 pos, out Vector3 rot, out int actionType));
        Assert.Equal(1, actionType);
        Assert.Equal(-180f, rot.y);
    }

    [Fact]
    public void DecimalsReadTheSameOnAMachineWithCommaDecimals()
    {
        CultureInfo machine = CultureInfo.CurrentCulture;
        try
        {
            // The data is loaded while a culture with comma decimals is current; the values must
            // still read as 0.5 and 1.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Start("[[{ \"Time\": 0.5 }]]", "[[{ \"Time\": 1.5 }]]");
        }
        finally
        {
            CultureInfo.CurrentCulture = machine;
        }
        ResourcePool pool = new ResourcePool().GetInstance();
        pool.ShipIdx = 0;

        Assert.Equal(0.5f, Step(pool)[1]);
        Assert.True(pool.GetCamAction(out float time, out Vector3 pos, out Vector3 rot, out int actionType));
        Assert.Equal(1.5f, time);
    }

    [Fact]
    public void SteppingStopsAtTheLastStepThenGivesTheResetValues()
    {
        // The second step sets only the lander, the distance and the countdown, and everything
        // else stays at its default. A third call finds nothing and returns 0 and the reset
        // values, while the sequence stays at 1, the index of the last step.
        Start("[[{ \"SceneChange\": 1 }, { \"LanderIdx\": 2, \"Distance\": 7, \"CountDownType\": 0 }]]");
        ResourcePool pool = new ResourcePool().GetInstance();
        pool.ShipIdx = 0;

        Assert.Equal(1f, Step(pool)[4]);
        Assert.Equal(new float[] { 1, 0, 0, 7, -1, -1, -1, -1, -1, 2, 0 }, Step(pool));
        Assert.Equal(new float[] { 0, 0, 0, 0, -1, -1, -1, -1, -1, -1, -1 }, Step(pool));
        pool.GetShipSequence(out int ship, out int sequence);
        Assert.Equal((0, 1), (ship, sequence));
    }

    [Fact]
    public void TheFailureTextTurnsIntoTheSuccessTextOnceTheMissionIsClear()
    {
        Start("[[{ \"Time\": 1 }]]");
        ResourcePool pool = new ResourcePool().GetInstance();
        pool.ShipIdx = 0;

        // Index 3 holds the failure text until the single step has been consumed, and then the
        // success text; index 18 holds no text and gives null.
        Assert.StartsWith("The spacecraft exploded", pool.GetText(3));
        Step(pool);
        Assert.StartsWith("I have successfully completed", pool.GetText(3));
        Assert.Null(pool.GetText(18));
    }

    [Fact]
    public void AFillExactlyAtTheZonesEdgeMisses()
    {
        Choose(0);
        UI.StartGame();
        GameScene.GageZone(out float low, out float high);
        // The midpoint of the zone is rounded to one decimal, so a level-0 zone from 0.46 to 0.74
        // has a centre of 0.6, and a fill of 0.6 + 0.14 = 0.74 sits exactly on its upper edge.
        float centre = (float)Math.Round((low + high) * 5f) / 10.0f;

        GameObject.Find("GageBackground").transform.GetChild(0).GetComponent<Image>().fillAmount = centre + 1.4f / 10.0f;
        UI.StartShip();
        Assert.True(Manager.bGameOver);
    }

    [Fact]
    public void EachLevelHasItsFillTimeAndZone()
    {
        // For each level this gives the gauge's fill time in seconds, the zone width and the
        // centres the zone may take.
        float[] fillTimes = { 1.5f, 0.9f, 0.8f, 0.8f };
        float[] widths = { 0.28f, 0.2f, 0.14f, 0.12f };
        float[][] centres = { new[] { 0.6f, 0.7f }, new[] { 0.6f, 0.7f }, new[] { 0.5f, 0.6f }, new[] { 0.3f, 0.4f, 0.5f } };
        Choose(0);
        UI.StartGame();

        for (int level = 0; level < 4; level++)
        {
            Manager.ResetTouch(level);
            GameScene.GageZone(out float low, out float high);
            Assert.Equal(widths[level], high - low, 3);
            Assert.Contains((float)Math.Round((low + high) * 5f) / 10.0f, centres[level]);
            GameScene.Play(0.4f);
            // The fill rises linearly, so after 0.4 s the level-1 gauge, which fills in 0.9 s,
            // stands at about 0.44.
            Assert.Equal(0.4f / fillTimes[level], GameScene.GageFill(), 2);
        }
    }

    [Fact]
    public void ALanderIsKeptForItsStepsAndLander0IsFirstOnlyPlaced()
    {
        // The first step only places lander 0 at y 50, despite its Distance; the second step keeps
        // the same object and moves it down; the third step swaps in Return_1; the fourth step has
        // no lander.
        Start("[[{ \"LanderIdx\": 0, \"PosY\": 50, \"Time\": 1, \"Distance\": 30 }, { \"LanderIdx\": 0, \"Time\": 1, \"Distance\": 30 }, " +
            "{ \"LanderIdx\": 1, \"PosY\": 80, \"Time\": 1 }, { \"Time\": 1 }]]");
        Launch(0);
        LanderCtrl first = Manager.LanderObj;

        GameScene.Play(0.9f);
        Assert.Equal(50f, first.GetPosition().y);
        GameScene.Play(1f);
        Assert.Same(first, Manager.LanderObj);
        Assert.InRange(first.GetPosition().y, 20f, 30f);
        GameScene.Play(1f);
        Assert.Equal("Return_1(Clone)", Manager.LanderObj.gameObject.name);
        Assert.False(first.gameObject.activeSelf);
        GameScene.Play(1f);
        Assert.False(Manager.LanderObj);
    }

    [Fact]
    public void TheCameraLooksAboveTheShipFollowsItOrHoldsAView()
    {
        Start("[[{ \"Time\": 5, \"Distance\": 50 }]]",
            "[[{ \"ActionType\": 0, \"Time\": 1, \"PosZ\": -50, \"RotY\": 0 }, { \"ActionType\": 1, \"Time\": 1, \"PosY\": 5, \"PosZ\": -20 }, " +
            "{ \"ActionType\": 2, \"Time\": 1, \"PosY\": 30, \"PosZ\": -100, \"RotX\": 10, \"RotY\": 0 }]]");
        Launch(0);
        Transform camera = GameObject.Find("Main Camera").transform;
        Transform ship = Manager.SelectShipObj().transform;

        GameScene.Play(0.5f);
        Vector3 toTarget = ship.position + new Vector3(0f, 10f, 0f) - camera.position;
        Assert.Equal("(0.0, 0.0, -50.0)", camera.position.ToString());
        // Compares the y of the camera's forward direction with the y of the unit vector toward
        // the point 10 above the ship, which holds only when the camera looks at that point.
        Assert.Equal(toTarget.y / toTarget.magnitude, (camera.rotation * new Vector3(0f, 0f, 1f)).y, 3);
        GameScene.Play(1f);
        Assert.Equal((ship.position + new Vector3(0f, 5f, -20f)).ToString(), camera.position.ToString());
        GameScene.Play(1f);
        Assert.Equal("(0.0, 30.0, -100.0)", camera.position.ToString());
        Assert.Equal(10f, camera.rotation.eulerAngles.x, 3);
    }

    [Fact]
    public void TheLanderStopsOnTheGroundSeparatesThereAndRises()
    {
        // The lander is placed at y 20, then its descent of 30 stops on the ground at 0; the next
        // step separates the stage, and the RotY 180 step rises 10; the last step switches to
        // Return_1, which has no stage.
        Start("[[{ \"LanderIdx\": 0, \"PosY\": 20, \"Time\": 0.5 }, { \"LanderIdx\": 0, \"Time\": 2, \"Distance\": 30 }, " +
            "{ \"LanderIdx\": 0, \"Time\": 1 }, { \"LanderIdx\": 0, \"RotY\": 180, \"Time\": 1, \"Distance\": 10 }, { \"LanderIdx\": 1, \"Time\": 1 }]]");
        Launch(0);
        Transform lander = Manager.LanderObj.transform;
        // The Lander's children are Body, Explosion, Engine and Stage, so index 3 is the stage.
        GameObject stage = lander.GetChild(3).gameObject;

        GameScene.Play(2.6f);
        Assert.Equal(0f, lander.position.y);
        Assert.True(stage.GetComponentInChildren<ParticleSystem>().isPlaying);
        GameScene.Play(1f);
        Assert.False(stage.activeSelf);
        GameScene.Play(1f);
        Assert.InRange(lander.position.y, 9.5f, 10.5f);

        // A lander with no stage separates nothing on the ground.
        GameScene.Play(1f);
        Assert.DoesNotContain("Exception", Out.ToString());
    }
}
