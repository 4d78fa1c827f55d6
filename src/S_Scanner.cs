/*
 * Spins rotatingPart about its local up axis at 100 degrees per second and reports a fixed GUI
 * label with a ratio of zero.
 */
using UnityEngine;

public class S_Scanner : S_Weapon
{

    public Transform rotatingPart;

    private void Update()
    {
        rotatingPart.Rotate(Vector3.up, Time.deltaTime * 100f);
    }

    #region GUI
    public override string GetCurrentString()
    {
        return "SCANNER";
    }

    public override float GetCurrentRatio()
    {
        return 0;
    }
    #endregion
}
