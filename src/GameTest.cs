using UnityEngine;

/// <summary>
/// Starts a game as soon as the scene loads, with no start screen.
/// </summary>
public class GameTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GameScript gameScript = gameObject.GetComponent<GameScript>();
        gameScript.startNewGame();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
