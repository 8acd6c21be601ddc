/*
 * Runs the lobby scene, where masks are chosen by pointing at them. On start it reads the highest
 * reached stage from PlayerPrefs, then either fades in or ramps up the start light. Shortly
 * afterwards it enables the masks up to that stage and opens the matching dialogue. Mouse
 * raycasting stays off until the dialogue system reports that the dialogue has closed. After that,
 * Update highlights the mask under the cursor at a limited rate, and a left click loads that
 * mask's stage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Audio;
using UnityEngine.U2D;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

public class LobbyManager : MonoBehaviour
{
    [SerializeField] private Light startLight;
    [SerializeField] private Vector2 lightTransitionRange;
    [SerializeField] private GameObject[] maskObj;
    [SerializeField] private Dialogue[] dialogues;
    [SerializeField] private DialoguePlayer dialogueSystem;
    [SerializeField] private LayerMask maskLayer;
    [SerializeField] private float newMaskSelectCooldown = .5f;
    [SerializeField] private float rayCooldown = 0.1f;

    [Header("Debug")]
    [SerializeField] private bool forceEnableAllMasks;

    /// <summary>
    /// Cleared whenever a new mask is highlighted, which pauses raycasting until
    /// newMaskSelectCooldown has passed, so a fresh highlight holds for at least that long.
    /// </summary>
    private bool maskFinishedSelection = true;
    private bool canRaycast;
    private int maxReachedStage;
    private float rayLastShootTime;

    private float maskSelectTime;
    private MaskHighlight selectedMask;
    private FadePanel fade;

    [SerializeField] public AudioClip mainAudioLoop;
    void Start()
    {
        fade = FindFirstObjectByType<FadePanel>();
        // With a saved stage the scene fades in over two seconds; with none, the start light ramps
        // up instead.
        if (PlayerPrefs.HasKey("MaskStage"))
        {
            maxReachedStage = PlayerPrefs.GetInt("MaskStage");
            Debug.Log("Found Mask Stage Entry: " + maxReachedStage);
            fade.StartFadeIn(2.0f);
        }
        else
        {
            StartCoroutine(LightTransition());
        }

        dialogueSystem.OnDialogueClosed += delegate
        {
            canRaycast = true;
        };

        // SetupScene runs after a 0.01 s delay, by which point the close handler above is already
        // subscribed.
        Invoke("SetupScene", 0.01f);

        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(mainAudioLoop, true, 0.3f);
        }
    }

    void SetupScene()
    {
        for (int i = 0; i < maskObj.Length; i++)
        {
            // Masks up to and including the saved stage are active; for example, stage 2 with five
            // masks enables indices 0 to 2.
            maskObj[i].SetActive(i <= maxReachedStage || forceEnableAllMasks);
        }

        // Clamping keeps the index valid, so a stage beyond the last dialogue reuses the last one.
        dialogueSystem.OpenDialogue(dialogues[Mathf.Clamp(maxReachedStage, 0, dialogues.Length - 1)]);
    }
    void Update()
    {
        if (!canRaycast) return;
        if (!maskFinishedSelection && Time.time - maskSelectTime > newMaskSelectCooldown)
        {
            maskFinishedSelection = true;
        }
        if (Time.time - rayLastShootTime > rayCooldown && maskFinishedSelection)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 50, maskLayer))
            {
                // The hit collider's root object is compared, so hitting another child collider of
                // the already selected mask keeps the selection and its cooldown unchanged.
                if (selectedMask == null || selectedMask.transform.gameObject != hit.collider.transform.root.gameObject)
                {
                    if (selectedMask)
                    {
                        selectedMask.StopHighlight();
                    }

                    selectedMask = hit.collider.transform.root.GetComponent<MaskHighlight>();

                    if (selectedMask)
                    {
                        selectedMask.StartHighlight();
                        maskSelectTime = Time.time;
                        maskFinishedSelection = false;
                    }
                }
            }
            else
            {
                if (selectedMask)
                {
                    selectedMask.StopHighlight();
                    selectedMask = null;
                }
            }

            rayLastShootTime = Time.time;
        }

        if (Input.GetMouseButtonDown(0))
        {
            if (selectedMask)
            {
                selectedMask.LoadMaskStage();
            }
        }
    }

    IEnumerator LightTransition()
    {
        float initDuration = 2.0f;
        float duration = initDuration;
        while(duration >= 0)
        {
            duration -= Time.deltaTime;
            // t climbs from 0 toward 1 over two seconds; for example, 1.5 s remaining gives t =
            // 0.25. The final step can push t slightly past 1, which Lerp clamps.
            float t = 1.0f - (duration / initDuration);
            startLight.intensity = Mathf.Lerp(lightTransitionRange.x, lightTransitionRange.y, t);
            yield return null;
        }
    }
}
