/*
 * Turns the car's left and right indicators on from UI input, one side at a time. Switching to
 * either side clears the other side's On flag and its toggle state.
 */
using UnityEngine;

public class IndicatorScript : MonoBehaviour
{

    public RCC_CarControllerV3 carController;
    bool IndicatorStatus;
    bool IndicatorStatusRight;
    public void LeftIndicator(bool flag)
    {
        carController.rightIndicatorOn = false;
        IndicatorStatusRight = false;
        // Each true call flips IndicatorStatus and sets leftIndicatorOff to the opposite value:
        // the first press gives Off false, the second gives Off true. A false call only clears
        // leftIndicatorOn and keeps the toggle.
        if (flag)
        {
            if (!IndicatorStatus)
            {
                IndicatorStatus = true;
                carController.leftIndicatorOff = false;
            }
            else if (IndicatorStatus)
            {
                IndicatorStatus = false;
                carController.leftIndicatorOff = true;
            }
        }
        carController.leftIndicatorOn = flag;
    }
    public void RightIndicator(bool flag)
    {
        carController.leftIndicatorOn = false;
        IndicatorStatus = false;
        if (flag)
        {
            if (!IndicatorStatusRight)
            {
                IndicatorStatusRight = true;
                carController.rightIndicatorOff = false;
            }
            else if (IndicatorStatusRight)
            {
                IndicatorStatusRight = false;
                carController.rightIndicatorOff = true;
            }
        }

    
        carController.rightIndicatorOn=flag;
    }

    
}
