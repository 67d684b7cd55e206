using UnityEngine;

public class cam_cs : MonoBehaviour
{
    private Transform target;
    private Vector3 offset;

    /// <summary>
    /// The offset from the first target is kept, so that after a switch the camera shows the new
    /// player the same way.
    /// </summary>
    public void updateTarget(Transform newTarget)
    {
        if (target == null)
        {
            offset = transform.position - newTarget.position;
        }
        target = newTarget;
    }

    void Update()
    {
        if (target != null)
        {
            transform.position = target.position + offset;
        }
    }
}
