/*
 * Runs an auto-running character that accelerates toward moveSpeed under gravity and jumps on its
 * own when grounded on a slope steeper than degreeToJump while canJump is set. Start derives
 * gravity and jump speed from jump height and apex time, mutes every particle emission and reads
 * the saved high score. Each Update handles the Escape pause toggle, resolves jumping or landing,
 * smooths the horizontal speed, adds gravity, moves through Controller2D and then scores. The
 * mouse handlers set canJump, and the obstacle handler halts motion.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Controller2D))]
public class Player : MonoBehaviour
{

    public float moveSpeed = Utilities.PLAYER_MOVE_SPEED;
    public GameObject jumpStarTrail;
    public GameObject starsOnLanding;
    public GameObject[] newHighScoreFireworks;
    public float jumpHeight;
    public float timeToJumpApex;
    public float accelerationTimeAirborne;
    public float accelerationTimeGrounded;
    public float gravity;
    public float jumpVelocity;
    /// <summary>
    /// Kept in units per second across frames; it is scaled by Time.deltaTime only when passed to
    /// Move.
    /// </summary>
    Vector3 velocity;
    bool canJump;
    int curHighScore;
    bool newHighScore;
    float velocityXSmoothing;
    int degreeToJump = 10;
    int scoreValue = 10;
    /// <summary>
    /// Last whole x position that earned points, so score grows with distance travelled rather than
    /// with frame count.
    /// </summary>
    int previousDistanceValue = 0;
    ParticleSystem psTrail;
    ParticleSystem.EmissionModule emTrail;
    ParticleSystem[] psFireworks;
    ParticleSystem.EmissionModule[] emFireworks;

    public UnityEvent OnGamePause;
    public UnityEvent OnDisablePause;
    public UnityEvent OnHideHighScoreText;

    public UnityEvent OnSetHighScore;
    public UnityEvent OnNewHighScore;
    public UnityEvent OnPlayerJump;
    public UnityEvent OnPlayerLands;

    Controller2D controller;

    void Awake()
    {
        // Static flags outlive a scene reload, so power-up states are cleared before this run
        // starts.
        Utilities.SLOWER_TIME = false;
        Utilities.SHIELD = false;
        Utilities.SAFE_ENERGY = false;
    }

    void Start()
    {
        controller = GetComponent<Controller2D>();

        // From h = v²/(2|g|) and v = |g|·t: jumpHeight 4 and timeToJumpApex 0.4 give gravity -50
        // and jumpVelocity 20.
        gravity = -(2 * jumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        jumpVelocity = Mathf.Abs(gravity * timeToJumpApex);
        psTrail = jumpStarTrail.GetComponent<ParticleSystem>();
        emTrail = psTrail.emission;
        emTrail.enabled = false;
        psFireworks = new ParticleSystem[newHighScoreFireworks.Length];
        emFireworks = new ParticleSystem.EmissionModule[newHighScoreFireworks.Length];
        for (int i = 0; i < newHighScoreFireworks.Length; i++)
        {
            psFireworks[i] = newHighScoreFireworks[i].GetComponent<ParticleSystem>();
            emFireworks[i] = psFireworks[i].emission;
            emFireworks[i].enabled = false;
        }
        // A missing key yields 0, which CalculateScore treats as no high score to beat.
        curHighScore = PlayerPrefs.GetInt("highscore", 0);
        var playFirstTime = PlayerPrefs.GetInt("playFirstTime", 1);
        if (playFirstTime == 1)
        {
            OnHideHighScoreText.Invoke();
        }
        else
        {
            OnSetHighScore.Invoke();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("paused");
            Utilities.IS_GAME_PAUSED = !Utilities.IS_GAME_PAUSED;
            // A time scale of 0 makes Time.deltaTime 0, so movement and scoring freeze, yet Update
            // still runs and Escape can unpause.
            Time.timeScale = Utilities.IS_GAME_PAUSED ? 0 : 1;

            if (Utilities.IS_GAME_PAUSED)
            {
                OnGamePause.Invoke();
            } 
            else
            {
                OnDisablePause.Invoke();
            }
        }

        if (controller.collisions.above || controller.collisions.below)
        {
            // Without this reset, gravity would keep piling up downward speed while resting on the
            // ground or pressed against a ceiling.
            velocity.y = 0;
        }

        // Checked after the reset so the jump speed replaces the zeroed value on the same frame.
        if(CheckIfNeedsToJump())
        {
            velocity.y = jumpVelocity;
            emTrail.enabled = true;

            OnPlayerJump.Invoke();

        } else if (controller.collisions.below && emTrail.enabled)
        {
            // The trail stays on from take-off to the first grounded frame, and clearing it here
            // makes the landing effects fire once per jump.
            emTrail.enabled = false;
            Instantiate(starsOnLanding, jumpStarTrail.transform.position, Quaternion.identity);
            OnPlayerLands.Invoke();
        }
     
        var targetVelocityX = moveSpeed;
        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
        // Gravity is added even on a jump frame, so the first step of a jump already decelerates.
        velocity.y += gravity * Time.deltaTime;
        controller.Move(velocity * Time.deltaTime);

        CalculateScore();
    }

    bool CheckIfNeedsToJump()
    {
        // Jumps need ground contact, an upward slope steeper than degreeToJump, and the mouse not
        // held.
        if (controller.collisions.below && controller.collisions.climbingSlope && (controller.collisions.slopeAngle > degreeToJump && canJump))
        {
            return true;
        }
        return false;
    }

    void CalculateScore()
    {
        // With previousDistanceValue 0, x 1.3 passes because 1 < 1.3, sets it to 1 and adds 10;
        // the next award needs x above 2, and one frame gives at most one award.
        if (previousDistanceValue + 1 < transform.position.x)
        {
            previousDistanceValue = (int)transform.position.x;
            ScoreManager.score += scoreValue;
        }
        // The newHighScore latch makes this fire once per run, and a saved score of 0 skips it
        // entirely.
        if (curHighScore != 0 && !newHighScore && curHighScore < ScoreManager.score)
        {
            newHighScore = true;
            OnNewHighScore.Invoke();
            for (int i = 0; i < emFireworks.Length; i++)
            {
                psFireworks[i].Play();
                emFireworks[i].enabled = true;
            }
        }
    }

    public void HandlePlayerMousePressed()
    {
        canJump = false;
    }

    public void HandlePlayerMouseRleased()
    {
        canJump = true;
    }

    public void HandlePlayerCollisionWithObstacle()
    {
        // A zero target lets SmoothDamp bring horizontal speed to rest, and zero gravity stops
        // further vertical acceleration.
        moveSpeed = 0;
        gravity = 0;
        Utilities.MOUSE_GAME_ENABLED = false;
        Utilities.CAN_CREATE_PATH = false;
    }
}
