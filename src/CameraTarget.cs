/*
 * Follows the object tagged PLAYER in LateUpdate, after movement for the frame has run. It eases
 * x, height and z separately toward offsets from the player.
 */
using UnityEngine;

public class CameraTarget : MonoBehaviour
{
    public float cameraZoomOutLine;

    private Transform pcTr;
    private Transform tr;

    private float originHeight;
    private float originDist;

    /// <summary>
    /// height is rewritten every frame; its inspector value is kept in originHeight as the base
    /// height above the player.
    /// </summary>
    public float height = 2.0f;
    public float dist = 2.0f;

    public float damp = 3.0f;
    public float cameraXOffset = 0.5f;

	void Start ()
    {
        tr = GetComponent<Transform>();
        pcTr = GameObject.FindGameObjectWithTag("PLAYER").GetComponent<Transform>();

        originHeight = height;
        originDist = dist;
    }

    private void LateUpdate()
    {
        float tempX = tr.position.x;
        float tempZ = tr.position.z;

        Vector3 tempTarget = new Vector3(pcTr.position.x, height, pcTr.position.z - dist);

        // Moves a fraction deltaTime*damp of the remaining gap per frame: at 0.02 s and damp 3
        // that is 6 percent. Height below uses deltaTime alone.
        tempZ = Mathf.Lerp(tempZ, tempTarget.z, Time.deltaTime * damp);
        
        height = Mathf.Lerp(height, originHeight + pcTr.position.y, Time.deltaTime);

        // The x target is player x times (1 - cameraXOffset): with 0.5, a player at x 10 pulls the
        // camera toward x 5.
        tempX = Mathf.Lerp(tempX, tempTarget.x - (pcTr.position.x * cameraXOffset), Time.deltaTime * damp);

        tr.position = new Vector3(tempX, height, tempZ);
    }
}
