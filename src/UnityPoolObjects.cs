/*
 * Four pooled effect components whose lifetimes run on timers: Awake and Create both call
 * OnSummon, which schedules a Push back to the pool after destroyDelay seconds through
 * CoroutineManager. The blood, bullet-impact and dust particles record their ParticleSystem's
 * starting size and speed once in Awake. This lets SetupParticle rescale from those originals
 * instead of compounding. The explosion plays an Animator state instead and hides its object when
 * pushed. All but BloodParticle call DontDestroyOnLoad, so those instances survive scene loads.
 */
using DG.Tweening;
using UnityEngine;

public class BloodParticle : UnityPoolObject
{
    public ParticleSystem ps;

    private float originalSize;
    private float originalSpeed;

    public float destroyDelay = 5f;

    protected override void Awake()
    {
        base.Awake();
        // Recorded only once, so repeated SetupParticle calls on a reused instance do not
        // accumulate scaling.
        originalSize = ps.startSize;
        originalSpeed = ps.startSpeed;
        OnSummon();
    }

    public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
    {
        transform.position = position;
        transform.rotation = rotation;

        // The factor is percent × 2.5: a percent of 0.4 restores the original size and speed, and
        // a percent of 1 gives 2.5 times both.
        ps.startSize = originalSize * percent * 2.5f;
        ps.startSpeed = originalSpeed * percent*2.5f;
    }

    public override void OnPush()
    {
        base.OnPush();
    }

    public override void Create()
    {
        base.Create();
        OnSummon();
    }
        
    public override void FailedPush()
    {
        base.FailedPush();
    }

    private void OnSummon()
    {
        // Returns the instance to the pool destroyDelay seconds after each summon, which is 5 s by
        // default.
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => Push(), destroyDelay);
    }
}

public class BulletImpactParticle : UnityPoolObject
{
    public ParticleSystem ps;

    private float originalSize;
    private float originalSpeed;

    public float destroyDelay = 5f;

    protected override void Awake()
    {
        base.Awake();

        // Unlike BloodParticle, this object is kept across scene loads.
        DontDestroyOnLoad(gameObject);

        originalSize = ps.startSize;
        originalSpeed = ps.startSpeed;
        OnSummon();
    }

    public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
    {
        transform.position = position;
        transform.rotation = rotation;

        // Same scaling as BloodParticle: size and speed become the originals × percent × 2.5.
        ps.startSize = originalSize * percent * 2.5f;
        ps.startSpeed = originalSpeed * percent * 2.5f;
    }

    public override void OnPush()
    {
        base.OnPush();
    }

    public override void Create()
    {
        base.Create();
        OnSummon();
    }

    public override void FailedPush()
    {
        base.FailedPush();
    }

    private void OnSummon()
    {
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => Push(), destroyDelay);
    }
}

public class DustParticle : UnityPoolObject
{
    public ParticleSystem ps;

    private float originalSize;
    private float originalSpeed;

    public float destroyDelay = 5f;

    protected override void Awake()
    {
        base.Awake();

        // Kept across scene loads, like the bullet impact.
        DontDestroyOnLoad(gameObject);

        originalSize = ps.startSize;
        originalSpeed = ps.startSpeed;
        OnSummon();
    }

    public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
    {
        transform.position = position;
        transform.rotation = rotation;

        // For example, a percent of 0.2 gives half the original size and speed.
        ps.startSize = originalSize * percent * 2.5f;
        ps.startSpeed = originalSpeed * percent * 2.5f;
    }

    public override void OnPush()
    {
        base.OnPush();
    }

    public override void Create()
    {
        base.Create();
        OnSummon();
    }

    public override void FailedPush()
    {
        base.FailedPush();
    }

    private void OnSummon()
    {
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => Push(), destroyDelay);
    }
}

public class ExplosionParticle : UnityPoolObject
{

    public Animator animator;

    private float originalSize;
    private float originalSpeed;

    public float destroyDelay = 5f;

    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);

        OnSummon();
    }

    private bool isActive;

    private void Update()
    {
        if (isActive)
        {
            // Uses the inverse frame time: at 60 fps, deltaTime is about 0.0167, so speed is about
            // 60.
            animator.SetFloat("speed", 1 / Time.deltaTime);
        }
    }

    /// <summary>
    /// percent is ignored; only the position and rotation are applied.
    /// </summary>
    public void SetupParticle(Vector3 position, Quaternion rotation, float percent)
    {
        transform.position = position;
        transform.rotation = rotation;
    }

    public override void OnPush()
    {
        base.OnPush();
        // Clearing isActive stops Update from setting the animator speed while the object sits in
        // the pool.
        isActive = false;
        gameObject.SetActive(false);
    }

    public override void Create()
    {
        base.Create();
        OnSummon();
    }

    public override void FailedPush()
    {
        base.FailedPush();
    }

    private void OnSummon()
    {
        // Sets isActive so Update starts driving the speed parameter again, and enables the
        // animator before playing explode.
        isActive = true;
        animator.enabled = true;
        animator.Play("explode");
        SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(() => Push(), destroyDelay);
    }
}
