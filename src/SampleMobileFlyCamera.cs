/*
 * Steers a rigidbody camera from the accelerometer. Tilt along x accumulates a yaw about the up
 * axis, applied on top of the starting rotation. Tilt along z pushes it forward or back relative
 * to its facing.
 */
using UnityEngine;

public class SampleMobileFlyCamera : MonoBehaviour 
{		
	Vector3 lastMouse;		
	public float m_MovementSpeed = 1000.0f;
	public float m_MouseSenitivity = 2.0f;		
	
	float mMinimumX = -360F;
	float mMaximumX = 360F;
	
	float mMinimumY = -60F;
	float mMaximumY = 60F;
	
	float mRotationX = 0F;
	float mRotationY = 0F;

	Quaternion mOriginalRotation;

	void Start()
	{
		// Every later rotation is composed onto this starting local rotation, not onto the current
		// one.
		mOriginalRotation = transform.localRotation;		
	}
	
	void Update()
	{
		mRotationX += Input.acceleration.x * m_MouseSenitivity;
		mRotationY += 0 * m_MouseSenitivity;

		// With limits of ±360, yaw past a full turn wraps once, so 370 becomes 10.
		mRotationX = ClampAngle (mRotationX, mMinimumX, mMaximumX);
		mRotationY = ClampAngle (mRotationY, mMinimumY, mMaximumY);

		
		Quaternion xQuaternion = Quaternion.AngleAxis (mRotationX, Vector3.up);
		Quaternion yQuaternion = Quaternion.AngleAxis (mRotationY, -Vector3.right);
		
		transform.localRotation = mOriginalRotation * xQuaternion * yQuaternion;
		
		this.rigidbody.AddRelativeForce(GetBaseInput() * m_MovementSpeed * Time.deltaTime);
	}
	
	private Vector3 GetBaseInput()
	{ //returns the basic values, if it's 0 than it's not active.
		
		// Negating z drives forward or backward motion from the device's z tilt; the vector's x
		// and y are always 0.
		return new Vector3(0, 0, -Input.acceleration.z);
	
	}
	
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
