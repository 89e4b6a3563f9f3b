/*
 * Experience that logs the fader value while key 0 is held, and also logs "Open" when that value
 * is below 0.5; its side setter only stores the side.
 */
using UnityEngine;

public class SluiceGates : Experience
{

    public override bool TryValidate(float rotate, float fader, bool tapped, int pick)
    {
        if (pick == 0)
        {
            Debug.Log(fader);
            if(fader < 0.5f)
            {
                Debug.Log("Open");
            }
        }

        return true;
    }

    public override void setLeft(bool l)
    {
        left = l;
    }

    private float GetStepRotationAmount(float from, float to)
    {
        return Mathf.Abs(from - to);
    }

    public override void Instantiate()
    {
    }
}
