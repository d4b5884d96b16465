using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home and game-over screen. It sits on the same object as GameScript and is told by
/// AnimationCallBack when each of its animations ends.
/// </summary>
public class HomeScript : MonoBehaviour
{
    public GameObject rightGroup;
    public GameObject leftGroup;
    public GameObject btnPlay;
    public GameObject leftBack;
    public GameObject btnPlayGame;

    public Text scoreText;
    public Text bestScoreText;

    public string leaderboardID;

    //////////////////////////////////////////////////////////
    /// home
    //////////////////////////////////////////////////////////

    // The home groups come in one after another: bottom, right, left, then the play button.
    public void bottomGroupAnimationEnd()
    {
        rightGroup.SetActive(true);
    }

    public void rightGroupAnimationEnd()
    {
        leftGroup.SetActive(true);
    }

    public void leftGroupAnimationEnd()
    {
        btnPlay.SetActive(true);
    }

    /// <summary>
    /// The play button has faded out and the game has started.
    /// </summary>
    public void playAnimationEnd()
    {
        btnPlay.SetActive(false);
    }

    //////////////////////////////////////////////////////////
    /// end game
    //////////////////////////////////////////////////////////

    public void endGame(int score, int best)
    {
        scoreText.text = "" + score;
        bestScoreText.text = "" + best;
    }

    /// <summary>
    /// The tower has zoomed out, so the back button comes in.
    /// </summary>
    public void buildScaleAnimationEnd()
    {
        leftBack.SetActive(true);
    }

    /// <summary>
    /// The back button is in, so the retry button shows.
    /// </summary>
    public void leftBackAnimationEnd()
    {
        btnPlayGame.SetActive(true);
    }

    public void leftBackAnimationEndAndHome()
    {
        leftBack.SetActive(false);
        btnPlayGame.SetActive(false);
        btnPlay.SetActive(true);
    }

    public void postScore(int score)
    {
        Social.ReportScore(score, leaderboardID, success => {
            Debug.Log("postScore " + score + ": " + success);
        });
    }
}
