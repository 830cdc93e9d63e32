/*
 * Declares the three projectile kinds that each damage record names.
 */
using UnityEngine;

public class d_antiMateriel : MonoBehaviour
{
    public enum projType
    {
        ap, he, knife
    }
}
