/*
 * Runs a local split-screen match of up to four mechs. On Awake it takes the scene mech as player
 * 1, clones it for players 2 to 4, puts each one on a spawn spot and applies the default match
 * settings to the UI. Each frame it reads held-key combinations that pause the game, change the
 * player count, kill or respawn players, and step the damage, speed, fuel, over-hull and hull
 * settings, which other scripts read through the static gm instance. Damage reports pass through
 * RecordDamage, which merges repeated hits into single battle log rows.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using XboxCtrlrInput;

public class g_GameManager : MonoBehaviour
{
    /*DEBUG TESTING*/

    public static g_GameManager gm;

    public GameObject p1mech;

    internal Transform casingCollector;

    private bool paused;

    public GameObject gamemanagerUI;

    public p_playerController[] playerControllers;

    private int setterrain;

    public GameObject[] terrains;

    public Text terrainText;

    private int setskybox;

    public Material[] skyboxes;

    public Text skyboxText;

    public Text damagemodText;

    public float damagemod = 1;

    public float damagemodinterval = 0.5f;

    public Text speedvalText;

    public float speedmod = 1;

    public float speedmodinterval = 0.5f;

    public bool usefuel;

    public Text fueluseText;

    public float fuelusemod = 1;

    public float fueluseinterval = 1;

    public Text overhullText;

    public int overhullmod;

    public int overhullinterval = 50;

    public Text centerspawnText;

    public bool meleeinstakill;

    public Text meleeinstakillText;

    public float hullinterval = 25;

    public int lpc;

    public Text playerscountText;

    public bool easyspawnin;

    public Transform[] spawnspots;

    public Transform[] easyspawnspots;

    /// <summary>
    /// Pool of spawnspots indices not yet handed out. RandomInt removes one index per call and
    /// refills the pool through ShuffleInts once it is empty.
    /// </summary>
    public List<int> availableInts = new List<int>();

    public Scrollbar scrollball;

    public Transform scrollviewcontent;

    public GameObject damagerecordObj;

    /// <summary>
    /// dmgr, dmgd, typ, storedmg and count describe the pending run of merged hits that
    /// RecordDamage has not yet written to the log.
    /// </summary>
    p_playerController dmgr;

    p_playerController dmgd;

    d_antiMateriel.projType typ;

    float storedmg;

    int count;

    /// <summary>
    /// Viewport rectangles indexed by player slot, filled by SetPlayerCamsRectFromOverlayRects;
    /// entries past the current player count keep their previous values.
    /// </summary>
    Rect[] rect = new Rect[4];

    void Awake()
    {
        gm = this;

        // Always four slots; the debug loops in Update and SetHulls walk all four, including
        // players deactivated by SwitchLPC.
        playerControllers = new p_playerController[4];

        playerControllers[0] = p1mech.GetComponent<p_playerController>();
        SetMech(playerControllers[0], 1);

        // Each clone is made after player 1 has been set up, then SetMech gives it its own spot,
        // controller, number and name.
        playerControllers[1] = SpawnMech(2);
        playerControllers[2] = SpawnMech(3);
        playerControllers[3] = SpawnMech(4);

        SwitchLPC(2);

        // The pool is not empty at this point, so the full index set is appended to the leftovers.
        // With six spots, four are drawn above, and the two remaining indices can then be drawn
        // twice before the pool empties.
        ShuffleInts();

        GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);

        // Damage and speed start at x1, and fuel use starts off. "O" matches no SetOverHull
        // branch, so the over-hull text reads "+0".
        SetDamage("R");
        SetSpeed("R");
        SetFuelUse("O");
        SetOverHull("O");

        centerspawnText.text = easyspawnin ? "Spawn in Center" : "Spawn in Outskirts";

        ResetBattleLog();

        gamemanagerUI.SetActive(false);//activate canvas, then deactivate it
    }

    /// <summary>
    /// Moves the mech to the next spawn spot and binds it to controller number set. It stores set
    /// in myint, which the K and R debug keys match against, and builds the "Player"+set name used
    /// in battle log rows.
    /// </summary>
    public void SetMech(p_playerController currmech, int set)
    {
        Transform t = GetRandomSpawnSpot();

        currmech.transform.position = t.position;
        currmech.transform.rotation = t.rotation;

        p_playerController currmech_pc = currmech.GetComponentInChildren<p_playerController>(true);

        currmech_pc.enabled = true;

        currmech_pc.ctrl = (XboxController)set;
        currmech.GetComponentInChildren<p_scoreKeeper>(true).SwitchOver();


        currmech_pc.myint = set;

        currmech.GetComponentInChildren<p_scoreKeeper>().ReflectIntegrity(currmech_pc.materiel);


        currmech.myname = "Player" + set;
        currmech.SetMiniMap(set);


    }

    p_playerController SpawnMech(int set)
    {
        p_playerController sm_pc = Instantiate(p1mech).GetComponent<p_playerController>();
        SetMech(sm_pc, set);
        return sm_pc;
    }

    void Start()
    {
        // Created in Start, so casingCollector is still null while any Awake runs.
        GameObject cntr = new GameObject();
        cntr.transform.SetParent(transform);
        cntr.name = "casingsCollector";
        casingCollector = cntr.transform;
    }

    void Update()
    {
        //DEBUG

        if (Input.GetKeyDown(KeyCode.Escape)) TogglePause();


        if (Input.GetKey(KeyCode.P))
        {
            if (Input.GetKeyDown(KeyCode.Alpha2)) SwitchLPC(2);
            if (Input.GetKeyDown(KeyCode.Alpha3)) SwitchLPC(3);
            if (Input.GetKeyDown(KeyCode.Alpha4)) SwitchLPC(4);
        }

        if (Input.GetKey(KeyCode.K))
        {
            for (int i = 0; i < playerControllers.Length; i++)
            {
                // Alpha0 plus myint gives the digit key of that player; holding K and pressing 3
                // kills the player whose myint is 3.
                if (Input.GetKeyDown(KeyCode.Alpha0 + playerControllers[i].myint))
                    playerControllers[i].materiel.InstaKill();
            }
        }

        if (Input.GetKey(KeyCode.R))
        {
            for (int i = 0; i < playerControllers.Length; i++)
            {
                if (Input.GetKeyDown(KeyCode.Alpha0 + playerControllers[i].myint))
                    playerControllers[i].Respawn();
            }
        }

        if (Input.GetKey(KeyCode.D))
        {
            if (Input.GetKeyDown(KeyCode.Equals)) SetDamage("+");

            if (Input.GetKeyDown(KeyCode.Minus)) SetDamage("-");

            if (Input.GetKeyDown(KeyCode.R)) SetDamage("R");
        }

        if (Input.GetKey(KeyCode.S))
        {
            if (Input.GetKeyDown(KeyCode.Equals)) SetSpeed("+");

            if (Input.GetKeyDown(KeyCode.Minus)) SetSpeed("-");

            if (Input.GetKeyDown(KeyCode.R)) SetSpeed("R");
        }

        if (Input.GetKey(KeyCode.F))
        {
            if (Input.GetKeyDown(KeyCode.Equals)) SetFuelUse("+");

            if (Input.GetKeyDown(KeyCode.Minus)) SetFuelUse("-");

            if (Input.GetKeyDown(KeyCode.R)) SetFuelUse("R");

            if (Input.GetKeyDown(KeyCode.O)) SetFuelUse("O");
        }

        if (Input.GetKey(KeyCode.O))
        {
            if (Input.GetKeyDown(KeyCode.Equals)) SetOverHull("+");

            if (Input.GetKeyDown(KeyCode.Minus)) SetOverHull("-");

            if (Input.GetKeyDown(KeyCode.R)) SetOverHull("R");

            if (Input.GetKeyDown(KeyCode.O)) SetOverHull("O");
        }

        if (Input.GetKey(KeyCode.H))
        {
            if (Input.GetKeyDown(KeyCode.Equals)) SetHulls("+");
            if (Input.GetKeyDown(KeyCode.Minus)) SetHulls("-");
            if (Input.GetKeyDown(KeyCode.R)) SetHulls("R");
        }

        if (Input.GetKeyDown(KeyCode.C)) ToggleEasySpawn();

        if (Input.GetKeyDown(KeyCode.M)) ToggleMeleeInstakill();

        if (Input.GetKey(KeyCode.Tab))
        {
            if (Input.GetKeyDown(KeyCode.T)) ChangeTerrain();

            if (Input.GetKeyDown(KeyCode.S)) ChangeSkybox();
        }
    }

    public void TogglePause()
    {
        // timeScale 0 also stops FixedUpdate, so mechs cannot move while the pause UI is shown.
        Time.timeScale = paused ? 1 : 0;
        paused = !paused;
        gamemanagerUI.SetActive(!gamemanagerUI.activeSelf);
    }

    void ChangeTerrain()
    {
        // setterrain starts at 0, so terrain 0 is treated as the active one on the first press.
        // The index wraps; with three terrains, index 2 goes back to 0.
        terrains[setterrain].SetActive(false);
        setterrain++;
        if (setterrain > terrains.Length - 1) setterrain = 0;
        terrains[setterrain].SetActive(true);
        terrainText.text = terrains[setterrain].name;
    }

    void ChangeSkybox()
    {
        // The first press moves to skybox 1, and the index wraps in the same way as terrains.
        setskybox++;
        if (setskybox > skyboxes.Length - 1) setskybox = 0;
        RenderSettings.skybox = skyboxes[setskybox];
        skyboxText.text = skyboxes[setskybox].name;
    }

    void SetDamage(string s)
    {
        // Damage has no lower clamp. From 1, two "-" steps give 0 and a third gives -0.5.
        if (s == "+") damagemod += damagemodinterval;
        if (s == "-") damagemod -= damagemodinterval;
        if (s == "R") damagemod = 1;
        damagemodText.text = "Damage Level set to x" + damagemod;
    }

    void SetSpeed(string s)
    {
        if (s == "+") speedmod += speedmodinterval;
        if (s == "-") speedmod -= speedmodinterval;
        if (s == "R") speedmod = 1;
        // The clamp runs after the step, so at 0.5 a "-" gives 0 and further "-" presses stay at
        // 0.
        if (speedmod < 0) speedmod = 0;
        speedvalText.text = "Speed Limit set to x" + speedmod;
    }

    void SetFuelUse(string s)
    {
        if (s == "+") fuelusemod += fueluseinterval;

        if (s == "-") fuelusemod -= fueluseinterval;

        if (s == "R") fuelusemod = 1;

        // "O" turns drain off for every player. Any other code, including "+", turns it back on;
        // from off, "+" gives 0+1 = x1.
        if (s == "O")
        {
            fuelusemod = 0;

            foreach (p_playerController x in playerControllers)
                x.SwitchFuelDrainActive(false);
            fueluseText.text = "Fuel Use Disabled";
        }
        else
        {
            foreach (p_playerController x in playerControllers)
                x.SwitchFuelDrainActive(true);
            fueluseText.text = "Fuel Use set to x" + fuelusemod;
        }
    }

    void SetOverHull(string s)
    {
        if (s == "+") overhullmod += overhullinterval;
        if (s == "-") overhullmod -= overhullinterval;
        // The clamp runs before the "R" check. "R" zeroes the capacity and shows the disabled
        // text, while every other code shows the capacity, even when it is 0.
        if (overhullmod < 0) overhullmod = 0;

        if (s == "R")
        {
            overhullmod = 0;
            overhullText.text = "OverHull Disabled";
        }
        else
            overhullText.text = "OverHull Capacity set to +" + overhullmod;
    }

    /// <summary>
    /// Changes every player's hull at once through materiel and keeps no value of its own.
    /// </summary>
    void SetHulls(string s)
    {
        if (s == "+")
        {
            foreach (p_playerController x in playerControllers)
                x.materiel.AddBoon(hullinterval);
        }

        if (s == "-")
        {
            foreach (p_playerController x in playerControllers)
                x.materiel.AddBoon(-hullinterval);
        }

        if (s == "R")
        {
            foreach (p_playerController x in playerControllers)
                x.materiel.FullHealth();
        }
    }

    void ToggleEasySpawn()
    {
        easyspawnin = !easyspawnin;
        centerspawnText.text = easyspawnin ? "Spawn in Center" : "Spawn in Outskirts";
    }

    void ToggleMeleeInstakill()
    {
        meleeinstakill = !meleeinstakill;
        meleeinstakillText.text = meleeinstakill ? "MeleeInstakill" : "Normal Melee";
    }

    /// <summary>
    /// Activates the first newlpc players and deactivates the rest, then re-tiles the cameras of
    /// the active ones.
    /// </summary>
    void SwitchLPC(int newlpc)
    {
        lpc = newlpc;

        for (int x = 0; x < playerControllers.Length; x++)
        {
            if (x < lpc)
                playerControllers[x].gameObject.SetActive(true);
            else
                playerControllers[x].gameObject.SetActive(false);
        }

        SetPlayerCamsRectFromOverlayRects(newlpc);
        playerscountText.text = "Players set at " + lpc;
    }

    /// <summary>
    /// Leaves the top tenth of the screen for the overlay and splits the remaining 0.9 height. With
    /// four players each view is 0.5 wide and 0.45 high, and the top row starts at y 0.45 because
    /// viewport y runs up from the bottom. With three players, player 1 gets the full-width top
    /// half and players 2 and 3 share the bottom.
    /// </summary>
    void SetPlayerCamsRectFromOverlayRects(int lpc)
    {
        float o = .1f;//overlayheight
        float pH = 1 - o;//playerheight

        float h = 0;
        float w = 1 - h;

        switch (lpc)
        {
            case 1:
                rect[0] = new Rect(0 + h, 0, w, pH);
                break;

            case 2:
                rect[0] = new Rect(0 + h, pH / 2f, w, pH / 2);
                rect[1] = new Rect(0 + h, 0, w, pH / 2);
                break;

            case 3:
                rect[0] = new Rect(0 + h, pH / 2f, w, pH / 2f);
                rect[1] = new Rect(0 + h, 0, w / 2, pH / 2f);
                rect[2] = new Rect(0 + h + w / 2, 0, w / 2, pH / 2f);
                break;

            case 4:
                rect[0] = new Rect(0 + h, pH / 2f, w / 2, pH / 2f);
                rect[1] = new Rect(0 + h + w / 2, pH / 2f, w / 2, pH / 2f);
                rect[2] = new Rect(0 + h, 0, w / 2, pH / 2f);
                rect[3] = new Rect(0 + h + w / 2, 0, w / 2, pH / 2f);
                break;
        }

        // Only the first lpc players get new rects; every camera under a player, including
        // inactive ones, shares that player's rect.
        for (int i = 0; i < lpc; i++)
        {
            Camera[] cams = playerControllers[i].GetComponentsInChildren<Camera>(true);
            for (int x = 0; x < cams.Length; x++)
                cams[x].rect = rect[i];
        }
    }

    Transform ReturnRandomSpawnSpot()
    {
        return spawnspots[RandomInt()];
    }

    Transform ReturnEasySpawnSpot()
    {
        return easyspawnspots[RandomInt()];
    }

    public Transform GetRandomSpawnSpot()
    {
        return easyspawnin ? ReturnEasySpawnSpot() : ReturnRandomSpawnSpot();
    }

    void ShuffleInts()
    {
        for (int i = 0; i < spawnspots.Length; i++)
        {
            availableInts.Add(i);
        }
    }

    int RandomInt()
    {
        if (availableInts.Count == 0)
            ShuffleInts();
        // Random.Range with int arguments excludes the upper bound, so any pool position can be
        // chosen.
        int rando = availableInts[Random.Range(0, availableInts.Count)];
        availableInts.Remove(rando);
        return rando;

    }

    public void BattleLogToTop(bool top)
    {
        // Which end 0 and 1 stand for depends on the scrollbar's direction setting.
        if (top)
            scrollball.value = 0;
        else
            scrollball.value = 1;
    }

    public void ResetBattleLog()
    {
        // Destroy is deferred to the end of the frame, so removing children while iterating them
        // leaves the loop intact.
        foreach (Transform x in scrollviewcontent)
        {
            Destroy(x.gameObject);
        }
    }

    /// <summary>
    /// Consecutive ap or knife hits with the same type, damager and target are merged into one row;
    /// other types are logged at once. For example, three ap hits of 10 from Player1 to Player2
    /// raise count to 3, and the next different hit flushes "Player1&gt;3d10ap&gt;Player2" in
    /// white. The damage shown is the first hit's value.
    /// </summary>
    public void RecordDamage(p_playerController damager, p_playerController damaged, d_antiMateriel.projType type, float dmg, bool dead)
    {
        if (typ == type && dmgr == damager && dmgd == damaged)
        {
            count++;

            if (dead)
            {
                // A run that ends in a kill is written in gray right away and cleared, so the next
                // hit neither matches it nor flushes it again.
                AddToBattleLog(dmgr.myname + ">" + count + "d" + Mathf.RoundToInt(storedmg) + typ + ">" + dmgd.myname, Color.gray);
                dmgr = dmgd = null;
                count = 0;
            }
            return;
        }

        // Writes the pending run before the new hit replaces it or is logged on its own.
        if (count != 0)
            AddToBattleLog(dmgr.myname + ">" + count + "d" + Mathf.RoundToInt(storedmg) + typ + ">" + dmgd.myname, Color.white);

        if (type == d_antiMateriel.projType.ap || type == d_antiMateriel.projType.knife)
        {
            dmgr = damager;
            dmgd = damaged;
            typ = type;
            storedmg = dmg;
            count = 1;
        }
        else
        {
            dmgr = dmgd = null;
            count = 0;
            AddToBattleLog(damager.myname + ">1d" + Mathf.RoundToInt(dmg) + type + ">" + damaged.myname, dead ? Color.gray : Color.white);
        }

    }

    void AddToBattleLog(string s, Color c)
    {
        GameObject rec = Instantiate(damagerecordObj, scrollviewcontent);
        // Uses the local wall-clock time, so the timestamps keep advancing while the game is
        // paused.
        rec.GetComponentInChildren<Text>().text = gettime() + ":" + s;
        rec.GetComponent<Image>().color = c;
    }


    string gettime()
    {
        return System.DateTime.Now.ToString("HH:mm:ss");
    }
}
