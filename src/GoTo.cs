using UnityEngine;

public class GoTo : MonoBehaviour
{
    public Transform target;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Only position is copied each frame, and nothing moves without a target.
        if (target)
        {
            transform.position = target.position;
        }
    }
}
