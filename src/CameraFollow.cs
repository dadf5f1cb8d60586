/*
 * Moves the camera toward a main target each frame with exponential smoothing, and can lock X or Y
 * to the position captured in Awake. It also runs temporary follow sequences, one at a time, that
 * zoom the orthographic camera onto another target and back. A temporary follow is a coroutine
 * with three phases: an eased move and zoom in, a smoothed hold, and a smoothed return to the main
 * target while zooming out. Update does nothing while one runs. temporaryFollowCoroutine is the
 * shared running flag, cleared only when the coroutine finishes. OnStartRunning plays
 * defaultTempFollows in order, and the parallax helpers spawn sprite items per layer and shift
 * them against camera motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awoken CameraFollow is the one reached through it.
    /// </summary>
    public static CameraFollow instance;

    Transform _target;
    /// <summary>
    /// While a temporary follow runs, setting this also redirects that follow's settings target, so
    /// its in and hold phases start tracking the new transform.
    /// </summary>
    public  Transform target
    {
        get => _target;
        set
        {
            _target = value;
            if(!TempCoroutineStoped())
                currentRunningSettings.target = _target;
        }
    }
    /// <summary>
    /// Fraction of the remaining distance covered per second in Update and in the hold and return
    /// phases; at 60 fps, 7 moves about 11.7% of the gap each frame.
    /// </summary>
    public float followSpeed = 7;
    /// <summary>
    /// Added to the main target's position in Update and in the return phase; the in and hold
    /// phases use the settings' own offset instead.
    /// </summary>
    public Vector3 followOffset;

    /// <summary>
    /// When set, the camera keeps the X (or, for lockY, the Y) captured in Awake instead of
    /// following the target on that axis.
    /// </summary>
    public bool lockX;
    public bool lockY;

    /// <summary>
    /// Orthographic size read in Awake; every temporary follow zooms from it and snaps back to it
    /// at the end.
    /// </summary>
    [HideInInspector]public float startCamSize;

    /// <summary>
    /// Settings of the running temporary follow, kept as a field so the target setter can change
    /// them mid-run.
    /// </summary>
    [HideInInspector]public TempFollowSettings currentRunningSettings;
    /// <summary>
    /// Written by Update each frame; the coroutine works with its own local of the same name.
    /// </summary>
    public Vector3 targetPosition;
    Coroutine temporaryFollowCoroutine;
    public Camera cam;

    public AnimationCurve tempFollowCurve;

    private Transform tr;

    [Header("Paralax")]
    public Transform paralaxItemPrefab;
    public Transform paralaxItemsHolder;
    public ParalaxLayer[] paralaxLayers;
    public Gradient paralaxItemsGradient;
    public AnimationCurve paralaxItemsSizeCurve;
    public Vector4 minMaxLocalXYPosition;
    public Vector2 offset;

    /// <summary>
    /// Captured in Awake; supplies the locked axes and the Z used for every computed camera
    /// position.
    /// </summary>
    private Vector3 startCamPosition;
    private Vector2 lastPosition;

    /// <summary>
    /// Played in list order by OnStartRunning, each after the previous one finishes.
    /// </summary>
    public List<TempFollowSettings> defaultTempFollows;

    private void Awake()
    {
        instance = this;
        tr = transform;
        startCamSize = GetComponent<Camera>().orthographicSize;
        startCamPosition = tr.position;
    }


    /// <summary>
    /// Inserts at index 0 so this zoom to size 10 plays first; its null target is filled with the
    /// main target by runAllDefaultTempFollows.
    /// </summary>
    private void AddDefaultTempCameraFollow()
    {
        defaultTempFollows.Insert(0, new TempFollowSettings()
        {
            delayBeforeFollow = 0,
            target = null,
            targetCamSize = 10,
            offset = new Vector3(5.73f, 0, 0),
            inTransitionTime = 1.5f,
            followTime = 2,
            outTransitionTime = 1
        });
    }

    public void SetCameraTarget(Transform _t)
    {
        target = _t;
    }

    public void OnStartRunning()
    {
        StartCoroutine(runAllDefaultTempFollows());
    }

    /// <summary>
    /// Each entry's target is overwritten with the current main target. The loop then waits for the
    /// running flag to clear. If another follow was already running, TempFollow ignores the entry,
    /// the wait covers the running follow instead, and the entry never plays.
    /// </summary>
    IEnumerator runAllDefaultTempFollows()
    {
        for(int i = 0; i < defaultTempFollows.Count; i++)
        {
            defaultTempFollows[i].target = target;
            TempFollow(defaultTempFollows[i]);
            yield return new WaitUntil(()=>TempCoroutineStoped());
        }
    }

    public void TempFollowEnemyDeath(StickmanEnemy enemy)
    {
        // Reacts only when the enemy's "spine1" limb is within 20 units of the player's. It then
        // requests slow motion and a short zoom to size 4 on that limb. If a temporary follow is
        // already running, the zoom is dropped, but slow motion is still requested.
        if (Vector3.Distance(StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform().position,
            StickmanSkeletonUtils.GetPhysicsLimb(GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform().position) < 20)
        {
            SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f));
            instance.TempFollow(new TempFollowSettings()
            {
                targetCamSize = 4,
                target = StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "spine1").GetLimbTransform(),
                inTransitionTime = 0.2f,
                outTransitionTime = 0.5f,
                followTime = 0.2f,
                offset = new Vector3(0,0,0)
            });
        }
    }

    public void TempFollowPlayerDeath(StickmanPlayer player)
    {
        // Same effect as the enemy case but with no distance check.
        SlowmotionManager.instance.CreateSlowmotion(new SlowmotionManager.SlowmotionParams(0.1f, 0.2f, 0.6f, 0.4f));
        instance.TempFollow(new TempFollowSettings()
        {
            targetCamSize = 4,
            target = StickmanSkeletonUtils.GetPhysicsLimb(player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform(),
            inTransitionTime = 0.2f,
            outTransitionTime = 0.5f,
            followTime = 0.2f,
            offset = new Vector3(0, 0, 0)
        });
    }

    public bool TempCoroutineStoped()
    {
        return temporaryFollowCoroutine == null;
    }

    private void GenerateParalax()
    {
        for (int i = 0; i < paralaxLayers.Length; i++)
        {
            paralaxLayers[i].layer = i;
            paralaxLayers[i].items = new List<Transform>();
            for (int j = 0; j < paralaxLayers[i].itemsCount; j++)
            {
                // p is the layer index divided by the layer count, so 4 layers give 0, 0.25, 0.5
                // and 0.75; it picks the scale from the size curve and the colour from the
                // gradient.
                float p = (float)i / paralaxLayers.Length;
                Transform item = Instantiate(paralaxItemPrefab);
                item.SetParent(paralaxItemsHolder);
                item.localScale *= paralaxItemsSizeCurve.Evaluate(p);
                // Random X in the x..y range and random Y in the z..w range, each shifted by
                // offset, at local Z 100.
                item.localPosition = new Vector3(UnityEngine.Random.Range(minMaxLocalXYPosition.x, minMaxLocalXYPosition.y) + offset.x, UnityEngine.Random.Range(minMaxLocalXYPosition.z, minMaxLocalXYPosition.w) + offset.y, 100);
                item.GetComponent<SpriteRenderer>().color = paralaxItemsGradient.Evaluate(p);
                paralaxLayers[i].items.Add(item);
            }
        }
    }

    public void TempFollow(TempFollowSettings settings)
    {
        // Requests made while one is running are dropped, not queued.
        if (temporaryFollowCoroutine == null)
        {
            temporaryFollowCoroutine = StartCoroutine(tempFollow(settings));
        }
    }

    IEnumerator tempFollow(TempFollowSettings settings)
    {
        currentRunningSettings = settings;
        float t = 0;
        // t runs from 0 past 1 at 1/inTransitionTime per scaled second; 0.2 gives 5 per second,
        // about 12 frames at 60 fps.
        float speed = 1 / currentRunningSettings.inTransitionTime;
        // Captured before the delay, so the eased move starts from where the camera was when the
        // follow was requested.
        Vector3 startPosition = tr.position;

        // Scaled time, so slow motion lengthens this delay.
        yield return new WaitForSeconds(currentRunningSettings.delayBeforeFollow);

       

        Vector3 targetPosition;
        while (t <= 1)
        {
            t += Time.deltaTime * speed;
            // The camera's Z is kept here, but the lock step then replaces Z with the Z captured
            // in Awake.
            targetPosition = new Vector3(currentRunningSettings.target.position.x, currentRunningSettings.target.position.y, tr.position.z) 
                + currentRunningSettings.offset;

            targetPosition = new Vector3((lockX) ? startCamPosition.x : targetPosition.x,
                                                        (lockY) ? startCamPosition.y : targetPosition.y,
                                                                                        startCamPosition.z);
            // Eased by tempFollowCurve toward a possibly moving target, while the size is eased
            // from startCamSize to the settings' size.
            tr.position = Vector3.Lerp(startPosition, targetPosition, tempFollowCurve.Evaluate(t));
            Camera.main.orthographicSize = Mathf.Lerp(startCamSize, currentRunningSettings.targetCamSize, tempFollowCurve.Evaluate(t));
            yield return null;
        }

        t = 0;
        // Hold phase: the same smoothing as Update for followTime scaled seconds, with the size
        // left at targetCamSize.
        speed = 1 / currentRunningSettings.followTime;
        while (t <= 1)
        {
            t += Time.deltaTime * speed;
            targetPosition = new Vector3(currentRunningSettings.target.position.x, currentRunningSettings.target.position.y, tr.position.z)
                + currentRunningSettings.offset;

            targetPosition = new Vector3((lockX) ? startCamPosition.x : targetPosition.x,
                                                        (lockY) ? startCamPosition.y : targetPosition.y,
                                                                                        startCamPosition.z);
            tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);
            yield return null;
        }

        t = 0;
        // Return phase: smoothed toward the main target with followOffset while the size is eased
        // back over outTransitionTime.
        speed = 1 / currentRunningSettings.outTransitionTime;
        startPosition = tr.position;
        while (t <= 1)
        {
            t += Time.deltaTime * speed;
            // Uses the main target field, not the settings target.
            targetPosition = new Vector3(target.position.x, target.position.y, tr.position.z)
                + followOffset;

            targetPosition = new Vector3((lockX) ? startCamPosition.x : targetPosition.x,
                                                        (lockY) ? startCamPosition.y : targetPosition.y,
                                                                                        startCamPosition.z);
            tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);
            Camera.main.orthographicSize = Mathf.Lerp(currentRunningSettings.targetCamSize, startCamSize, tempFollowCurve.Evaluate(t));
            yield return null;
        }

        // Snaps to the exact start size, then clears the flag, which resumes Update and releases
        // the wait in runAllDefaultTempFollows.
        Camera.main.orthographicSize = startCamSize;
        temporaryFollowCoroutine = null;
    }

    void Update()
    {
        // No following without a target or while a temporary follow owns the camera.
        if (target == null || temporaryFollowCoroutine != null) return;

        targetPosition = new Vector3(target.position.x, target.position.y, tr.position.z)
            + followOffset;

        targetPosition = new Vector3((lockX) ? startCamPosition.x : targetPosition.x,
                                                    (lockY) ? startCamPosition.y : targetPosition.y,
                                                                                    startCamPosition.z);

        tr.position = Vector3.Lerp(tr.position, targetPosition, Time.deltaTime * followSpeed);
    }

    private void UpdateParalax()
    {
        for (int x = 0; x < paralaxLayers.Length; x++)
        {
            for (int i = 0; i < paralaxLayers[x].items.Count; i++)
            {
                // Each item moves by the camera's XY change since the last call, reversed and
                // scaled by the layer motion; the camera moving +2 on X with motion 0.5 moves
                // items by −1.
                paralaxLayers[x].items[i].position += (Vector3)(lastPosition - (Vector2)tr.position) * paralaxLayers[x].motion;
            }
        }
        // lastPosition starts at zero, so the first call shifts items by the camera's full XY
        // position times motion.
        lastPosition = tr.position;
    }
}

[System.Serializable]
public class ParalaxLayer
{
    /// <summary>
    /// Filled in by GenerateParalax from the array index.
    /// </summary>
    [HideInInspector] public int layer;
    public float motion;
    /// <summary>
    /// Created and filled by GenerateParalax, so it is empty until that runs.
    /// </summary>
    [HideInInspector] public List<Transform> items;
    /// <summary>
    /// Number of items GenerateParalax spawns for this layer.
    /// </summary>
    public  int itemsCount  = 0;
}

/// <summary>
/// Durations are in scaled seconds; target is replaced for default entries and redirected by the
/// CameraFollow target setter.
/// </summary>
[System.Serializable]
public class TempFollowSettings
{
    public float              delayBeforeFollow;
    public Transform          target;
    public float              targetCamSize;
    public Vector3            offset;
    public float              inTransitionTime;
    public float              followTime;
    public float              outTransitionTime;
}
