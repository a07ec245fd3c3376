// Stand-in for the car-controller asset (RCC_CarControllerV3, RCC_Camera, RCC_Settings), a car physics
// asset that is not rebuilt: the car reads the scene's touch buttons, moves by its own velocity, and
// reports its speed and direction; the camera keeps the car it follows and a view.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class RCC_Settings {
	public static RCC_Settings Instance { get; } = new RCC_Settings();
	public bool useAccelerometerForSteering;
}

public class RCC_CarControllerV3 : MonoBehaviour {
	public bool ABS = true, ESP = true, TCS = true;
	public bool repairNow, changingGear;
	public int currentGear;
	/// <summary>1 going forward, -1 going backwards.</summary>
	public int direction = 1;
	/// <summary>In km/h.</summary>
	public float speed;
	/// <summary>In m/s², m/s and degrees a second.</summary>
	const float acceleration = 5, maxSpeed = 40, steering = 45;

	void Update() {
		// The touch buttons are the game's CanvasController, read by the names of its flags.
		dynamic buttons = Object.FindObjectOfType(Type.GetType("CanvasController, Assembly-CSharp"));
		Rigidbody body = GetComponent<Rigidbody>();
		float dt = Time.deltaTime;
		float v = Vector3.Dot(body.velocity, transform.rotation * Vector3.forward);
		if (buttons.handBrake)
			v = 0;
		else if (buttons.moveForward)
			v = Math.Min(v + acceleration * dt, maxSpeed);
		else if (buttons.moveBack)
			v = Math.Max(v - acceleration * dt, -maxSpeed);
		if (buttons.moveLeft)
			transform.Rotate(0, -steering * dt, 0);
		if (buttons.moveRight)
			transform.Rotate(0, steering * dt, 0);
		body.velocity = transform.rotation * Vector3.forward * v;
		transform.position += body.velocity * dt;
		speed = Math.Abs(v) * 3.6f;
		direction = v < 0 ? -1 : 1;
	}
}

public class RCC_Camera : MonoBehaviour {
	public enum CameraMode {
		Behind,
		Cockpit,
		Wheel,
		Fixed
	}

	public CameraMode cameraMode;
	public GameObject playerCar;

	public void SetPlayerCar(GameObject player) => playerCar = player;
	public void ChangeCamera() => cameraMode = (CameraMode)(((int)cameraMode + 1) % 4);
}
