using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    [SerializeField]
    private float rotationDamping;
    [SerializeField]
    private float heightDamping;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void LateUpdate () {
        // Early out if we don't have a target
        if (!target)
            return;

        // Calculate the current rotation angles
        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;
        float wantedPosX = target.position.x;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        float currentPosX = transform.position.x;

        // Damp the rotation around the y-axis
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        // Damp the height
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // X follows at a fixed rate of 4 per second rather than a damping field, and it overwrites
        // the x from the orbit offset below. Only z keeps the behind-the-target offset.
        currentPosX = Mathf.Lerp(currentPosX, wantedPosX, Time.deltaTime * 4);
        // Convert the angle into a rotation
        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // Set the position of the camera on the x-z plane to:
        // distance units behind the target
        transform.position = target.position;
        // Example: with distance 10 and a yaw of 0, the camera sits 10 units behind the target
        // along -z.
        transform.position -= currentRotation * Vector3.forward * distance;

        // Set the height of the camera
        transform.position = new Vector3(currentPosX,currentHeight, transform.position.z);

        // Always look at the target
        transform.LookAt(target);
	}
}
