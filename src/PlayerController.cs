/*
 * Drives a first-person player who looks around within angle limits, strafes between two x bounds,
 * and can be pushed forward automatically, optionally while running. A single instance is kept in
 * Instance, and other code switches each behaviour on or off through the setters. Each frame,
 * Update applies mouse look first, then strafing and forward motion as enabled, and then the
 * audio. The audio step switches the footsteps between the walk and run clips and, while running,
 * starts a looping random clip from CaseSounds. GetPercentageInBounds reports the x position on a
 * scale from -1 to 1.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Rendering.Universal;
public class PlayerController : MonoBehaviour
{
    #region Singleton & init
    public static PlayerController Instance { get; private set; }
    private void Awake()
    {
        // A second instance destroys its own GameObject and leaves the first one registered.
        if (Instance != null && Instance != this)
        {
            Debug.LogError("Player Manager instance already exists!");
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    private void OnDestroy()
    {
        // Only the registered instance clears the reference, so destroying a duplicate leaves it
        // set.
        if (Instance == this) Instance = null;
    }
    #endregion

    [Header("Camera")]
    [SerializeField] private float horizontalAngleLimit = 30f;
    [SerializeField] private float verticalAngleLimit = 15f;
    [SerializeField] private float horizontalRotSpeed = 5;
    [SerializeField] private float verticalRotSpeed = 8f;

    [Header("Movement")]
    [SerializeField] private float moveSpeed = 1f;
    [SerializeField] private float leftBounds = -4;
    [SerializeField] private float rightBounds = 4;
    [SerializeField] private float moveForwardSpeed = 5.0f;
    [SerializeField] private float forwardRunMultiplier = 1.0f;
    [SerializeField] private bool moveForwardAuto = false;
    [SerializeField] private bool isRunning = false;

    [Header("Enable/Disable Behaviour")]
    [SerializeField] private bool canRotateVertical = true;
    [SerializeField] private bool canRotateHorizontal = true;
    [SerializeField] private bool canMoveLeftRight = true;

    [Header("SFX")]
    [SerializeField] private AudioClip walkSFX;
    [SerializeField] private AudioClip runSFX;
    [SerializeField] private AudioClip[] CaseSounds;

    private Vector3 initForward;
    private Quaternion initRot;
    private float horizontalAngle = 0;
    private float verticalAngle = 0;
    private AudioSource footstepsAudioSource;
    private AudioSource caseAudioSource;
    void Start()
    {
        // Captured once at start, so later mouse look never changes the direction of automatic
        // forward motion.
        initForward = transform.forward;
        initForward.y = 0; // Since we want to move horizontally
        // Look angles are applied on top of this starting rotation instead of accumulating, so the
        // angle limits are measured from it.
        initRot = transform.rotation;

        if (SoundManager.Instance && walkSFX && runSFX)
        {
            // Footstep handling needs the SoundManager and both clips; without them
            // footstepsAudioSource stays null and Update skips the audio step.
            footstepsAudioSource = SoundManager.Instance.CreateAudioSource(walkSFX, true, 0.4f);
        }
    }

    void Update()
    {
        CameraMovement();
        if (canMoveLeftRight)
        {
            LeftRightMovement();
        }
        if (moveForwardAuto)
        {
            MoveForwardAuto();
        }

        if (footstepsAudioSource)
        {
            HandleMovementSFX();
        }
    }


    #region setters
    public void SetCanRotateHorizontal(bool value)
    {
        canRotateHorizontal = value;
        // Zeroing the angle means toggling rotation snaps that axis back to the starting
        // orientation the next time the view is rebuilt.
        horizontalAngle = 0;
    }
    public void SetCanRotateVertical(bool value)
    {
        canRotateVertical = value;
        verticalAngle = 0;
    }
    public void SetCanMoveLeftRight(bool value)
    {
        canMoveLeftRight = value;
    }
    public void SetShouldMoveForwardAuto(bool value)
    {
        moveForwardAuto = value;
    }
    public void SetIsRunning(bool value)
    {
        isRunning = value;
    }
    public bool IsRunning()
    {
        return isRunning;
    }
    #endregion

    public float GetPercentageInBounds()
    {
        // Maps leftBounds to -1 and rightBounds to 1; with bounds -4 and 4, x = 2 gives (1 - 2/8)
        // * 2 - 1 = 0.5.
        return ((1.0f - (rightBounds - transform.position.x) / (rightBounds - leftBounds)) * 2.0f) - 1.0f;
    }

    void CameraMovement()
    {
        if (canRotateHorizontal || canRotateVertical)
        {
            var rx = Input.GetAxis("Mouse X");
            var ry = Input.GetAxis("Mouse Y");

            if (canRotateVertical)
            { 
                if (Mathf.Abs(ry) > 0.001f)
                {
                    // Mouse Y is negated so that moving the mouse up pitches the view up, and the
                    // total pitch is clamped to ±verticalAngleLimit.
                    float verticalDeltaAngle = -ry * verticalRotSpeed * Time.deltaTime;
                    verticalAngle = Mathf.Clamp(
                        verticalAngle + verticalDeltaAngle,
                        -verticalAngleLimit,
                        verticalAngleLimit);
                }
            }

            if (canRotateHorizontal)
            {
                if (Mathf.Abs(rx) > 0.001f)
                {
                    float horizontalDeltaAngle = rx * horizontalRotSpeed * Time.deltaTime;
                    horizontalAngle = Mathf.Clamp(
                        horizontalAngle + horizontalDeltaAngle,
                        -horizontalAngleLimit,
                        horizontalAngleLimit);
                }
            }

            transform.rotation = initRot * Quaternion.Euler(verticalAngle, horizontalAngle, 0);
        }
    }

    void LeftRightMovement()
    {
        float direction = Input.GetAxis("Horizontal");
        // Strafing runs along world x rather than along the facing direction, and the position is
        // clamped back inside the bounds after each step.
        transform.position += Vector3.right * direction * moveSpeed * Time.deltaTime;
        if (transform.position.x < leftBounds)
        {
            transform.position = new Vector3(leftBounds, transform.position.y, transform.position.z);
        }
        if (transform.position.x > rightBounds)
        {
            transform.position = new Vector3(rightBounds, transform.position.y, transform.position.z);
        }
    }

    void MoveForwardAuto()
    {
        float multiplier = moveForwardSpeed * Time.deltaTime;
        if (isRunning)
            multiplier *= forwardRunMultiplier;

        transform.position += initForward * multiplier;
    }



    void HandleMovementSFX()
    {
        // Any nonzero horizontal input counts as moving, but only while strafing is enabled.
        if (moveForwardAuto || (canMoveLeftRight && Input.GetAxis("Horizontal") != 0)) // Player is moving
        {
            var prev = footstepsAudioSource.clip;
            footstepsAudioSource.clip = isRunning && runSFX ? runSFX : walkSFX;
            // Restarting on a clip change makes the switch between walking and running take effect
            // at once; with the same clip, playback only resumes if it had stopped.
            if (footstepsAudioSource.clip != prev)
            {
                footstepsAudioSource.Stop();
                footstepsAudioSource.Play();
            }
            else
            {
                if (!footstepsAudioSource.isPlaying)
                    footstepsAudioSource.Play();
            }
        }
        else
        {
            if (footstepsAudioSource.isPlaying)
                footstepsAudioSource.Stop();
        }

        if (isRunning)
        {
            // Keeping the returned source stops later frames from starting a second loop; the clip
            // is picked at random from CaseSounds.
            if (!caseAudioSource)
            {
                int index = Random.Range(0, CaseSounds.Length);
                caseAudioSource = SoundManager.Instance?.PlaySoundInCustomRange(CaseSounds[index], 0, CaseSounds[index].length, volume: 0.5f, loop: true);
            }
        }
    }

}
