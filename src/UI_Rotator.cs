/*
 * Each frame, points this object along the camera-to-object direction so world-space UI is seen
 * from its front. Slerp with 1 sets the rotation directly. The tagged camera found at Start
 * replaces any inspector value.
 */
using UnityEngine;

public class UI_Rotator : MonoBehaviour
{
    [SerializeField] private GameObject playerCamera;

    void Start()
    {
        playerCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void Update()
    {
        Quaternion rotatePoint = Quaternion.LookRotation(transform.position - playerCamera.transform.position, Vector3.up);

        transform.rotation = Quaternion.Slerp(transform.rotation, rotatePoint, 1);
    }
}
