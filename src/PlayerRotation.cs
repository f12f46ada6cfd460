/*
 * Turns the player model toward one of four angles on the y axis, easing to it each frame, or
 * spins it while auto-rotate is on.
 */
using UnityEngine;

public class PlayerRotation : MonoBehaviour
{
    private bool autoRotate;
    private float currentAngle = 90f;
    private float targetAngle = 90f;

    public void SetFacing(Vector3 direction)
    {
        autoRotate = false;

        // Later checks override earlier ones: a direction with both x > 0 and z > 0 ends at 180,
        // and one with x < 0 always ends at 0.
        if (direction.z > 0f) //forward (tz = 90)
        {
            targetAngle = 90f;
        }

        if (direction.x > 0f) //right (tz = 180)
        {
            targetAngle = 180f;
        }

        if (direction.z < 0f) // backwards (270)
        {
            targetAngle = 270f;
        }

        if (direction.x < 0f) //left (tz = 0)
        {
            targetAngle = 0f;
        }
    }

    public void StartAutoRotate()
    {
        autoRotate = true;
    }

    public void CancelAutoRotate()
    {
        autoRotate = false;
    }

    public void Update()
    {
        if (autoRotate == false)
        {
            //setting direction
            currentAngle = Mathf.LerpAngle(currentAngle, targetAngle, Time.deltaTime * 25f);
            transform.localRotation = Quaternion.Euler(0f, currentAngle, 0f);
        }
        else
        {
            //Rotate the body around the y axis at 180 degrees per second
            transform.Rotate(Vector3.up, 180f * Time.deltaTime);
        }
    }

    public void Reset()
    {
        currentAngle = targetAngle = 90f;
        transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
    }
}
