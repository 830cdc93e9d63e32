/*
 * Controls a mech's camera rig by moving the camera array between a drone mount, a cockpit mount
 * and a death mount. It pitches the current mount's rotation object within ±90 degrees and zooms
 * the first two cameras. SwitchView picks the object that RotateV turns and records the last live
 * view, so OnDeath(false) returns to it after the death view.
 */
using UnityEngine;
using XboxCtrlrInput;

public class p_camHandler : MonoBehaviour {
    private Camera[] cams;

    public Transform camarrayT;

    Transform rotObj;

    float newRotX;

    public Transform deadrotObj;

    public GameObject reticle;

    public GameObject cockpitCanvas;

    public GameObject cockpitGraphic;

    public GameObject cockpitGraphicBroken;

    float zoom;

    float zoomBase;

    public View view;

    View storedview;


    public enum View
    {
        drone, cockpit, dead
    }

    void Awake()
    {
        cams = GetComponentsInChildren<Camera>();
        // The starting field of view is also the widest zoom allowed; Zoom clamps between zoomMax
        // and this value, and it needs at least two cameras.
        zoomBase = zoom = cams[0].fieldOfView;
        SwitchView(view);

        dmg1.transform.parent.gameObject.SetActive(true);
        cockpitGraphic.transform.parent.gameObject.SetActive(true);
    }

    public float turnVrate = 60f;//how fast camera turns
    float minRot = -90, maxRot = 90;//minimum and maximum degree of turret view
    public float zoomMax = 15f, zoomrate = 10F;



    public void RotateV(float rsy)
    {

        // At 60 degrees per second, a full positive stick held for 0.5 s lowers the pitch by 30
        // degrees.
        newRotX += turnVrate * Time.deltaTime * -rsy;
        newRotX = Mathf.Clamp(newRotX, minRot, maxRot);
        rotObj.localEulerAngles = new Vector3(newRotX, 0, 0);


    }

    private void FixedUpdate()
    {
    }

    public void OnDeath(bool died)
    {
        cockpitCanvas.SetActive(!died);
        reticle.SetActive(!died);
        cockpitGraphicBroken.SetActive(died);

        // newRotX is not reset here, so the next RotateV call after respawn brings back the
        // earlier pitch.
        if (died) rotObj.eulerAngles = Vector3.zero;

        SwitchView(died ? View.dead : storedview);
    }

    public void Zoom(float val)
    {
        // With val 1, zoomrate 10 and a 0.02 s frame, the view narrows by 2 degrees.
        zoom -= val * zoomrate * 10 * Time.deltaTime;
        zoom = Mathf.Clamp(zoom, zoomMax, zoomBase);

        cams[0].fieldOfView = zoom;
        cams[1].fieldOfView = zoom;
    }

    public Transform rotObjdrone;

    public Transform droneloc;

    public Transform rotObjcockpit;

    public Transform cockpitloc;

    public GameObject dmg1, dmg2, dmg3;

    public void SwitchView(View newview)
    {
        if (newview == View.drone)
        {
            camarrayT.SetParent(droneloc);
            camarrayT.localPosition = camarrayT.localEulerAngles = Vector3.zero;

            cockpitGraphic.SetActive(false);

            rotObj = rotObjdrone;

            zoom = zoomBase;
            cams[0].fieldOfView = zoomBase;
            cams[1].fieldOfView = zoomBase;

            // The dead branch leaves storedview and rotObj unchanged, so storedview keeps the last
            // live view for OnDeath(false).
            view = storedview = View.drone;
        }
        else if (newview == View.cockpit)
        {
            camarrayT.SetParent(cockpitloc);
            camarrayT.localPosition = camarrayT.localEulerAngles = Vector3.zero;

            cockpitGraphic.SetActive(true);

            rotObj = rotObjcockpit;

            zoom = zoomBase;
            cams[0].fieldOfView = zoomBase;
            cams[1].fieldOfView = zoomBase;

            view = storedview = View.cockpit;
        }
        else if (newview == View.dead)
        {
            camarrayT.SetParent(deadrotObj);
            camarrayT.localPosition = camarrayT.localEulerAngles = Vector3.zero;

            // Hides the damage overlays; neither live view turns them back on.
            dmg1.SetActive(false);
            dmg2.SetActive(false);
            dmg3.SetActive(false);
        }
    }
}
