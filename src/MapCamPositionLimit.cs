/*
 * Centers its transform over the player on enable, keeping its own height. Every frame it then
 * keeps the camera's view inside the box between limitA and limitB.
 */
using UnityEngine;

public class MapCamPositionLimit : MonoBehaviour
{
	public Transform limitA;
	public Transform limitB;
	private Camera cam;
	float x;
	float z;

    private Transform camTransform;

    public Transform player;

    private void OnEnable()
    {
        if(camTransform == null)
        {
            camTransform = transform;
        }
        camTransform.position = new Vector3(player.position.x, camTransform.position.y, player.position.z);
    }

    void Start ()
	{
		cam = GetComponent<Camera>();
	}
	
	void Update () 
	{
		// Each bound is inset by half the orthographic size. With limitA.x 0, limitB.x 100 and
		// size 20, x stays within 10 to 90; limitA must be the lower corner.
		x = Mathf.Clamp(camTransform.position.x, limitA.position.x + cam.orthographicSize*0.5f, limitB.position.x - cam.orthographicSize*0.5f);
		z = Mathf.Clamp(camTransform.position.z, limitA.position.z + cam.orthographicSize*0.5f, limitB.position.z - cam.orthographicSize*0.5f);

        camTransform.position = new Vector3(x, camTransform.position.y, z);
	}
}
