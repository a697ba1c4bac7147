// The start: does Unity's part for the battle scene, plays a drag and a tap, prints what changed and quits.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Data;
using Assets.Scripts.Powerups;
using Assets.Scripts.Tutorial;
using Assets.Scripts.TriggerObjects.ExplosionObjects;
using Tanks.Effects;
using TanksMP;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Touch positions below are in this 1920 by 1080 space: x 1800 lies past 1440, where the right
// quarter starts.
Screen.SetResolution(1920, 1080, true);
var scene = BattleScene.Build();
// Print reads TutorialText.text, which only UIGame.Update writes, so one frame runs before the
// first print.
EngineLoop.Step(0.02f);
scene.Print("Start");

// Began, Moved and Ended each get their own frame of 0.02 s, and the drag starts inside the right
// quarter.
BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Began, position = new Vector2(1800, 400) });
// deltaPosition matches the change of position, y 400 to 640, so either one gives the 240-pixel
// drag.
BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Moved, position = new Vector2(1800, 640), deltaPosition = new Vector2(0, 240) });
BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Ended, position = new Vector2(1800, 640) });
scene.Print("After a drag in the right quarter");

// Began and then Canceled at the same point, with no Moved between them, plays a tap at (1200,
// 800), outside the right quarter.
BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Began, position = new Vector2(1200, 800) });
BattleScene.Play(0.02f, new Touch { phase = TouchPhase.Canceled, position = new Vector2(1200, 800) });
// With no touches, params gives an empty array, so nothing is held down in this frame and
// UIGame.Update shows the text after the tap.
BattleScene.Play(0.02f);
scene.Print("After a tap on the ground");
// Player.RotateTurret spawns bullets through PoolManager at the turret's position and rotation, so
// heading is the turret's yaw when it fired.
foreach (var bullet in UnityEngine.Object.FindObjectsOfType<Bullet>())
{
    Console.WriteLine("Bullet spawned at " + bullet.transform.position + ", heading " + bullet.transform.rotation.eulerAngles.y.ToString("F1"));
}

Application.Quit();
Console.WriteLine("Progress saved in " + Application.persistentDataPath);

/// <summary>
/// The battle scene as the editor would hold it: inspector fields are set on inactive objects,
/// which are then activated.
/// </summary>
public class BattleScene
{
    public Player Player;
    public Text TutorialText;
    public GameManager GameManager;
    public ExplosionObjectBullet Barrel;

    public static BattleScene Build()
    {
        var scene = new BattleScene();

        // A collider centre of -0.5 with height 1 puts the top face at y = 0, and the 100 by 100
        // size covers x and z from -50 to 50.
        var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer("Ground") };
        var groundCollider = ground.AddComponent<BoxCollider>();
        groundCollider.center = new Vector3(0, -0.5f, 0);
        groundCollider.size = new Vector3(100, 1, 100);

        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 20, 0);
        // orthographicSize is half the view height, so the camera sees 20 units from top to
        // bottom.
        camera.AddComponent<Camera>().orthographicSize = 10;

        // The rect spans x 0 to 200 and y 880 to 1080, and none of the touches played in this
        // program falls inside it.
        new GameObject("EventSystem").AddComponent<EventSystem>().UiRects.Add(new Rect(0, 880, 200, 200));

        // The library singletons share one inactive object, so every field is filled before any
        // Awake registers an Instance.
        var libraries = Inactive("Libraries");
        var tanks = libraries.AddComponent<TanksLibrary>();
        // Index 0 adds nothing, and index 1 adds 10 health and 2 damage and takes 0.1 off the shot
        // delay, so a level-1 Light has 110, 12 and 0.4 s. Both tank types share this array.
        var levels = new[] { new TankLevelDefinition(), new TankLevelDefinition { AdditionalHealth = 10, AdditionalDamage = 2, ReduceShotDelay = 0.1f } };
        tanks.Definitions = new[]
        {
            new TankTypeDefinition { Type = TankType.Light, Name = "Light", Health = 100, Damage = 10, Speed = 8, ShotDelay = 0.5f, Levels = levels, Price = new Price { Currency = PriceCurrency.Gold, Cost = 0 } },
            new TankTypeDefinition { Type = TankType.Heavy, Name = "Heavy", Health = 200, Damage = 20, Speed = 5, ShotDelay = 1f, Levels = levels, Price = new Price { Currency = PriceCurrency.Crystals, Cost = 50 } }
        };
        tanks.Colors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        tanks.Decorations = new[] { Inactive("Flag"), Inactive("Antenna") };
        libraries.AddComponent<BoostersLibrary>().Definitions = new[]
        {
            new BoosterDefinition { Reward = new BoosterReward { Type = WeaponType.FirstAid } },
            new BoosterDefinition { Reward = new BoosterReward { Type = WeaponType.Rocket } }
        };
        // Experience counts from the level before: 100 reaches level 1 and another 200 reaches
        // level 2, 300 in all. Level 0 gets an empty reward array, not null.
        libraries.AddComponent<PlayerLibrary>().Levels = new[]
        {
            new PlayerLevelDefinition { Rewrads = new PlayerLevelReward[0] },
            new PlayerLevelDefinition { Experience = 100, Rewrads = new[] { new PlayerLevelReward { Currency = PriceCurrency.Gold, Amount = 50 } } },
            new PlayerLevelDefinition { Experience = 200, Rewrads = new[] { new PlayerLevelReward { Currency = PriceCurrency.Crystals, Amount = 5 }, new PlayerLevelReward { Currency = PriceCurrency.Energy, Amount = 1 } } }
        };
        libraries.AddComponent<ThemedLibrary>().ExtraLargeExplosion = Inactive("ExtraLargeExplosion");
        libraries.SetActive(true);

        var progress = Inactive("ProgressManager").AddComponent<ProgressManager>();
        progress.MaxEnergy = 5;
        progress.OneEnergyRefillTime = 300f;
        progress.DefaultTurrentRotationSpeed = 180f;
        progress.gameObject.SetActive(true);

        // UIGame.Update reads TutorialManager.Instance without a null check, so the tutorial
        // object is activated before the UI and before any frame.
        var tutorial = Inactive("TutorialManager").AddComponent<TutorialManager>();
        tutorial.Steps = new List<TutorialStep>
        {
            new TutorialStep { Type = TutorialStepType.RotateTurret, Text = "Drag on the right to turn the turret" },
            new TutorialStep { Type = TutorialStepType.UseBooster, Text = "Tap the ground to fire" }
        };
        tutorial.gameObject.SetActive(true);

        var ui = Inactive("UIGame").AddComponent<UIGame>();
        ui.TutorialText = new GameObject("TutorialText").AddComponent<Text>();
        ui.gameObject.SetActive(true);
        scene.TutorialText = ui.TutorialText;
        scene.GameManager = Inactive("GameManager").AddComponent<GameManager>();
        // ui is set while the manager is still inactive, so it is in place when Awake runs.
        scene.GameManager.ui = ui;
        scene.GameManager.gameObject.SetActive(true);

        scene.Player = AddPlayer("Tank", new Vector3(0, 0, 0));
        // The bullet template stays inactive and is never used directly; PoolManager.Spawn makes
        // copies of it.
        var bulletPrefab = Inactive("Bullet");
        bulletPrefab.AddComponent<Bullet>();
        scene.Player.BulletPrefab = bulletPrefab;
        // PhotonView and TouchInput are added while the tank is still inactive, so they exist
        // before it wakes.
        scene.Player.gameObject.AddComponent<PhotonView>();
        scene.Player.gameObject.AddComponent<TouchInput>().Player = scene.Player;
        scene.Player.gameObject.SetActive(true);

        var shield = Powerup<ShieldPowerup>("Shield");
        shield.Amount = 20;
        // PowerupSpawner.photonView is GetComponent<PhotonView>, so the view must be on this same
        // object for the RPC in DespawnPowerup to work.
        var spawner = Inactive("PowerupSpawner");
        spawner.AddComponent<PhotonView>();
        var powerupSpawner = spawner.AddComponent<PowerupSpawner>();
        // Start pairs Powerups[i] with SpawnPoints[i], which puts Nitro at (5, 0, 0) and Shield at
        // (-5, 0, 0); SpawnPoints needs at least as many entries.
        powerupSpawner.Powerups = new Powerup[] { Powerup<NitroPowerup>("Nitro"), shield };
        powerupSpawner.SpawnPoints = new[] { new Vector3(5, 0, 0), new Vector3(-5, 0, 0) }.Select(position =>
        {
            var point = new GameObject("SpawnPoint").transform;
            point.position = position;
            return point;
        }).ToArray();
        spawner.SetActive(true);

        var barrel = Inactive("Barrel");
        // The barrel stands 4 units from the tank at the origin, which is inside the explosion
        // radius of 10.
        barrel.transform.position = new Vector3(0, 0, 4);
        barrel.AddComponent<BoxCollider>();
        barrel.AddComponent<PhotonView>();
        var outline = new GameObject("Outline").AddComponent<MeshRenderer>();
        // The outline starts hidden; DamageOutlineFlash shows it for FlashTime, which is 0.1 s by
        // default.
        outline.enabled = false;
        outline.transform.parent = barrel.transform;
        var flash = barrel.AddComponent<DamageOutlineFlash>();
        flash.OutlineRenderer = outline;
        scene.Barrel = barrel.AddComponent<ExplosionObjectBullet>();
        scene.Barrel.Health = 2;
        scene.Barrel.ExplosionDamage = 50;
        scene.Barrel.ExplosionRadius = 10;
        // GetMask returns the bit of the layer that AddPlayer gives to tanks.
        scene.Barrel.PhysicsMask = LayerMask.GetMask("Players");
        scene.Barrel.DamageOutline = flash;
        barrel.SetActive(true);
        return scene;
    }

    /// <summary>
    /// An inactive player tank with its turret and its collider on the "Players" layer.
    /// </summary>
    public static Player AddPlayer(string name, Vector3 position)
    {
        // The tank is left inactive so that callers can add components and set fields before it
        // wakes.
        var tank = Inactive(name);
        tank.layer = LayerMask.NameToLayer("Players");
        tank.transform.position = position;
        tank.AddComponent<BoxCollider>();
        var player = tank.AddComponent<Player>();
        player.Health = 100;
        player.NitroTime = 3f;
        player.Turret = new GameObject("Turret").transform;
        player.Turret.parent = tank.transform;
        // The turret sits one unit above the tank, and ShootToPoint measures its angles from this
        // point.
        player.Turret.position = position + Vector3.up;
        return player;
    }

    /// <summary>
    /// One frame with these touches.
    /// </summary>
    public static void Play(float deltaTime, params Touch[] touches)
    {
        Input.SetTouches(touches);
        EngineLoop.Step(deltaTime);
    }

    public void Print(string moment)
    {
        // An empty text stands for completion because UIGame.Update writes "" only once the
        // tutorial is complete.
        var tutorial = TutorialText.text == "" ? "tutorial complete" : "tutorial says \"" + TutorialText.text + "\"";
        Console.WriteLine(moment + ": turret at " + Player.Turret.rotation.eulerAngles.y.ToString("F1") + " degrees, " + tutorial);
    }

    /// <summary>
    /// Awake and Start of components added to an inactive object wait until that object is
    /// activated.
    /// </summary>
    private static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// The powerup prefab stays inactive; its audio source sits on the prefab, and its collection
    /// effect is a separate inactive object.
    /// </summary>
    private static T Powerup<T>(string name) where T : Powerup
    {
        var prefab = Inactive(name);
        var powerup = prefab.AddComponent<T>();
        powerup.Audio = prefab.AddComponent<AudioSource>();
        powerup.UseClip = new AudioClip { name = name + "Use" };
        powerup.CollectionEffect = Inactive(name + "Collected");
        return powerup;
    }
}
