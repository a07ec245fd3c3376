/*
 * Holds on-screen control state as public flags that UI buttons set and clear through paired
 * On/Off methods, for other scripts to read.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasController : MonoBehaviour
{
	public bool moveLeft;
	public bool moveRight;
	public bool handBrake;
	public bool moveForward;
	public bool moveBack;
	public bool ignitionKeyPressed;
	public bool m_handbrakeLock;
	public bool autoGas;
	public bool tilt;
	public bool canRotate;
	float steerhelper;
	GameObject player;

	public void MoveLeftOn(){
		moveLeft = true;
	}

	public void MoveLeftOff(){
		moveLeft = false;
	}

	public void MoveRightOn(){
		moveRight = true;
	}

	public void MoveRightOff(){
		moveRight = false;
	}

	public void HandBrakeOn(){
		handBrake = true;
	}

	/// <summary>
	/// Releasing the handbrake also clears the lock flag, so a release always resets both.
	/// </summary>
	public void HandBrakeOff(){
		handBrake = false;
		m_handbrakeLock = false;
	}

	public void MoveForwardOn(){
		moveForward = true;
	}

	public void MoveForwardOff(){
		moveForward = false;
	}

	public void MoveBackOn(){
		moveBack = true;
	}

	public void MoveBackOff(){
		moveBack = false;
	}

	public void CanRotateOn(){
		canRotate = true;
	}

	public void CanRotateOff(){
		canRotate = false;
	}

	/// <summary>
	/// Clears only the five movement flags. canRotate, the handbrake lock and the mode flags keep
	/// their values.
	/// </summary>
	public void ResetToDefault(){
		moveLeft = false;
		moveRight = false;
		handBrake = false;
		moveForward = false;
		moveBack = false;
	}
}
