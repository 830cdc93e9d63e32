// Stand-in for XboxCtrlrInput, the gamepad plug-in that is not here: only the controller numbers that g_GameManager casts players 1-4 to.
namespace XboxCtrlrInput
{
    public enum XboxController
    {
        First = 1, Second, Third, Fourth
    }
}
