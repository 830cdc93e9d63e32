/*
 * Drives the example scene with key strings, one per frame, and checks the game manager's labels
 * and modifiers, the mechs' hull, spawn spots, mounts, fuel and motion, and the battle log. A key
 * counts as pressed only in a frame after one that did not hold it, so tests put blank or partial
 * frames between presses of the same key. Expected numbers follow the engine's fixed 0.02-second
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//the engine's state is static: each test builds the example's scene anew and types keys into it, a frame a string, as the example host does
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this initializer builds a fresh scene per test.
    /// </summary>
    g_GameManager gm = ExampleScene.Build();

    void Keys(params string[] frames)
    {
        foreach (string f in frames) ExampleScene.Frame(f);
    }

    p_playerController Player(int n) => gm.playerControllers[n - 1];

    static string Shown(p_playerController p) => p.GetComponentInChildren<p_scoreKeeper>(true).GetComponentInChildren<Text>(true).text;

    /// <summary>
    /// The camera array's parent names the mount, such as droneloc, cockpitloc or deadrotObj.
    /// </summary>
    static string Mount(p_playerController p) => p.GetComponent<p_camHandler>().camarrayT.parent.gameObject.name;

    static (double, double, double) Round(Vector3 v) => (Math.Round(v.x, 3), Math.Round(v.y, 3), Math.Round(v.z, 3));

    static Vector3[] Sorted(IEnumerable<Vector3> positions) => positions.OrderBy(v => v.x).ThenBy(v => v.z).ToArray();

    [Fact]
    public void StartOfMatch()
    {
        // One blank frame runs every Start; the label Players set at 2 matches mechs 3 and 4
        // existing but inactive.
        Keys("");
        Assert.Same(gm.p1mech, Player(1).gameObject);
        for (int n = 1; n <= 4; n++)
        {
            p_playerController p = Player(n);
            Assert.Equal(("Player" + n, n, n, n.ToString(), "100", n <= 2), (p.myname, p.myint, (int)p.ctrl, p.minimapText.text, Shown(p), p.gameObject.activeSelf));
            Assert.True(p.GetComponentInChildren<p_scoreKeeper>(true).gameObject.activeSelf);
        }
        Assert.Equal(Sorted(gm.spawnspots.Select(s => s.position)), Sorted(gm.playerControllers.Select(p => p.transform.position)));
        Assert.Equal(new[] { "Damage Level set to x1", "Speed Limit set to x1", "Fuel Use Disabled", "OverHull Capacity set to +0", "Spawn in Outskirts", "Players set at 2" },
            new[] { gm.damagemodText, gm.speedvalText, gm.fueluseText, gm.overhullText, gm.centerspawnText, gm.playerscountText }.Select(t => t.text));
        Assert.Empty(gm.scrollviewcontent);
        Assert.False(gm.gamemanagerUI.activeSelf);
        Assert.Contains(gm.transform.Cast<Transform>(), t => t.gameObject.name == "casingsCollector");
    }

    [Fact]
    public void EscapePausesAndResumes()
    {
        // After the pausing Escape, W is held in a frame at time scale 0, and the mech must stay
        // at rest.
        Keys("Escape", "W");
        Assert.Equal((0f, true, Vector3.zero), (Time.timeScale, gm.gamemanagerUI.activeSelf, Player(1).GetComponent<Rigidbody>().velocity));
        // Escape counts as newly down again because the frame before held only W.
        Keys("Escape");
        Assert.Equal((1f, false), (Time.timeScale, gm.gamemanagerUI.activeSelf));
    }

    /// <summary>
    /// Four numbers per player give rect x, y, width and height, rounded to two places; with 2
    /// players, player 1 is (0, .45, 1, .45) and player 2 is (0, 0, 1, .45).
    /// </summary>
    [Theory]
    [InlineData(2, new[] { 0, .45f, 1, .45f, 0, 0, 1, .45f })]
    [InlineData(3, new[] { 0, .45f, 1, .45f, 0, 0, .5f, .45f, .5f, 0, .5f, .45f })]
    [InlineData(4, new[] { 0, .45f, .5f, .45f, .5f, .45f, .5f, .45f, 0, 0, .5f, .45f, .5f, 0, .5f, .45f })]
    public void PlayersCountSplitsTheScreen(int count, float[] rects)
    {
        // Going to 4 first and then down checks that lowering the count hides the surplus mechs; P
        // stays held, so only the digit is new in the second frame.
        Keys("P Alpha4", "P Alpha" + count);
        Assert.Equal("Players set at " + count, gm.playerscountText.text);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i < count, gm.playerControllers[i].gameObject.activeSelf);
            // The filter drops the cameras of mechs beyond the count; every camera of a shown mech
            // must carry its rect.
            foreach (Camera c in gm.playerControllers[i].GetComponentsInChildren<Camera>(true).Where(c => i < count))
                Assert.Equal(rects.Skip(4 * i).Take(4), new[] { c.rect.x, c.rect.y, c.rect.width, c.rect.height }.Select(v => (float)Math.Round(v, 2)));
        }
    }

    [Fact]
    public void KillPutsThatPlayerOnTheDeadView()
    {
        Keys("K Alpha2");
        p_camHandler c = Player(2).GetComponent<p_camHandler>();
        Assert.Equal((0f, "0", "deadrotObj"), (Player(2).materiel.integrity, Shown(Player(2)), Mount(Player(2))));
        Assert.Equal((false, false, true), (c.reticle.activeSelf, c.cockpitCanvas.activeSelf, c.cockpitGraphicBroken.activeSelf));
        Assert.Equal("100", Shown(Player(1)));
    }

    [Fact]
    public void RespawnTakesEverySpawnSpotBeforeReusingOne()
    {
        List<Vector3> taken = new List<Vector3>();
        // The blank frame releases the keys, so each R Alpha1 in the loop is a new press.
        Keys("K Alpha1", "");
        foreach (Transform spot in gm.spawnspots)
        {
            Keys("R Alpha1", "");
            Assert.Equal(("100", "droneloc", true), (Shown(Player(1)), Mount(Player(1)), Player(1).GetComponent<p_camHandler>().reticle.activeSelf));
            taken.Add(Player(1).transform.position);
        }
        Assert.Equal(Sorted(gm.spawnspots.Select(s => s.position)), Sorted(taken));
    }

    [Fact]
    public void SpawnZoneTogglesCentreAndOutskirts()
    {
        // C in one frame, then a respawn: player 1 must land on one of the four centre spots.
        Keys("C", "R Alpha1");
        Assert.Equal("Spawn in Center", gm.centerspawnText.text);
        Assert.Contains(Player(1).transform.position, gm.easyspawnspots.Select(s => s.position));
        Keys("C");
        Assert.Equal("Spawn in Outskirts", gm.centerspawnText.text);
    }

    [Fact]
    public void DamageLevelSteps()
    {
        // The D-only frame releases Minus, so the second Minus is a new press; two presses from
        // x1.5 end at 0.5.
        Keys("D Equals");
        Assert.Equal("Damage Level set to x1.5", gm.damagemodText.text);
        Keys("D Minus", "D", "D Minus");
        Assert.Equal(0.5f, gm.damagemod);
        Keys("D R");
        Assert.Equal(1f, gm.damagemod);
    }

    [Fact]
    public void SpeedLimitScalesThePushAndStaysAtOrAboveZero()
    {
        p_moveController m = Player(1).GetComponent<p_moveController>();
        // The blank frame records the velocity before any push; one W frame then adds 50 × 1.5 ×
        // 0.02 = 1.5 to the forward local velocity.
        Keys("S Equals", "");
        float before = m.localVelo.z;
        Keys("W");
        Assert.Equal(("Speed Limit set to x1.5", Math.Round(before + 50 * 1.5f * 0.02f, 3)), (gm.speedvalText.text, Math.Round(m.localVelo.z, 3)));
        // After R, three Minus presses, each released by an S-only frame, leave the speed at 0,
        // not below it.
        Keys("S R", "S Minus", "S", "S Minus", "S", "S Minus");
        Assert.Equal(0f, gm.speedmod);
    }

    [Fact]
    public void FuelDrainsWhileMovingOnlyWhenFuelUseIsOn()
    {
        // With fuel use off, the W frame drains nothing; the presses that set x2 happen without
        // movement.
        Keys("W", "F R", "F Equals", "");
        Assert.Equal((100f, "Fuel Use set to x2"), (Player(1).fuel, gm.fueluseText.text));
        // The expected 100 − 2 × 0.02 allows exactly one full-forward frame of drain at x2; the W
        // after F O adds none.
        Keys("W", "F O", "W");
        Assert.Equal((100 - 2 * 0.02f, "Fuel Use Disabled"), (Player(1).fuel, gm.fueluseText.text));
    }

    [Fact]
    public void OverHullCapsHullBoonsAndNeverGoesBelowZero()
    {
        // Player 4 is inactive, yet its label shows the hull boons, capped at 100 + 50 = 150.
        Keys("O Equals", "H Equals", "H", "H Equals", "H", "H Equals");
        Assert.Equal(("OverHull Capacity set to +50", "150"), (gm.overhullText.text, Shown(Player(4))));
        // Zero reads as Disabled after O R but as +0 after O Minus.
        Keys("O", "O R");
        Assert.Equal((0, "OverHull Disabled"), (gm.overhullmod, gm.overhullText.text));
        Keys("O Minus");
        Assert.Equal((0, "OverHull Capacity set to +0"), (gm.overhullmod, gm.overhullText.text));
    }

    [Fact]
    public void HullKeysChangeEveryMechWithinZeroAndTheMaximum()
    {
        Keys("H Equals", "H", "H Minus");
        Assert.All(gm.playerControllers, p => Assert.Equal("75", Shown(p)));
        Keys("H", "H Minus", "H", "H Minus", "H", "H Minus", "H", "H Minus");
        Assert.All(gm.playerControllers, p => Assert.Equal(("0", "deadrotObj"), (Shown(p), Mount(p))));
        Keys("H R");
        Assert.All(gm.playerControllers, p => Assert.Equal("100", Shown(p)));
    }

    [Fact]
    public void MeleeInstakillToggles()
    {
        // The blank frame releases M, so the second M is a new press that flips it back.
        Keys("M");
        Assert.Equal((true, "MeleeInstakill"), (gm.meleeinstakill, gm.meleeinstakillText.text));
        Keys("", "M");
        Assert.Equal((false, "Normal Melee"), (gm.meleeinstakill, gm.meleeinstakillText.text));
    }

    [Fact]
    public void TerrainsAndSkyboxesWrapAround()
    {
        // Tab stays held across both frames, so only T and S are new; with two terrains and two
        // skyboxes, a second step wraps back to the first.
        Keys("Tab T", "Tab S");
        Assert.Equal((true, "Tundra", gm.skyboxes[1], "Night"), (gm.terrains[1].activeSelf, gm.terrainText.text, RenderSettings.skybox, gm.skyboxText.text));
        Keys("Tab T", "Tab S");
        Assert.Equal((true, false, "Desert", gm.skyboxes[0]), (gm.terrains[0].activeSelf, gm.terrains[1].activeSelf, gm.terrainText.text, RenderSettings.skybox));
    }

    [Fact]
    public void BattleLogGroupsRepeatedApAndKnifeHitsOfOnePair()
    {
        // Three ap hits of the same pair and amount share one 3d10ap line, while the he hit starts
        // its own line.
        for (int i = 0; i < 3; i++) gm.RecordDamage(Player(1), Player(2), d_antiMateriel.projType.ap, 10, false);
        gm.RecordDamage(Player(1), Player(2), d_antiMateriel.projType.he, 30, false);
        gm.RecordDamage(Player(2), Player(1), d_antiMateriel.projType.knife, 40, false);
        // The flagged second knife hit joins the first one's line and turns it grey.
        gm.RecordDamage(Player(2), Player(1), d_antiMateriel.projType.knife, 40, true);
        gm.RecordDamage(Player(1), Player(2), d_antiMateriel.projType.he, 100, true);
        // Substring(9) skips a nine-character prefix of each entry's text.
        Assert.Equal(new[] { ("Player1>3d10ap>Player2", Color.white), ("Player1>1d30he>Player2", Color.white), ("Player2>2d40knife>Player1", Color.gray), ("Player1>1d100he>Player2", Color.gray) },
            gm.scrollviewcontent.Cast<Transform>().Select(t => (t.GetComponentInChildren<Text>().text.Substring(9), t.GetComponent<Image>().color)));
        gm.BattleLogToTop(true);
        Assert.Equal(0f, gm.scrollball.value);
        gm.BattleLogToTop(false);
        gm.ResetBattleLog();
        Assert.Equal(1f, gm.scrollball.value);
        Assert.Empty(gm.scrollviewcontent);
    }

    [Fact]
    public void CameraViewsPitchAndZoomWithinTheirBounds()
    {
        p_camHandler c = Player(1).GetComponent<p_camHandler>();
        c.SwitchView(p_camHandler.View.cockpit);
        Assert.Equal(("cockpitloc", true), (Mount(Player(1)), c.cockpitGraphic.activeSelf));
        // A huge turn must stop at the bound, 90 on the cockpit pivot's local x, rather than wrap.
        c.RotateV(-1000);
        Assert.Equal(90f, c.rotObjcockpit.localEulerAngles.x);
        c.Zoom(1000);
        Assert.All(c.GetComponentsInChildren<Camera>(), k => Assert.Equal(c.zoomMax, k.fieldOfView));
        c.Zoom(-1000);
        Assert.All(c.GetComponentsInChildren<Camera>(), k => Assert.Equal(60f, k.fieldOfView));
        // A death followed by a respawn must bring the cameras back to the cockpit, the view
        // chosen before dying.
        c.OnDeath(true);
        c.OnDeath(false);
        Assert.Equal("cockpitloc", Mount(Player(1)));
        c.SwitchView(p_camHandler.View.drone);
        Assert.Equal(("droneloc", false), (Mount(Player(1)), c.cockpitGraphic.activeSelf));
    }

    [Fact]
    public void MovementPushesAlongTheMechsFacingAndTurnsWithoutKeys()
    {
        p_moveController m = Player(2).GetComponent<p_moveController>();
        // One D frame pushes 50 × 0.02 = 1 along the mech's local x, turned into world space by
        // its rotation.
        Keys("D");
        Assert.Equal(Round(Player(2).transform.rotation * new Vector3(50 * 0.02f, 0, 0)), Round(Player(2).GetComponent<Rigidbody>().velocity));
        // With keys off and rotY = 1, one frame must turn the mech 60 × 0.02 = 1.2 degrees about
        // y, checked by where its forward points.
        m.usekey = false;
        m.rotY = 1;
        Quaternion turned = Player(2).transform.rotation * Quaternion.Euler(new Vector3(0, 60 * 0.02f, 0));
        Keys("");
        Assert.Equal(Round(turned * new Vector3(0, 0, 1)), Round(Player(2).transform.rotation * new Vector3(0, 0, 1)));
    }
}
