/*
 * Keeps a mech's hull integrity between zero and maxintegrity plus the overhull modifier, and
 * shows each change on the scorekeeper beneath the mech; on a kill, or on a boon that reaches
 * zero, it sends p_camHandler a death.
 */
using UnityEngine;

public class d_Materiel : MonoBehaviour
{
    public float integrity = 100, maxintegrity = 100;

    public void FullHealth()
    {
        integrity = maxintegrity;
        Reflect();
    }

    public void AddBoon(float boon)
    {
        integrity = Mathf.Clamp(integrity + boon, 0, maxintegrity + g_GameManager.gm.overhullmod);
        if (integrity == 0) InstaKill();
        else Reflect();
    }

    public void InstaKill()
    {
        integrity = 0;
        Reflect();
        GetComponent<p_camHandler>().OnDeath(true);
    }

    void Reflect()
    {
        GetComponentInChildren<p_scoreKeeper>(true).ReflectIntegrity(this);//found on inactive mechs too
    }
}
