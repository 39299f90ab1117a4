using UnityEngine;

/// <summary>
/// Holds the run's score. When the run ends it keeps the best score and records that a run has
/// been played, for the best-score label and the new-best celebration of the next run.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static int score;

    public void HandlePlayerCollisionWithObstacle()
    {
        if (score > PlayerPrefs.GetInt("highscore", 0))
        {
            PlayerPrefs.SetInt("highscore", score);
        }
        PlayerPrefs.SetInt("playFirstTime", 0);
    }
}
