/*
 * Tests that drive a whole scene frame by frame through Scene's Run, Hold, Step and Place, then
 * check the outcome through recorded event names, tagged objects, the static score and flags, and
 * stored preferences. Each test instance gets its scene from Fresh, which first gives PlayerPrefs
 * a new temporary file and clears the sound and music instances and the score. Several tests call
 * Fresh again midway to check a second run under different stored preferences.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on a fresh scene built as the start builds it, with its own stored preferences.</summary>
public class GameTests : System.IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this initializer builds a separate scene
    /// every time.
    /// </summary>
    Scene s = Fresh();

    /// <summary>
    /// Deletes only the file PlayerPrefs.path names when the test ends; after a mid-test Fresh,
    /// that is the newest one.
    /// </summary>
    public void Dispose() => File.Delete(PlayerPrefs.path);

    /// <summary>
    /// The path and the statics are reset before new Scene(), so the scene's construction already
    /// sees empty preferences, no manager instances and a zero score.
    /// </summary>
    static Scene Fresh()
    {
        PlayerPrefs.path = Path.GetTempFileName();
        SoundManager.instance = null;
        MusicSoundManager.instance = null;
        ScoreManager.score = 0;
        return new Scene();
    }

    /// <summary>
    /// Counts exact matches in the event log, so a repeated event counts once for each time it was
    /// logged; s.counts is a separate tally keyed by name.
    /// </summary>
    int Count(string what) => s.events.Count(e => e == what);

    /// <summary>
    /// Returns an empty array when no Path pieces exist, which the tests use to show that no path
    /// was drawn.
    /// </summary>
    static float[] PieceHeights() => GameObject.FindGameObjectsWithTag("Path").Select(p => p.transform.position.y).ToArray();

    Vector3 Position => s.player.transform.position;

    /// <summary>Runs on the ground, draws a level path, then a rising one, holding the button for climbFrames.</summary>
    void Climb(int climbFrames)
    {
        s.Run(40);
        s.Hold(142.5f, 30);
        s.Hold(250, climbFrames);
    }

    [Fact]
    public void HoldingTheButtonLaysPiecesAheadOnceAStroke()
    {
        s.Run(20);
        s.Hold(142.5f, 30);
        // Thirty frames of one held press raise the creation event only once.
        Assert.Equal(1, Count("PathCreator.OnPathCreate"));
        Assert.Equal(1, Count("sound soundIceStart"));
        Assert.Equal(9, PieceHeights().Length);
        Assert.All(PieceHeights(), y => Assert.Equal(-3.15f, y, 3));
        // The energy cost was tallied ten times during the hold and stays at ten after 60 released
        // frames, while the refill was tallied twice.
        Assert.Equal(10, s.counts["PathCreator.onDecreaseEnergyForPathCreation"]);
        s.Run(60);
        Assert.Equal(2, s.counts["PathCreator.onIncreaseEnergyWhenPathIsNotCreated"]);
        Assert.Equal(10, s.counts["PathCreator.onDecreaseEnergyForPathCreation"]);
    }

    [Fact]
    public void PathPiecesStayBetweenTheBordersAndStepAtMostTwo()
    {
        s.Hold(0, 4);
        s.Hold(599, 12);
        // Sorting by x lets the expected heights be read from left to right.
        float[] centres = GameObject.FindGameObjectsWithTag("Path").OrderBy(p => p.transform.position.x).Select(p => p.transform.position.y).ToArray();
        // The gaps between neighbours are 1, 2, 2 and 1.25, so no step is larger than 2, even
        // though the press jumped from pixel 0 to pixel 599.
        Assert.Equal(new[] { -5.7f, -4.7f, -2.7f, -0.7f, 0.55f }, centres.Select(y => (float)System.Math.Round(y, 2)));
    }

    [Fact]
    public void PreviewLineGrowsWhileHeldAndTheNextPressClearsIt()
    {
        LineRenderer line = s.lines.GetComponent<LineRenderer>();
        s.Hold(150, 10);
        // After ten held frames the line has nine points, and the last one is three units ahead of
        // the runner at height -3.2.
        Assert.Equal(9, line.positionCount);
        Assert.Equal(-3.2f, line.GetPosition(8).y, 3);
        Assert.Equal(Position.x + 3, line.GetPosition(8).x, 3);
        s.Run(5);
        Assert.Equal(9, line.positionCount);
        // Five frames without a press leave the line as it was; only a new press resets it to zero
        // points.
        s.Hold(150, 1);
        Assert.Equal(0, line.positionCount);
    }

    [Fact]
    public void PreviewLineIsThinnerNearTheTopInHalfUnitBands()
    {
        LineRenderer line = s.lines.GetComponent<LineRenderer>();
        // Starts with one press at 345, which the mapping below places at height 0.9, above the
        // border.
        s.Hold(345, 1);
        // The top border is 0.8: heights at and above it, then one band lower each half unit.
        foreach ((float y, float width) in new[] { (0.8f, 0.2f), (0.5f, 0.3f), (0.1f, 0.4f), (-0.4f, 0.5f), (-0.9f, 0.6f), (-1.5f, 0.7f) })
        {
            // Maps height y to the press value (y + 6) * 50, so 0.8 gives 340. The samples are
            // 0.3, 0.7, 1.2, 1.7 and 2.3 below the border, one in each band, and each band down
            // adds 0.1 to the width.
            s.Hold((y + 6) * 50, 1);
            // The comparison is exact, so the widths must come out as these exact float values.
            Assert.Equal(width, line.endWidth);
        }
    }

    [Fact]
    public void RunnerFallsOntoTheGroundAndRunsOnAndUpThePath()
    {
        s.Run(40);
        // After 40 frames the runner rests on the ground at -2.4 and the controller reports
        // contact below.
        Assert.Equal(-2.4f, Position.y, 2);
        Assert.True(s.controller.collisions.below);
        s.Hold(142.5f, 30);
        Assert.True(Position.x > 15, "past the start ground's end");
        Assert.Equal(-2.4f, Position.y, 1);
        // Holding higher for 20 frames lifts the runner from -2.4 to about -0.25.
        s.Hold(250, 20);
        Assert.InRange(Position.y, -0.26f, -0.24f);
    }

    [Fact]
    public void ReleasingOnASteepSlopeJumpsAndTheLandingSpawnsStars()
    {
        Climb(8);
        // A short climb of eight frames followed by a release is enough for a jump within four
        // frames.
        s.Run(4);
        Assert.Equal(1, Count("Player.OnPlayerJump"));
        Assert.Equal(1, Count("sound soundJump"));
        // The trail emits while the runner is in the air and stops once the landing is recorded.
        Assert.True(s.trail.GetComponent<ParticleSystem>().emission.enabled);
        s.Hold(200, 10);
        Assert.Equal(1, Count("Player.OnPlayerLands"));
        Assert.Equal(1, Count("sound soundLand"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Stars On Landing(Clone)");
        Assert.False(s.trail.GetComponent<ParticleSystem>().emission.enabled);
    }

    [Fact]
    public void NoJumpWhileTheButtonIsHeldOrOnAGentleSlope()
    {
        // Holding for the whole climb produces no jump, even on the steep part.
        Climb(20);
        Assert.Equal(0, Count("Player.OnPlayerJump"));

        s = Fresh();
        s.Run(40);
        s.Hold(142.5f, 30);
        // Pressing at 147.5 rather than 142.5 makes a rise too shallow to trigger a jump.
        s.Hold(147.5f, 3);
        bool climbedGently = false;
        // Steps one frame at a time so the slope state can be sampled on every frame.
        for (int i = 0; i < 15; i++)
        {
            s.Step(false);
            climbedGently |= s.controller.collisions.climbingSlope && s.controller.collisions.slopeAngle < 10;
        }
        Assert.True(climbedGently);
        Assert.Equal(0, Count("Player.OnPlayerJump"));
    }

    [Fact]
    public void ScoreGrowsByTenEachWholeUnitAndPassingTheBestCelebratesOnce()
    {
        // With a stored best of 50, the score of 20 after twenty frames does not pass it, but the
        // later score does, and the celebration fires only once.
        PlayerPrefs.SetInt("highscore", 50);
        PlayerPrefs.SetInt("playFirstTime", 0);
        s.Run(20);
        Assert.Equal(20, ScoreManager.score);
        Assert.Equal(0, Count("Player.OnNewHighScore"));
        s.Run(40);
        // The score is ten for each whole unit of x the runner has reached.
        Assert.Equal(10 * (int)Position.x, ScoreManager.score);
        Assert.Equal(1, Count("Player.OnNewHighScore"));
        Assert.All(s.fireworks, f => Assert.True(f.GetComponent<ParticleSystem>().isPlaying && f.GetComponent<ParticleSystem>().emission.enabled));
    }

    [Fact]
    public void ScoreStepsOnceAFrameFromTheLastWholeUnitScored()
    {
        s.Run(1);
        // Moving the runner from near the start to 5.5 gives 10, not 50, because the score
        // advances by only one step per frame.
        s.player.transform.position = new Vector3(5.5f, 0, 0);
        s.Run(1);
        Assert.Equal(10, ScoreManager.score);
        Assert.Equal(10, ScoreManager.score);
        // At 6.05 the next frame adds one more step, so the score becomes 20.
        s.player.transform.position = new Vector3(6.05f, 0, 0);
        s.Run(1);
        Assert.Equal(20, ScoreManager.score);
    }

    [Fact]
    public void TouchingACrystalRaisesItsEventAndTakesItAway()
    {
        s.Run(20);
        // The crystal sits on the ground line at x = 6, where the runner will reach it.
        s.Place("SmallEnergy", 6, -2.4f);
        s.Run(15);
        Assert.Equal(1, Count("PlayerCollisions.OnCollideWithSmallCrystal"));
        // Exactly one energy sound plays, whatever its size suffix.
        Assert.Single(s.events, e => e.StartsWith("sound soundEnergy"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("SmallEnergy"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "Energy Particles(Clone)");
    }

    [Fact]
    public void ShieldGuardsAgainstEveryHazardAndSafeEnergyOnlyAgainstEnergy()
    {
        s.Run(20);
        Utilities.SHIELD = true;
        s.Place("BadEnergy", 5, -2.4f);
        s.Place("ChasingCircle", 7, -2.4f);
        s.Place("Obstacle", 9, -2.4f);
        s.Run(25);
        // With the shield on, all three hazards raise the shielded event, but only the bad energy
        // is removed.
        Assert.Equal(3, Count("PlayerCollisions.OnCollisionWithBadWithShield"));
        Assert.Empty(GameObject.FindGameObjectsWithTag("BadEnergy"));
        Assert.Single(GameObject.FindGameObjectsWithTag("ChasingCircle"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Obstacle"));

        Utilities.SHIELD = false;
        Utilities.SAFE_ENERGY = true;
        s.Place("EnergyDeplete", Position.x + 2, -2.4f);
        s.Place("ChasingCircle", Position.x + 4, -2.4f);
        s.Run(15);
        // With safe energy alone, the energy drain counts as shielded (three becomes four), while
        // the chasing circle still hits.
        Assert.Equal(4, Count("PlayerCollisions.OnCollisionWithBadWithShield"));
        Assert.Equal(0, Count("PlayerCollisions.OnCollideWithEnergyDeplete"));
        Assert.Equal(1, Count("PlayerCollisions.OnCollisionWithChasingCircle"));
    }

    [Fact]
    public void AnObstacleEndsTheRunAndStoresTheBest()
    {
        s.Run(20);
        s.Place("Obstacle", 6, -2.4f);
        s.Run(15);
        Assert.Equal(1, Count("PlayerCollisions.OnCollisionWithObstacle"));
        Assert.Equal(1, Count("sound soundDeath"));
        Assert.Equal("fail", s.mixer.current.name);
        // The hit turns off both mouse input and path drawing.
        Assert.False(Utilities.MOUSE_GAME_ENABLED || Utilities.CAN_CREATE_PATH);
        float x = Position.x;
        s.Run(70);
        // After the hit the runner no longer moves forward and falls to between -8 and -7.8.
        Assert.Equal(x, Position.x, 2);
        Assert.InRange(Position.y, -8, -7.8f);
        s.Hold(200, 10);
        Assert.Empty(PieceHeights());
        // The final score is saved as the best score, and the first-play flag is saved as 0.
        Assert.Equal(ScoreManager.score, PlayerPrefs.GetInt("highscore", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("playFirstTime", 1));
    }

    [Fact]
    public void AHigherStoredBestIsKept()
    {
        PlayerPrefs.SetInt("highscore", 1000);
        ScoreManager.score = 300;
        // Calls the obstacle handler directly. A stored best of 1000 beats a score of 300 and is
        // left as it is.
        s.score.HandlePlayerCollisionWithObstacle();
        Assert.Equal(1000, PlayerPrefs.GetInt("highscore", 0));
    }

    [Fact]
    public void EscapeTogglesThePause()
    {
        s.Run(20);
        // The second argument makes the step press escape, and it toggles the pause each time.
        s.Step(false, true);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Player.OnGamePause", s.events);
        float x = Position.x;
        // With timeScale at 0, ten frames do not move the runner at all.
        s.Run(10);
        Assert.Equal(x, Position.x);
        s.Step(false, true);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Player.OnDisablePause", s.events);
        s.Run(1);
        Assert.True(Position.x > x);
    }

    [Fact]
    public void BestScoreLabelIsHiddenOnTheFirstPlayAndShowsTheBestLater()
    {
        // With no keys in the fresh preferences file, the best-score label stays hidden.
        s.Run(1);
        Assert.False(s.label.activeSelf);

        s = Fresh();
        PlayerPrefs.SetInt("highscore", 120);
        PlayerPrefs.SetInt("playFirstTime", 0);
        s.Run(1);
        Assert.True(s.label.activeSelf);
        Assert.Equal("Best: 120", s.label.GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void PickupsPlayTheirSoundsAndAnUnmatchedValuePlaysNone()
    {
        s.Run(20);
        s.Place("BadEnergy", 5, -2.4f);
        s.Place("MediumEnergy", 7, -2.4f);
        s.Run(20);
        Assert.Equal(1, Count("PlayerCollisions.OnCollideWithMediumCrystal"));
        // The medium crystal plays the large energy sound, and the bad energy adds no sound at
        // all.
        Assert.Equal(new[] { "sound soundEnergyLarge" }, s.events.Where(e => e.StartsWith("sound")));
    }

    [Fact]
    public void ASecondSoundOrMusicManagerDestroysItsOwnObject()
    {
        // These managers are added after the scene's own, so the scene's remain the instances and
        // the extra objects are destroyed within one frame.
        var extra = new GameObject("Extra") { tag = "Extra" };
        extra.AddComponent<SoundManager>();
        var extraMusic = new GameObject("Extra Music") { tag = "Extra" };
        extraMusic.AddComponent<MusicSoundManager>();
        s.Run(1);
        Assert.Same(s.sound, SoundManager.instance);
        Assert.Same(s.music, MusicSoundManager.instance);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Extra"));
    }

    [Fact]
    public void MusicRestartsItsTracksAndFollowsTheRun()
    {
        s.Run(1);
        Assert.Equal("main", s.mixer.current.name);
        Assert.True(s.music.musicOpeningLoop.isPlaying && s.music.musicSoloFailLoop.isPlaying);
        // On a first run the transition value is 2, and "opened" is stored so that later runs
        // start at 0.
        Assert.Equal(2, s.music.transitionQuietToOpening);
        Assert.Equal(1, PlayerPrefs.GetInt("opened", 0));
        s.music.HandleSwitchMainToFail();
        Assert.Equal("fail", s.mixer.current.name);

        s = Fresh();
        PlayerPrefs.SetInt("opened", 1);
        // With playingSolo stored, the fail and main switches use the solo snapshots.
        PlayerPrefs.SetInt("playingSolo", 1);
        s.Run(1);
        Assert.Equal(0, s.music.transitionQuietToOpening);
        s.music.HandleSwitchMainToFail();
        Assert.Equal("failSolo", s.mixer.current.name);
        s.music.HandleSwitchFailToMain();
        Assert.Equal("mainSolo", s.mixer.current.name);
    }

    [Fact]
    public void FollowerStaysBelowThePlayer()
    {
        s.Run(30);
        Vector3 f = s.trail.transform.position;
        Assert.Equal(Position.x, f.x);
        // The follower shares the runner's x and stays 0.9 below it.
        Assert.Equal(Position.y - 0.9f, f.y, 4);
    }

    [Fact]
    public void MouseIsIgnoredWhileTheGameDisablesIt()
    {
        // Disabling the mouse before pressing means no press event is raised and no pieces are
        // laid.
        Utilities.MOUSE_GAME_ENABLED = false;
        s.Hold(150, 20);
        Assert.Equal(0, Count("MouseController.onPlayerMousePressed"));
        Assert.Empty(PieceHeights());
    }

    [Fact]
    public void ANewRunResetsThePatternsAndFlags()
    {
        Utilities.patternsEasy.Add(new string[1, 1]);
        Utilities.MOUSE_GAME_ENABLED = Utilities.CAN_CREATE_PATH = false;
        Utilities.IS_GAME_PAUSED = Utilities.SHIELD = Utilities.SNOWBALL_EXISTS = true;
        // Fresh does not touch these Utilities values itself, so building the new scene is what
        // restores them.
        s = Fresh();
        Assert.Empty(Utilities.patternsEasy);
        Assert.True(Utilities.MOUSE_GAME_ENABLED && Utilities.CAN_CREATE_PATH);
        Assert.False(Utilities.IS_GAME_PAUSED || Utilities.SHIELD || Utilities.SNOWBALL_EXISTS);
    }
}
