// The example host: builds the scene, then runs a frame for each line of standard input and prints what the screens show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

g_GameManager gm = ExampleScene.Build();
// One frame per input line; the loop ends at the end of input.
for (string line; (line = Console.ReadLine()) != null;)
{
    ExampleScene.Frame(line);
    Console.WriteLine("> " + line + (Time.timeScale == 0 ? "  [paused]" : "") + (gm.gamemanagerUI.activeSelf ? "  [menu open]" : ""));
    // Texts on inactive objects count too; empty texts print nothing.
    foreach (Text t in gm.gamemanagerUI.GetComponentsInChildren<Text>(true))
        Console.Write(t.text == "" ? "" : "  " + t.text + ";");
    Console.WriteLine();
    // The first active terrain is printed, and the log count is the number of active Images under
    // the log content.
    Console.WriteLine("  terrain " + gm.terrains.First(t => t.activeSelf).name + ", skybox " + RenderSettings.skybox.name + ", battle log lines " + gm.scrollviewcontent.GetComponentsInChildren<Image>().Length);
    // Only active mechs print; the rect is that of the first active Camera under camarrayT, and
    // the mount is camarrayT's parent.
    foreach (p_playerController p in gm.playerControllers.Where(p => p.gameObject.activeSelf))
    {
        p_camHandler c = p.GetComponent<p_camHandler>();
        Console.WriteLine("  " + p.myname + " at " + p.transform.position + " integrity " + p.GetComponentInChildren<p_scoreKeeper>().GetComponentInChildren<Text>().text
            + " fuel " + p.fuel.ToString("F2") + " view " + c.view + " on " + c.camarrayT.parent.gameObject.name
            + " rect " + c.camarrayT.GetComponentInChildren<Camera>().rect + " velocity " + p.GetComponent<Rigidbody>().velocity);
    }
}
