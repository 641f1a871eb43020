using UnityEngine;

/// <summary>
/// Keeps the camera at its first offset from target.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public Transform target;

    private Vector3 offset;
    private bool hasOffset;

    void LateUpdate()
    {
        if (!target)
        {
            return;
        }
        if (!hasOffset)
        {
            offset = transform.position - target.position;
            hasOffset = true;
        }
        transform.position = target.position + offset;
    }
}
