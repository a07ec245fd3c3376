/*
 * Spins the object about local Z by speed degrees each frame.
 */
using UnityEngine;

public class WeatherVaneBlade : MonoBehaviour
{
	public float speed = 1f;
    void Update()
    {
		transform.Rotate(0,0,speed);
    }
}
