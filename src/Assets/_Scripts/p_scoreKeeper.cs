/*
 * Shows a mech's integrity, rounded to a whole number, in the first Text beneath it.
 */
using UnityEngine;
using UnityEngine.UI;

public class p_scoreKeeper : MonoBehaviour
{
    public void SwitchOver()
    {
        gameObject.SetActive(true);
    }

    public void ReflectIntegrity(d_Materiel materiel)
    {
        GetComponentInChildren<Text>(true).text = Mathf.RoundToInt(materiel.integrity).ToString();
    }
}
