/*
 * Flies a rigidbody camera. Holding the left mouse button turns the view with a locked, hidden
 * cursor, and WASD pushes it with force relative to its own facing.
 */
using UnityEngine;

public class SampleFlyCamera : MonoBehaviour 
{
    public float m_MovementSpeed = 1000.0f; 
    public float m_MouseSenitivity = 2.0f;

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            float rotX = Input.GetAxis("Mouse X");
            float rotY = Input.GetAxis("Mouse Y");

            Screen.lockCursor = false;

            // Subtracting vertical mouse motion from pitch makes moving the mouse up tilt the view
            // up; roll is forced to 0 on every turn.
            Vector3 r = new Vector3(transform.eulerAngles.x - rotY * m_MouseSenitivity, transform.eulerAngles.y + rotX * m_MouseSenitivity, 0.0f);
            transform.eulerAngles = r;

            Screen.lockCursor = true;
            Screen.showCursor = false;
        }
        else
        {
            Screen.lockCursor = false;
            Screen.showCursor = true;
        }

        // The force scales with frame time: speed 1000 with one key held over a 0.02 s frame
        // pushes 20 along that axis.
        this.rigidbody.AddRelativeForce(GetBaseInput() * m_MovementSpeed * Time.deltaTime);
    }

    private Vector3 GetBaseInput()
    { //returns the basic values, if it's 0 than it's not active.
        // Opposite keys cancel, and a diagonal has length √2 because the sum is not normalised.
        Vector3 p_Velocity = new Vector3();
        if (Input.GetKey(KeyCode.W))
        {
            p_Velocity += new Vector3(0, 0, 1);
        }
        if (Input.GetKey(KeyCode.S))
        {
            p_Velocity += new Vector3(0, 0, -1);
        }
        if (Input.GetKey(KeyCode.A))
        {
            p_Velocity += new Vector3(-1, 0, 0);
        }
        if (Input.GetKey(KeyCode.D))
        {
            p_Velocity += new Vector3(1, 0, 0);
        }
        return p_Velocity;
    }

    /// <summary>
    /// Wraps by a single 360 step before clamping, so -400 with limits -360 to 360 becomes -40.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
            
        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }

    
}
