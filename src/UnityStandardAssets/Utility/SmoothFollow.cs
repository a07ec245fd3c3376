using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// Camera rig that trails the target from behind and above. It runs in LateUpdate so it reads
    /// the target's pose after the target has moved this frame.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        [SerializeField] private Transform target;
        // How much we damp the rotation around the y-axis
        [SerializeField] private float rotationDamping;
        // How much we damp the height
        [SerializeField] private float heightDamping;
        // The distance in the x-z plane to the target
        [SerializeField] private float distance = 10.0f;
        // the height we want the camera to be above the target
        [SerializeField] private float height = 5.0f;
        // Use this for initialization
        void Start() { }

        // Update is called once per frame
        void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            // Calculate the current rotation angles
            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;

            float currentRotationAngle = transform.eulerAngles.y;
            // Only yaw and height are smoothed. The x-z position is rebuilt from the target every
            // frame, so distance behind never lags.
            float currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            // Convert the angle into a rotation
            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // The offset uses only the damped yaw, so the target's pitch and roll never tilt it.
            // With distance 10 and yaw 90, the camera sits 10 units along -x from the target.
            transform.position -= currentRotation * Vector3.forward * distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            // Always look at the target	
            transform.LookAt(target);
        }
    }
}
