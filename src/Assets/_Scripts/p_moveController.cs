/*
 * Pushes a mech's rigidbody every physics step. Movement input, read from the keyboard axes when
 * usekey is set and otherwise from fields set elsewhere, becomes an impulse in the mech's own
 * frame scaled by speed and the game manager's speedmod. Yaw from rotY is applied only when usekey
 * is false, and localVelo exposes the velocity in the mech's frame.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using XboxCtrlrInput;

public class p_moveController : MonoBehaviour {
    internal Rigidbody rb;

    public float speed = 50, rotspeed = 60;

    public float moveZ, moveX;
    public float rotY;

    public bool usekey = true;

    public Vector3 localVelo;
    public float veloZ, veloX;

    void Awake()
    {
        rb = GetComponentInParent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (usekey)
        {
            moveZ = Input.GetAxis("Vertical");
            moveX = Input.GetAxis("Horizontal");
        }


        var move = transform.TransformDirection(moveX, 0, moveZ);//create movement vector relative to mech
        // A speedmod of 0 cancels all movement force, while rotation still applies.
        rb.AddForce(move * speed * g_GameManager.gm.speedmod * Time.deltaTime, ForceMode.Impulse);//add it as a force


        localVelo = rb.transform.InverseTransformDirection(rb.velocity);

        if (!usekey)
            rb.MoveRotation(rb.rotation * Quaternion.Euler(Vector3.up * rotspeed * rotY * Time.deltaTime));
    }
}
