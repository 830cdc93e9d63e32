// The example host's scene: what the Unity scene holds, built in code from plain objects and blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects the example's scene holds and fills g_GameManager's and player one's
/// fields by hand; Frame turns a line of key names into one engine frame.
/// </summary>
public static class ExampleScene
{
    public static g_GameManager Build()
    {
        // Empties the engine's list of running behaviours and resets time scale and keys, so an
        // earlier Build's behaviours get no more frames.
        Engine.NewScene();
        Transform scene = new GameObject("scene").transform;
        scene.gameObject.SetActive(false);//all is wired before anything wakes, as a scene load does

        g_GameManager gm = Add<g_GameManager>("gamemanager", scene);
        gm.p1mech = BuildMech(scene);
        gm.gamemanagerUI = Add<Canvas>("menu", gm.transform).gameObject;
        // Every public Text field of g_GameManager gets a Text named after it under the menu
        // canvas, which is where Program reads the labels.
        foreach (FieldInfo f in typeof(g_GameManager).GetFields().Where(f => f.FieldType == typeof(Text)))
            f.SetValue(gm, Add<Text>(f.Name, gm.gamemanagerUI.transform));
        gm.terrains = new[] { Make("Desert", scene).gameObject, Make("Tundra", scene).gameObject };
        // Exactly one terrain starts active; Program finds the active one with First, which throws
        // if none is active.
        gm.terrains[1].SetActive(false);
        gm.skyboxes = new[] { new Material { name = "Daylight" }, new Material { name = "Night" } };
        RenderSettings.skybox = gm.skyboxes[0];
        gm.spawnspots = Spots(scene, 60);
        gm.easyspawnspots = Spots(scene, 10);
        gm.scrollball = Add<Scrollbar>("battlelog", scene);//shown in play, not under the menu
        gm.scrollviewcontent = Make("content", gm.scrollball.transform);
        gm.damagerecordObj = new GameObject("damagerecord");//the prefab, outside the scene
        gm.damagerecordObj.AddComponent<Image>();
        Add<Text>("text", gm.damagerecordObj.transform);

        // Activation wakes every behaviour under the root, each object's own before its
        // children's; Start and the updates wait for the first Engine.Frame.
        scene.gameObject.SetActive(true);
        return gm;
    }

    /// <summary>
    /// Player one's mech: all its scripts sit on one object, with children named for the fields of
    /// p_camHandler that they fill.
    /// </summary>
    static GameObject BuildMech(Transform scene)
    {
        Transform mech = Make("mech", scene);
        mech.gameObject.AddComponent<Rigidbody>();
        mech.gameObject.AddComponent<p_moveController>();//before the player controller, whose fuel drain reads the move
        p_playerController pc = mech.gameObject.AddComponent<p_playerController>();
        pc.materiel = mech.gameObject.AddComponent<d_Materiel>();
        pc.minimapText = Add<Text>("minimap", mech);

        p_camHandler ch = mech.gameObject.AddComponent<p_camHandler>();
        ch.camarrayT = Make("camarray", mech);
        Add<Camera>("camera", ch.camarrayT);
        Add<Camera>("overlaycamera", ch.camarrayT);
        ch.rotObjdrone = Make("rotObjdrone", mech);
        ch.droneloc = Make("droneloc", ch.rotObjdrone);
        ch.rotObjcockpit = Make("rotObjcockpit", mech);
        ch.cockpitloc = Make("cockpitloc", ch.rotObjcockpit);
        ch.deadrotObj = Make("deadrotObj", mech);
        ch.reticle = Make("reticle", mech).gameObject;
        ch.cockpitCanvas = Make("cockpitCanvas", mech).gameObject;
        Transform cockpit = Make("cockpit", mech);
        // Hidden at the start: the cockpit (and so cockpitGraphic beneath it), the broken graphic,
        // and the dmg parent with its three children.
        cockpit.gameObject.SetActive(false);
        ch.cockpitGraphic = Make("cockpitGraphic", cockpit).gameObject;
        ch.cockpitGraphicBroken = Make("cockpitGraphicBroken", mech).gameObject;
        ch.cockpitGraphicBroken.SetActive(false);
        Transform dmg = Make("dmg", mech);
        dmg.gameObject.SetActive(false);
        ch.dmg1 = Make("dmg1", dmg).gameObject;
        ch.dmg2 = Make("dmg2", dmg).gameObject;
        ch.dmg3 = Make("dmg3", dmg).gameObject;

        p_scoreKeeper sk = Add<p_scoreKeeper>("scorekeeper", mech);
        Add<Text>("integrity", sk.transform);
        // It starts inactive; d_Materiel still reaches it with a search that includes inactive
        // objects, and SwitchOver turns it on.
        sk.gameObject.SetActive(false);
        return mech.gameObject;
    }

    //four spots on a circle, each facing the centre
    static Transform[] Spots(Transform scene, float radius)
    {
        Transform[] spots = new Transform[4];
        for (int i = 0; i < spots.Length; i++)
        {
            spots[i] = Make("spawnspot", scene);
            // For i = 1, a 90° turn about y takes (0, 0, -r) to about (-r, 0, 0); the spots fall
            // on -z, -x, +z and +x, each facing the origin.
            spots[i].rotation = Quaternion.Euler(new Vector3(0, 90 * i, 0));
            spots[i].position = spots[i].rotation * new Vector3(0, 0, -radius);
        }
        return spots;
    }

    static Transform Make(string name, Transform parent)
    {
        Transform t = new GameObject(name).transform;
        t.SetParent(parent);
        return t;
    }

    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).gameObject.AddComponent<T>();
    }

    //one frame, with the keys named in the line held, e.g. "K Alpha2"
    public static void Frame(string keys)
    {
        // A blank line holds no keys; a word that is not a KeyCode name makes Enum.Parse throw.
        Engine.Frame(keys.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<KeyCode>).ToArray());
    }
}
