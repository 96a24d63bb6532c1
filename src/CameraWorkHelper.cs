/*
 * Sets up a camera rig at Start. It clones the player prefab at this object's position and adds
 * Frustum, CameraControl and CameraVariable to this GameObject. It then links the control to the
 * variable and to the clone, with a fixed starting angle and zoom target. Without a player prefab,
 * Target is set to null.
 */
using UnityEngine;

public class CameraWorkHelper : MonoBehaviour
{
    public GameObject player;

    private CameraControl camera_control;
    private CameraVariable camera_variable;

    
    void Start()
    {
        if (player != null)
        {
            player = GameObject.Instantiate(player) as GameObject;
            player.transform.position = transform.position;
        }

        this.gameObject.AddComponent<Frustum>();
        camera_control = this.gameObject.AddComponent<CameraControl>();
        camera_variable = this.gameObject.AddComponent<CameraVariable>();
        if (camera_control && camera_variable)
        {
            camera_control.cameraVariable = camera_variable;
            camera_control.Target = player;
            camera_control.m_vAngle = new Vector3(40.0f, 210.0f, 0.0f);
            camera_control.m_fZoom_Target = 13.0f;
        }
    }



}
