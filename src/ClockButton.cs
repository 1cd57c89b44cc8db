/*
 * Turns two transforms about Z each frame, clockB1 twelve times faster than clockB2.
 */
using UnityEngine;

public class ClockButton : MonoBehaviour
{
    public Transform clockB1;

    public Transform clockB2;

    private void Update()
    {
        this.clockB1.Rotate(0f, 0f, -480f * Time.deltaTime);
        this.clockB2.Rotate(0f, 0f, -40f * Time.deltaTime);
    }
}
