/*
 * Forwards animation-completion notifications to the game logic: each public handler looks up
 * HomeScript and/or GameScript on the baseScript object at call time, calls the matching end or
 * start method, and then logs the handler's name. No state is kept between calls, so the order of
 * effects depends only on the order inside each handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationCallBack : MonoBehaviour {

    /// <summary>
    /// Must carry both a HomeScript and a GameScript component; GetComponent runs on every call and
    /// returns null when one is missing, so the method call that follows it then throws.
    /// </summary>
    public GameObject baseScript;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void obj_bottom_group_in_Animation_Complate() {
        HomeScript _scripts = baseScript.GetComponent<HomeScript>();
        _scripts.bottomGroupAnimationEnd();
        Debug.Log("obj_bottom_group_in_Animation_Complate");
    }

    public void obj_right_group_in_Animation_Complate()
    {
        HomeScript _scripts = baseScript.GetComponent<HomeScript>();
        _scripts.rightGroupAnimationEnd();
        Debug.Log("obj_right_group_in_Animation_Complate");
    }

    public void obj_left_group_in_Animation_Complate()
    {
        HomeScript _scripts = baseScript.GetComponent<HomeScript>();
        _scripts.leftGroupAnimationEnd();
        Debug.Log("obj_left_group_in_Animation_Complate");
    }

    /// <summary>
    /// Only 0 and 1 are acted on, and any other value just logs; with 1, HomeScript finishes its
    /// return home before GameScript.startBackGame runs.
    /// </summary>
    public void obj_left_back_in_Animation_Complate(int isback)
    {
        if (isback == 0 ) {
            HomeScript _scripts = baseScript.GetComponent<HomeScript>();
            _scripts.leftBackAnimationEnd();
        }

        if (isback == 1)
        {
            HomeScript _scripts = baseScript.GetComponent<HomeScript>();
            _scripts.leftBackAnimationEndAndHome();

            GameScript _gscripts = baseScript.GetComponent<GameScript>();
            _gscripts.startBackGame();
        }
        Debug.Log("obj_left_back_in_Animation_Complate");
    }

    public void obj_build_scale_in_Animation_Complate() {
        GameScript _gscripts = baseScript.GetComponent<GameScript>();
        _gscripts.buildScaleAnimationEnd();

        HomeScript _scripts = baseScript.GetComponent<HomeScript>();
        _scripts.buildScaleAnimationEnd();
        Debug.Log("obj_build_scale_in_Animation_Complate");
    }

    public void obj_build_scale_out_Animation_Complate() {
        GameScript _scripts = baseScript.GetComponent<GameScript>();
        _scripts.continueGameChar();
        Debug.Log("obj_build_scale_out_Animation_Complate");
    }

    /// <summary>
    /// Only logs; no script is notified.
    /// </summary>
    public void obj_build_move_in_Animation_Complate() {
        Debug.Log("obj_build_move_in_Animation_Complate");
    }

    /// <summary>
    /// Starts the new game on GameScript before HomeScript is told that the play animation ended.
    /// </summary>
    public void btn_play_fade_Out_Animation_Complate() {
        GameScript _scripts = baseScript.GetComponent<GameScript>();
        _scripts.startNewGame();

        HomeScript _hscripts = baseScript.GetComponent<HomeScript>();
        _hscripts.playAnimationEnd();

        Debug.Log("btn_play_fade_Out_Animation_Complate");
    }

    public void btn_play_game_fade_Out_Animation_Complate()
    {
        GameScript _scripts = baseScript.GetComponent<GameScript>();
        _scripts.startRetryNewGame();
        Debug.Log("btn_play_game_fade_Out_Animation_Complate");
    }
}
