/*
 * Moves a spotlight along world x between minBounds and maxBounds, either instantly or gliding
 * toward a target while a crane sound plays. It also tracks whether an object whose root carries
 * tagToDetect is inside its trigger. Positions are passed in and out as normalized values from -1
 * to 1.
 */
using UnityEngine;
using UnityEngine.Experimental.GlobalIllumination;

[RequireComponent(typeof(Light))]
public class SpotLightController : MonoBehaviour
{
    [SerializeField] private Light spotLight;
    [SerializeField] private float minBounds = -10.0f;
    [SerializeField] private float maxBounds = 10.0f;
    [SerializeField] private float movementSpeed = 3.0f;
    [SerializeField] private AudioClip craneSFX;
    [SerializeField] private string tagToDetect = "";
    private AudioSource audioSource;
    private bool isActorInRange = false;
    private Vector3 targetPos;
    private Vector3 moveDir;
    private bool moveToTarget;
    public bool IsActorInRange { get { return isActorInRange; } }
    void Start()
    {
        if(craneSFX)
        {
            audioSource = SoundManager.Instance?.CreateAudioSource(craneSFX, true, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(moveToTarget)
        {
            // The direction is recomputed every frame; arriving within 0.1 units of the target
            // ends the glide and stops the crane sound.
            moveDir = (targetPos - transform.position).normalized;
            transform.position += moveDir * movementSpeed * Time.deltaTime;

            if(Vector3.Distance(transform.position, targetPos) < 0.1f)
            {
                audioSource?.Stop();
                moveToTarget = false;
            }
        }
    }

    #region position setters
    public void SetLightPositionInstant(float value)
    {
        moveToTarget = false;
        audioSource?.Stop();
        value = Mathf.Clamp(value, -1.0f, 1.0f);
        // Maps -1..1 onto 0..1 for Lerp; for example, 0.5 becomes 0.75, which gives x = 5 with
        // bounds of -10 and 10.
        value = (value + 1.0f) * 0.5f;
        var x = Mathf.Lerp(minBounds, maxBounds, value);
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    public void SetLightPositionSmooth(float value)
    {
        value = Mathf.Clamp(value, -1.0f, 1.0f);
        audioSource?.Play();
        moveToTarget = true;
        value = (value + 1.0f) * 0.5f;
        var x = Mathf.Lerp(minBounds, maxBounds, value);
        // Only x changes; the target keeps the y and z the light has when this is called.
        targetPos = new Vector3(x, transform.position.y, transform.position.z);
    }
    #endregion

    public float GetPercentageInBounds()
    {
        // Reverses the setters' mapping: x = 5 with bounds of -10 and 10 gives 0.75 * 2 - 1 = 0.5.
        return ((transform.position.x - minBounds) / (maxBounds - minBounds) * 2.0f) - 1.0f;
    }

    #region trigger calls
    void OnTriggerEnter(Collider other)
    {
        // The root's tag is checked, so a collider on any child of the tagged object counts.
        if (other.transform.root.tag == tagToDetect)
        {
            isActorInRange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.root.tag == tagToDetect)
        {
            isActorInRange = false;
        }
    }
    #endregion
}
