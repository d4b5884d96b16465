/*
 * Plays the floor-reached effect: StartTopAnim, called by Char on a counted floor line, starts
 * LineAnim on Line and CircleAnim on Circle, leaving Text untouched.
 */
using UnityEngine;

public class TopFloor : MonoBehaviour {

    public GameObject Line;
    public GameObject Circle;
    public GameObject Text;
	
	void Start () {
		
	}

    public void StartTopAnim() {
        Animator anim = Line.GetComponent<Animator>();
        anim.Play("LineAnim");

        Animator anim_round = Circle.GetComponent<Animator>();
        anim_round.Play("CircleAnim");
    }
	
	void Update () {
		
	}
}
