/*
 * Repeatedly moves the actor to a random normalized position kept away from the spotlight, first
 * after startCooldown and then at random intervals.
 */
using UnityEngine;

public class MoveActorRandomly : MonoBehaviour
{
    [SerializeField] private float startCooldown = 10;
    [SerializeField] private float randomCooldownMin = 4;
    [SerializeField] private float randomCooldownMax = 7;
    [SerializeField] private float distFromLight = 0.5f;
    ActorController actor = null;
    SpotLightController spotlight = null;

    void Start()
    {
        actor = FindFirstObjectByType<ActorController>();
        spotlight = FindFirstObjectByType<SpotLightController>();
        Invoke("PickNewActorPos", startCooldown);
    }

    void PickNewActorPos()
    {
        float spotlightPos = spotlight.GetPercentageInBounds();
        float x = Random.Range(-1.0f, 1.0f);
        // Resamples until the gap to the spotlight exceeds distFromLight; with the spotlight at 0
        // and a gap of 0.5, only x beyond ±0.5 is accepted.
        while (Mathf.Abs(spotlightPos - x) <= distFromLight)
        {
            x = Random.Range(-1.0f, 1.0f);
        }
        actor.SetActorPositionSmooth(x);
        Invoke("PickNewActorPos", Random.Range(randomCooldownMin, randomCooldownMax));
    }
}
