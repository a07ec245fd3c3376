/*
 * Keeps the body frozen in position and rotation until an object tagged Player collides with it,
 * then releases all constraints.
 */
using UnityEngine;

public class Laci : MonoBehaviour
{
	Rigidbody myrigidbody;

	void Awake()
	{
		myrigidbody = GetComponent<Rigidbody>();
		myrigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
	}

	void OnCollisionEnter(Collision target)
	{
		if (target.gameObject.tag == "Player")
		{
			myrigidbody.constraints = RigidbodyConstraints.None;
		}
	}
}
