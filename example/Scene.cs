/*
 * Builds a small playable scene on the engine classes, drives it frame by frame, and records what
 * happens. The constructor resets the engine, makes every object with its values, and wires the
 * UnityEvents to one another and, through Note, to the event log. Step feeds one frame of input to
 * Engine.Frame. After the frame it logs each watched sound source that started and any change of
 * the mixer's current snapshot, each with the frame number. Place adds trigger boxes, and Touch
 * records their tag for the collision-sound listeners. State sums up the end of the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the part of the game's scene and of the engine: builds the objects with their values, wires
/// their events, and runs frames from the player's input, noting each event with its frame.
/// </summary>
public class Scene
{
    public const int GroundLayer = 8;

    public readonly List<string> events = new List<string>();
    public readonly Dictionary<string, int> counts = new Dictionary<string, int>();
    public readonly Dictionary<string, AudioSource> sounds = new Dictionary<string, AudioSource>();
    public readonly AudioMixer mixer = new AudioMixer();
    public readonly GameObject player, label, trail;
    public readonly GameObject[] fireworks;
    public readonly Player runner;
    public readonly Controller2D controller;
    public readonly PlayerCollisions collisions;
    public readonly PlayerDeath death;
    public readonly PathCreator path;
    public readonly LinesHandler lines;
    public readonly MouseController mouse;
    public readonly SoundManager sound;
    public readonly MusicSoundManager music;
    public readonly ScoreManager score;
    public Action<string> print = line => { };
    public float mouseY = 150;
    string touchedTag;
    AudioMixerSnapshot heard;

    public Scene()
    {
        // This must run before any object is made, because it clears the engine's static lists and
        // objects made earlier would drop out of the frame loop. PlayerPrefs and
        // ScoreManager.score are not reset here, so the stored best carries over through the prefs
        // file.
        Engine.Reset();
        Screen.width = 800;
        Screen.height = 600;
        GameObject camera = Make("Main Camera", 0, 0, 1, 1);
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 6;

        player = Make("Player", 0, 0, 1, 1.2f);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<BoxCollider2D>();
        controller = player.AddComponent<Controller2D>();
        // Bit 8, value 256, is the layer given only to the start ground and the path prefab, so
        // those are what the controller's rays are cast against.
        controller.collisionMask = 1 << GroundLayer;
        runner = player.AddComponent<Player>();
        runner.jumpHeight = 4;
        runner.timeToJumpApex = 0.4f;
        runner.accelerationTimeAirborne = 0.2f;
        runner.accelerationTimeGrounded = 0.1f;
        trail = Make("Star Trail", 0, 0, 1, 1);
        runner.jumpStarTrail = trail;
        trail.AddComponent<ParticleSystem>();
        trail.AddComponent<FollowPlayer>().player = player;
        // Assets are kept out of the scene list, so this prefab gets no Awake, Start or Update and
        // its collider takes part in no contacts until Instantiate clones it.
        GameObject stars = Engine.Asset("Stars On Landing");
        stars.AddComponent<ParticleSystem>();
        runner.starsOnLanding = stars;
        fireworks = new[] { Make("Fireworks", -3, 4, 1, 1), Make("Fireworks", 3, 4, 1, 1) };
        foreach (GameObject f in fireworks) f.AddComponent<ParticleSystem>();
        runner.newHighScoreFireworks = fireworks;
        // Touch is added before PlayerCollisions, and GameObject.Send calls behaviours in
        // component order. So touchedTag already holds the new tag when PlayerCollisions handles
        // the same contact.
        player.AddComponent<Touch>().seen = tag => touchedTag = tag;
        collisions = player.AddComponent<PlayerCollisions>();
        collisions.energyParticlesCreator = Engine.Asset("Energy Particles");
        collisions.energyParticlesCreator.AddComponent<ParticleSystem>();
        death = player.AddComponent<PlayerDeath>();
        death.timeToFall = 1;
        death.placeToFall = -8;

        GameObject ground = Make("Start Ground", 5, -3.5f, 20, 1);
        ground.layer = GroundLayer;
        ground.AddComponent<BoxCollider2D>();
        // Instantiate copies tag and layer to every clone. State counts only the clones, because
        // this asset is not in the scene.
        GameObject piece = Engine.Asset("Path");
        piece.tag = "Path";
        piece.layer = GroundLayer;
        piece.AddComponent<BoxCollider2D>();

        mouse = Make("Mouse", 0, 0, 1, 1).AddComponent<MouseController>();
        path = Make("Path Creator", 0, 0, 1, 1).AddComponent<PathCreator>();
        path.PathPrefab = piece.transform;
        path.planeWidth = 0.3f;
        path.interval = 0.05f;
        path.player = player;
        GameObject preview = Make("Lines", 0, 0, 1, 1);
        preview.AddComponent<LineRenderer>();
        lines = preview.AddComponent<LinesHandler>();
        lines.player = player;

        GameObject soundObject = Make("Sound Manager", 0, 0, 1, 1);
        sound = soundObject.AddComponent<SoundManager>();
        GameObject musicObject = Make("Music Sound Manager", 0, 0, 1, 1);
        music = musicObject.AddComponent<MusicSoundManager>();
        // The sound manager's sources go into sounds, which Step watches. The music manager's go
        // into a dictionary that is thrown away, so music shows only through mixer snapshots.
        Sources(sound, soundObject, sounds);
        Sources(music, musicObject, new Dictionary<string, AudioSource>());
        // Each AudioMixerSnapshot field gets a snapshot named after the field on the one shared
        // mixer, so a transition is logged as "music" followed by that field name.
        foreach (FieldInfo f in typeof(MusicSoundManager).GetFields().Where(f => f.FieldType == typeof(AudioMixerSnapshot)))
        {
            f.SetValue(music, new AudioMixerSnapshot { name = f.Name, audioMixer = mixer });
        }
        music.transitionScene = music.transitionMainToFail = music.transitionFailToMain = music.transitionIntoPlay = 1;
        music.transitionQuietToOpening = 2;
        music.switchMainSolo = 0.5f;

        label = Make("Best Score", 0, 5, 1, 1);
        label.AddComponent<Text>().text = "Best: ";
        WriteHighScore writer = label.AddComponent<WriteHighScore>();
        score = Make("Score Manager", 0, 0, 1, 1).AddComponent<ScoreManager>();

        // UnityEvent calls listeners in the order they were added, so the path creator handles
        // each press and release before the runner does.
        mouse.onPlayerMousePressed.AddListener(path.HandlePlayerMousePressed);
        mouse.onPlayerMousePressed.AddListener(runner.HandlePlayerMousePressed);
        mouse.onPlayerMouseReleased.AddListener(path.HandlePlayerMouseRleased);
        mouse.onPlayerMouseReleased.AddListener(runner.HandlePlayerMouseRleased);
        path.OnPathCreate.AddListener(sound.HandleCreateIce);
        runner.OnPlayerJump.AddListener(sound.HandlePlayerJump);
        runner.OnPlayerLands.AddListener(sound.HandlePlayerLands);
        runner.OnSetHighScore.AddListener(writer.HandleWriteHighScore);
        runner.OnHideHighScoreText.AddListener(() => label.SetActive(false));
        // Hitting an obstacle and being caught by the chasing circle go through the same six
        // handlers in this order, so ScoreManager saves the best score before sound and music
        // react.
        foreach (UnityEvent end in new[] { collisions.OnCollisionWithObstacle, collisions.OnCollisionWithChasingCircle })
        {
            end.AddListener(runner.HandlePlayerCollisionWithObstacle);
            end.AddListener(death.HandlePlayerCollisionWithObstacle);
            end.AddListener(path.OnPlayerCollisionWithObstacle);
            end.AddListener(score.HandlePlayerCollisionWithObstacle);
            end.AddListener(sound.HandleDeath);
            end.AddListener(music.HandleSwitchMainToFail);
        }
        // Every other UnityEvent of PlayerCollisions plays a collision sound picked by parsing the
        // last touched tag as a Utilities.eTags name. A tag given to Place must be such a name, or
        // Enum.Parse throws when the event is raised.
        foreach (FieldInfo f in typeof(PlayerCollisions).GetFields().Where(f => f.FieldType == typeof(UnityEvent)))
        {
            var raised = (UnityEvent)f.GetValue(collisions);
            if (raised != collisions.OnCollisionWithObstacle && raised != collisions.OnCollisionWithChasingCircle)
            {
                raised.AddListener(() => sound.handleCollision((int)Enum.Parse<Utilities.eTags>(touchedTag)));
            }
        }
        // Note runs after all the game wiring, so on each event the log entry follows the game's
        // own handlers.
        foreach (Component c in new Component[] { runner, collisions, path, mouse })
        {
            Note(c);
        }

        Utilities.init();
        music.RestartMusicTracks();
        music.HandleSwitchQuietToMain();
    }

    static GameObject Make(string name, float x, float y, float width, float height)
    {
        var o = new GameObject(name);
        o.transform.position = new Vector3(x, y, 0);
        o.transform.localScale = new Vector3(width, height, 1);
        return o;
    }

    /// <summary>One AudioSource for each of the manager's fields, kept by the field's name.</summary>
    static void Sources(Component manager, GameObject owner, Dictionary<string, AudioSource> byName)
    {
        // Fields are matched by exact type. Each gets a new source on owner, stored both in the
        // field and in byName under the field's name.
        foreach (FieldInfo f in manager.GetType().GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            f.SetValue(manager, byName[f.Name] = owner.AddComponent<AudioSource>());
        }
    }

    /// <summary>Notes each of the component's events when raised; the energy events are only counted.</summary>
    void Note(Component c)
    {
        foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.FieldType == typeof(UnityEvent)))
        {
            string name = c.GetType().Name + "." + f.Name;
            // PathCreator's energy events are only counted. Their keys start at zero here because
            // State reads two of them with the indexer, which throws on a missing key.
            bool counted = c is PathCreator && name.Contains("Energy");
            if (counted) counts[name] = 0;
            ((UnityEvent)f.GetValue(c)).AddListener(counted ? () => counts[name]++ : () => Log(name));
        }
    }

    /// <summary>
    /// Time.frameCount rises at the start of Engine.Frame, so anything raised in frame N, and the
    /// sounds Step finds after it, are all labelled N, starting at 1.
    /// </summary>
    void Log(string what)
    {
        events.Add(what);
        print("frame " + Time.frameCount + ": " + what);
    }

    /// <summary>One frame with the button held or not at the mouse's height in pixels.</summary>
    public void Step(bool held, bool escape = false)
    {
        // The mouse sits at x = 400, the middle of the 800-pixel screen, and at mouseY. Escape
        // lasts this frame only, since Input.EndFrame clears the keys.
        Input.Set(held, new Vector3(Screen.width / 2, mouseY, 0), escape ? new[] { KeyCode.Escape } : new KeyCode[0]);
        Engine.Frame();
        // A sound is a short clip here: it is heard on the frame it starts.
        foreach (KeyValuePair<string, AudioSource> s in sounds.Where(s => s.Value.isPlaying))
        {
            // Stopping right after logging means a source is logged once, on the frame it starts.
            Log("sound " + s.Key);
            s.Value.Stop();
        }
        // Snapshots are compared by reference. heard starts null, so the first Step logs whatever
        // snapshot the constructor's music calls left current, if any.
        if (mixer.current != heard)
        {
            heard = mixer.current;
            Log("music " + heard.name);
        }
    }

    public void Run(int frames, bool held = false)
    {
        for (int i = 0; i < frames; i++) Step(held);
    }

    /// <summary>
    /// mouseY keeps this height afterwards. After "hold 200 30", a following "run" releases the
    /// button at y = 200 on its first frame.
    /// </summary>
    public void Hold(float y, int frames)
    {
        mouseY = y;
        Run(frames, true);
    }

    /// <summary>A trigger box tagged tag, as the game's pickups and hazards are.</summary>
    public GameObject Place(string tag, float x, float y)
    {
        // This is a 1 by 1 trigger. Contacts sends OnTriggerEnter2D on the first frame the
        // player's collider overlaps it, and not again while the overlap lasts.
        GameObject o = Make(tag, x, y, 1, 1);
        o.tag = tag;
        o.AddComponent<BoxCollider2D>().isTrigger = true;
        return o;
    }

    /// <summary>
    /// Path pieces are counted among scene objects tagged Path, which leaves out the prefab asset.
    /// The best score reads as 0 when none is stored.
    /// </summary>
    public string State()
    {
        Vector3 p = player.transform.position;
        return string.Format(CultureInfo.InvariantCulture,
            "player at ({0:0.00}, {1:0.00}); score {2}; stored best {3}; path pieces {4}; preview vertices {5}; energy drained {6}, refilled {7}; label \"{8}\" {9}",
            p.x, p.y, ScoreManager.score, PlayerPrefs.GetInt("highscore", 0), GameObject.FindGameObjectsWithTag("Path").Length,
            lines.GetComponent<LineRenderer>().positionCount,
            counts["PathCreator.onDecreaseEnergyForPathCreation"], counts["PathCreator.onIncreaseEnergyWhenPathIsNotCreated"],
            label.GetComponent<Text>().text, label.activeSelf ? "shown" : "hidden");
    }

    /// <summary>Tells which tag the player last touched, before PlayerCollisions handles it.</summary>
    class Touch : MonoBehaviour
    {
        public Action<string> seen;

        void OnTriggerEnter2D(Collider2D other) => seen(other.gameObject.tag);
    }
}
