/*
 * Sets up, once per run, everything the game asks for by name. It builds inactive objects with the
 * needed components and registers them under Resources paths. It also creates sound clips and maps
 * each scene name to a SceneBuilder method. Register must run before any scene or resource is
 * requested. The scene builders then read what it stored, such as the level lists in
 * SerializedGameData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Registers what Unity would load from the project: the Resources loaded by path, and the scenes.
public static class GameStart
{
    /// <summary>
    /// Levels per mode: both scene names and level data use ids 0 to LevelsCount - 1.
    /// </summary>
    public const int LevelsCount = 3;

    /// <summary>
    /// Each name is registered as Sounds/ followed by the name.
    /// </summary>
    static readonly string[] soundNames =
    {
        "background-music", "scream_0", "scream_2", "scream_3", "impact_1", "impact_3", "impact_4", "impact_5",
        "SlowmotionIn", "SlowmotionOut", "bone-crack", "death-splat", "rifle-shot-2"
    };

    static bool registered;

    public static void Register()
    {
        // Repeat calls return here, so scenes and resources are never registered twice.
        if (registered) return;
        registered = true;
        Application.identifier = "com.example.stickman";
        RegisterResources();

        SceneManager.RegisterScene("MainMenu", SceneBuilder.BuildMainMenu);
        for (int i = 0; i < LevelsCount; i++)
        {
            // A per-iteration copy, so each lambda builds its own level rather than all seeing the
            // loop's final i of 3.
            int id = i;
            SceneManager.RegisterScene("Parkour_" + id, () => SceneBuilder.BuildLevel(SerializedGameData.parkourLevelType, id));
            SceneManager.RegisterScene("Killer_" + id, () => SceneBuilder.BuildLevel(SerializedGameData.killerLevelType, id));
        }
        SceneManager.RegisterScene("UIPositioningTest", SceneBuilder.BuildUIPositioningTest);
    }

    static GameObject Prefab(string name)
    {
        GameObject root = new GameObject(name);
        // Roots start inactive, so their components' Awake doesn't run while they are being
        // configured here.
        root.SetActive(false);
        return root;
    }

    static List<LevelData> Levels(int type)
    {
        List<LevelData> levels = new List<LevelData>();
        for (int i = 0; i < LevelsCount; i++)
            levels.Add(new LevelData { id = i, type = type, firstReward = 100 + 50 * i + 50 * type, susequentReward = 20 + 10 * i });
        return levels;
    }

    static void RegisterResources()
    {
        GameObject data = Prefab("SerializedGameData");
        SerializedGameData gameData = data.AddComponent<SerializedGameData>();
        // The counts of these lists set how many level buttons SceneBuilder.LevelButtons makes for
        // each mode.
        gameData.parkourLevelsData = Levels(SerializedGameData.parkourLevelType);
        gameData.killerLevelsData = Levels(SerializedGameData.killerLevelType);
        Resources.Register("GameData/SerializedGameData", data);

        GameObject transition = Prefab("SceneTransitionCanvas");
        // Each prefab's script is handed the Animator, AudioSource or ParticleSystem added beside
        // it on the same object.
        transition.AddComponent<SceneTransitionCanvas>().animator = transition.AddComponent<Animator>();
        Resources.Register("UI/SceneTransitionCanvas", transition);

        GameObject sound = Prefab("SoundInstance");
        sound.AddComponent<SoundPlayerInstance>().audioSource = sound.AddComponent<AudioSource>();
        Resources.Register("SoundsManagement/SoundInstance", sound);
        foreach (string name in soundNames)
            Resources.Register("Sounds/" + name, AudioClip.Create(name, name == "background-music" ? 44100 * 60 : 44100, 1, 44100, false));

        // Both floating icons share one layout: an Icon child and a Line child, each with a
        // SpriteRenderer. Alpha falls linearly from 1 at time 0 to 0 at time 1.
        foreach (string name in new[] { "EnemyDeathIcon", "WeaponLoseIcon" })
        {
            GameObject icon = Prefab(name);
            FloatingInGameNotification notification = icon.AddComponent<FloatingInGameNotification>();
            notification.icon = StickmanBuilder.Child("Icon", icon.transform, Vector3.zero).transform;
            notification.icon.gameObject.AddComponent<SpriteRenderer>();
            notification.line = StickmanBuilder.Child("Line", icon.transform, Vector3.zero).transform;
            notification.lineSr = notification.line.gameObject.AddComponent<SpriteRenderer>();
            notification.alphaCurve = AnimationCurve.Linear(0, 1, 1, 0);
            Resources.Register("FloatingIcons/" + name, icon);
        }

        // Particle prefabs pair their script with the ParticleSystem or Animator assigned to its
        // field.
        GameObject blood = Prefab("Blood");
        blood.AddComponent<BloodParticle>().ps = blood.AddComponent<ParticleSystem>();
        Resources.Register("Particles/Blood", blood);
        GameObject dust = Prefab("Dust");
        dust.AddComponent<DustParticle>().ps = dust.AddComponent<ParticleSystem>();
        Resources.Register("Particles/Dust", dust);
        GameObject impact = Prefab("BulletImpactParticle");
        impact.AddComponent<BulletImpactParticle>().ps = impact.AddComponent<ParticleSystem>();
        Resources.Register("Particles/BulletImpactParticle", impact);
        GameObject explosion = Prefab("ExplosionParticle");
        explosion.AddComponent<ExplosionParticle>().animator = explosion.AddComponent<Animator>();
        Resources.Register("Particles/ExplosionParticle", explosion);
    }
}
