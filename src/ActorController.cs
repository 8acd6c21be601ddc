using UnityEngine;

/// <summary>
/// Moves the actor along world x between minBounds and maxBounds, driven by values on -1..1.
/// </summary>
public class ActorController : MonoBehaviour
{
    [SerializeField] private float minBounds = -10.0f;
    [SerializeField] private float maxBounds = 10.0f;
    [SerializeField] private float movementSpeed = 3.0f;
    private Vector3 targetPos;
    private bool moveToTarget;

    void Update()
    {
        if (moveToTarget)
        {
            // Moves at constant speed and stops within 0.1 units of the target.
            transform.position += (targetPos - transform.position).normalized * movementSpeed * Time.deltaTime;
            if (Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                moveToTarget = false;
            }
        }
    }

    public void SetActorPositionSmooth(float value)
    {
        // Maps -1..1 to the bounds as SpotLightController does.
        value = (Mathf.Clamp(value, -1.0f, 1.0f) + 1.0f) * 0.5f;
        targetPos = new Vector3(Mathf.Lerp(minBounds, maxBounds, value), transform.position.y, transform.position.z);
        moveToTarget = true;
    }
}
