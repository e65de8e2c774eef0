using UnityEngine;

/// <summary>
/// Follows the player dinosaur, keeping the offset it had from the first target.
/// </summary>
public class cam_cs : MonoBehaviour
{
    private Transform target;
    private Vector3 offset;

    public void updateTarget(Transform t)
    {
        if (target == null)
        {
            offset = transform.position - t.position;
        }
        target = t;
    }

    void LateUpdate()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
