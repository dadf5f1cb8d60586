/*
 * A singleton hub for transient feedback. On Awake it loads every AudioClip under Resources/Sounds
 * and every Transform under Resources/FloatingIcons into name-keyed dictionaries, and it registers
 * four pooled particle types with their prefab paths and minimum summon intervals. SummonParticle
 * and PlaySoundOnce limit their rate by comparing Time.time with the last recorded use, then take
 * an instance from the UnityPoolManager pool and configure it. Floating icons are instantiated
 * directly instead of pooled. Unknown names or types do nothing. Awake must run before any of
 * these calls, because it creates the dictionaries.
 */
using System;
using System.Collections.Generic;
using BraneNor;
using UnityEngine;


public class EffectsManager : SinglentonMonoBehaviour<EffectsManager>
{
    /// <summary>
    /// Keyed by the pooled component type, so each particle type has one prefab and one shared
    /// cooldown.
    /// </summary>
    public Dictionary<Type, ParticleEffect> particleEffects;

    public Dictionary<string, Transform> floatingIcons;

    public Dictionary<string, AudioClip> sounds;
    /// <summary>
    /// Holds the Time.time of the last PlaySoundOnce for each clip name; every loaded clip starts
    /// at 0.
    /// </summary>
    public Dictionary<string, float> soundsPlayDelays;

    /// <summary>
    /// The template for every sound; each play pops an instance from the pool or creates one from
    /// this template.
    /// </summary>
    public SoundPlayerInstance soundInstnacePrefab;

    /// <summary>
    /// Non-null once PlayMusic has started the loop, which stops a second music loop from starting.
    /// </summary>
    public SoundPlayerInstance musicPlayer;


    public string GetPlayerRandomScreamSoundName()
    {
        List<string> sounds = new List<string>()
        {
            "scream_0",
            "scream_2",
            "scream_3"
        };
        // The int overload of Random.Range excludes its upper bound, so the index is 0, 1 or 2
        // with equal chance.
        return sounds[UnityEngine.Random.Range(0, sounds.Count)];
    }

    public string GetPlayerRandomImpactSoundName()
    {
        List<string> sounds = new List<string>()
        {
            "impact_4",
            "impact_5",
            "impact_3",
            "impact_1",
        };
        return sounds[UnityEngine.Random.Range(0, sounds.Count)];
    }

    /// <summary>
    /// Does nothing if T is not registered or its cooldown has not passed. For example,
    /// DustParticle has a 0.1 s delay: after a summon at 4.00, a call at 4.05 is dropped and a call
    /// at 4.10 passes. The optional action runs on the placed instance, for per-call setup such as
    /// SetupParticle.
    /// </summary>
    public void SummonParticle<T>(Vector3 position, Quaternion rotation, Action<T> action = null) where T : UnityPoolObject
    {
        if (particleEffects.ContainsKey(typeof(T)))
        {
            ParticleEffect pEffect = particleEffects[typeof(T)];

            if (Time.time >= pEffect.lastSummonTime + pEffect.summonDelay)
            {
                pEffect.lastSummonTime = Time.time;

                // GetComponent<T> gives the pool a template of type T, so each registered prefab
                // must carry that component.
                T ps = SinglentonMonoBehaviour<UnityPoolManager>.instance.PopOrCreate<T>(pEffect.particlePrefab.GetComponent<T>());
                ps.transform.position = position;
                ps.transform.rotation = rotation;
                if (action != null)
                    action(ps);
            }
        }
    }

    public void SummonFloatingIcon(string name, Transform target, Vector3 position, Vector3 targetOffset, FloatingInGameNotification.TargetRelativeOffset offsetType)
    {
        if (floatingIcons.ContainsKey(name))
        {
            // The icon is not pooled; FloatingInGameNotification destroys its own object when its
            // fade ends.
            Transform iconPrefab = Instantiate(floatingIcons[name], position, Quaternion.identity);
            FloatingInGameNotification fig = iconPrefab.GetComponent<FloatingInGameNotification>();
            fig.target = target;
            fig.lineTargetOffset = targetOffset;
            fig.offsetType = offsetType;
        }
    }

    public void PlayMusic()
    {
        // The null check makes repeated calls harmless; the loop plays at volume 0.04 and pitch 1.
        if (musicPlayer == null)
            musicPlayer = SinglentonMonoBehaviour<EffectsManager>.instance.PlaySoundLoop("background-music", new SoundPlaySettings() { volume = 0.04f, pitch = 1 });
    }

    protected override void Awake()
    {
        base.Awake();


        soundInstnacePrefab = Resources.Load<SoundPlayerInstance>("SoundsManagement/SoundInstance");

        sounds = new Dictionary<string, AudioClip>();
        soundsPlayDelays = new Dictionary<string, float>();

        var sfxs = Resources.LoadAll<AudioClip>("Sounds");
        for (int i = 0; i < sfxs.Length; i++)
        {
            // Dictionary.Add throws on a duplicate key, so clip names under Sounds must be unique;
            // the same holds for names under FloatingIcons.
            sounds.Add(sfxs[i].name, sfxs[i]);
            // A last-play time of 0 lets the first PlaySoundOnce pass as soon as Time.time is
            // greater than its timeDelay.
            soundsPlayDelays.Add(sfxs[i].name, 0);
        }


        floatingIcons = new Dictionary<string, Transform>();
        var icons = Resources.LoadAll<Transform>("FloatingIcons");
        for (int i = 0; i < icons.Length; i++)
        {
            floatingIcons.Add(icons[i].name, icons[i]);
        }

        // Each delay is the minimum number of seconds between summons of that type.
        // ExplosionParticle's 0 means every call passes, because the check uses >=.
        particleEffects = new Dictionary<Type, ParticleEffect>()
        {
            { typeof(BloodParticle), new ParticleEffect("Particles/Blood", 0.5f, typeof(BloodParticle))},
            { typeof(DustParticle), new ParticleEffect("Particles/Dust", 0.1f, typeof(DustParticle))},
            { typeof(BulletImpactParticle), new ParticleEffect("Particles/BulletImpactParticle", 0.01f, typeof(BulletImpactParticle))},
            { typeof(ExplosionParticle), new ParticleEffect("Particles/ExplosionParticle", 0, typeof(ExplosionParticle))},
        };


    }

    private void Initialize()
    {

    }



    protected override void OnDestroy()
    {
        base.OnDestroy();
      
    }

    /// <summary>
    /// Plays only if the clip exists and more than timeDelay seconds have passed since its last
    /// one-shot; otherwise returns null. For example, with the last play at 10.0 and timeDelay 0.3,
    /// a call at 10.2 returns null and a call at 10.4 plays. timeDelay is checked per call and is
    /// not stored.
    /// </summary>
    public SoundPlayerInstance PlaySoundOnce(string name, SoundPlaySettings s, float timeDelay = 0f)
    {
        if (sounds.ContainsKey(name) && Time.time > soundsPlayDelays[name] + timeDelay)
        {
            soundsPlayDelays[name] = Time.time;
            SoundPlayerInstance soundPlayer = SinglentonMonoBehaviour<UnityPoolManager>.instance.PopOrCreate<SoundPlayerInstance>(soundInstnacePrefab);
            soundPlayer.PlaySoundOnce(sounds[name], s);
            return soundPlayer;
        }
        return null;
    }

    /// <summary>
    /// Loops ignore timeDelay and the play-time record. Each call pops a new instance, which keeps
    /// looping until something pushes it back to the pool.
    /// </summary>
    public SoundPlayerInstance PlaySoundLoop(string name, SoundPlaySettings s, float timeDelay = 0f)
    {
        if (sounds.ContainsKey(name))
        {
            SoundPlayerInstance soundPlayer = SinglentonMonoBehaviour<UnityPoolManager>.instance.PopOrCreate<SoundPlayerInstance>(soundInstnacePrefab);
            soundPlayer.PlaySoundLoop(sounds[name], s);
            return soundPlayer;
        }
        return null;
    }

    /// <summary>
    /// The registration for one particle type: its Resources path, its cached prefab and its
    /// cooldown state.
    /// </summary>
    public class ParticleEffect
    {
        public string resourcesPrefabName;

        private Transform _particlePrefab;
        public Transform particlePrefab
        {
            get
            {
                // Loads again lazily whenever the cached reference is null, including when the
                // constructor's load found nothing.
                if (_particlePrefab == null)
                    _particlePrefab = Resources.Load<Transform>(resourcesPrefabName);
                return _particlePrefab;
            }
        }
        public float lastSummonTime;
        public float summonDelay;
        public Type particleType;
        public ParticleEffect(string _resourcesPrefabName, float _summonDelay, Type _particleType)
        {
            this.resourcesPrefabName = _resourcesPrefabName;
            this.summonDelay = _summonDelay;
            // float.MinValue keeps MinValue + summonDelay far below any Time.time, so the first
            // summon always passes.
            this.lastSummonTime = float.MinValue;
            this._particlePrefab = Resources.Load<Transform>(resourcesPrefabName);
            particleType = _particleType;
        }
    }
}
