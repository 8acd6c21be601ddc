/*
 * Repeatedly sends the spotlight to a random normalized position at least distFromPlayer away from
 * the player and moves the crane to match, first after startCooldown and then at random intervals.
 */
using UnityEngine;

public class MoveLightRandomly : MonoBehaviour
{
    [SerializeField] private Transform crane;
    SpotLightController spotLight = null;
    PlayerController player = null;

    [SerializeField] private float startCooldown = 10;
    [SerializeField] private float randomCooldownMin = 4;
    [SerializeField] private float randomCooldownMax = 7;
    [SerializeField] private float distFromPlayer = 0.25f;

    void Start()
    {
        spotLight = FindFirstObjectByType<SpotLightController>();
        player = FindFirstObjectByType<PlayerController>();
        Invoke("PickNewLightPos", startCooldown);
    }

    void PickNewLightPos()
    {
        float playerPos = player.GetPercentageInBounds();
        float x = Random.Range(-1.0f, 1.0f);
        while (Mathf.Abs(playerPos - x) <= distFromPlayer)
        {
            x = Random.Range(-1.0f, 1.0f);
        }
        spotLight.SetLightPositionSmooth(x);
        // The crane's local z jumps at once to the same normalized value scaled by 1.3, while the
        // light glides there; for example, x = -0.5 puts the crane at z = -0.65.
        crane.localPosition = new Vector3(crane.localPosition.x, crane.localPosition.y, x * 1.3f);
        Invoke("PickNewLightPos", Random.Range(randomCooldownMin, randomCooldownMax));
    }
}
