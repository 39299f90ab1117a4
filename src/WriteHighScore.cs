/*
 * Appends the saved high score to this object's UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class WriteHighScore : MonoBehaviour {
    Text text;
    public void HandleWriteHighScore()
    {
        text = GetComponent<Text>();
        // This reads 0 if "highscore" was never saved.
        int value = PlayerPrefs.GetInt("highscore", 0);
        // += adds the number again on every call.
        text.text += value;
    }
}
