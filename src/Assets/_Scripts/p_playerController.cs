/*
 * Holds a player's identity, hull and fuel; FixedUpdate drains fuel only while drain is on, and
 * Respawn puts the mech on a spawn spot at full hull and calls OnDeath(false).
 */
using UnityEngine;
using UnityEngine.UI;
using XboxCtrlrInput;

public class p_playerController : MonoBehaviour
{
    public XboxController ctrl;

    public int myint;

    public string myname;

    public d_Materiel materiel;

    public Text minimapText;

    public float fuel = 100;

    bool fueldrain;

    public void SetMiniMap(int set)
    {
        minimapText.text = set.ToString();
    }

    public void SwitchFuelDrainActive(bool on)
    {
        fueldrain = on;
    }

    void FixedUpdate()
    {
        if (!fueldrain) return;

        p_moveController mc = GetComponent<p_moveController>();
        // Per step the drain is fuelusemod × (|moveX| + |moveZ|) × deltaTime, floored at 0; at x2
        // and full forward that is 2 × 1 × 0.02 = 0.04.
        fuel = Mathf.Max(0, fuel - g_GameManager.gm.fuelusemod * (Mathf.Abs(mc.moveX) + Mathf.Abs(mc.moveZ)) * Time.deltaTime);
    }

    public void Respawn()
    {
        Transform t = g_GameManager.gm.GetRandomSpawnSpot();

        transform.position = t.position;
        transform.rotation = t.rotation;

        materiel.FullHealth();
        GetComponent<p_camHandler>().OnDeath(false);
    }
}
