/*
 * Handles the character's 2D physics events: crossing a floor line raises activeFloor and calls
 * GameScript.nextFloor, reaching the end wall calls endGame, and the side walls set flag_way. A
 * SHA-256 digest of activeFloor is kept beside it and checked against a fresh one before a floor
 * is counted and in isPostScore, so both refuse once the two disagree.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class Char : MonoBehaviour
{
    public int activeFloor;

    public GameScript gameScript;

    public ParticleSystem jumpParticial;

    public float flag_way = 1.0F;
    public float default_vel_x = 4;
    public float default_vel_y = 4;

    /// <summary>
    /// Set in Start and after each increment, so it matches a fresh calcHashString only while
    /// activeFloor changes through this class.
    /// </summary>
    public string activeFloorHash = string.Empty;

    private string secretKey = "YOUR_SECRET_KEY";

    void Start()
    {
        activeFloorHash = calcHashString(activeFloor);
    }

    void OnTriggerEnter2D(Collider2D other)
    {

        if (other.tag == "LINE_FLOOR")
        {

            string _activeFloorHash = calcHashString(activeFloor);

            // On a mismatch the floor line is ignored and stays active.
            if (_activeFloorHash.Equals(activeFloorHash) == true)
            {
                Debug.Log("H1:" + _activeFloorHash + "  H2:" + activeFloorHash );
                TopFloor topFloor = other.GetComponent<TopFloor>();
                topFloor.StartTopAnim();

                activeFloor++;
                activeFloorHash = calcHashString(activeFloor);
                gameScript.nextFloor();
                // Hides the line so the same floor cannot be counted again.
                other.gameObject.SetActive(false);

            }
          

        }


        if (other.tag == "WALL_END")
        {
            other.gameObject.SetActive(false);
            gameScript.endGame();
        }
        
    }

    void OnCollisionEnter2D(Collision2D coll)
    {        

        if (coll.collider.tag == "WALL_L") {
            flag_way = 1.0F;
            // otherCollider is this character's own collider, so the animator taken here is the
            // character's.
            Animator anim = coll.otherCollider.gameObject.GetComponent<Animator>();
            anim.StopPlayback();
            anim.Play("walk");
        }

        if (coll.collider.tag == "WALL_R")
        {
            flag_way = -1.0F;
            Animator anim = coll.otherCollider.gameObject.GetComponent<Animator>();
            anim.StopPlayback();
            anim.Play("walk");
        }

        if (coll.collider.tag == "WALL_S")
        {
            Animator anim = coll.otherCollider.gameObject.GetComponent<Animator>();
            anim.Play("walk");
        }

        if (coll.gameObject.tag == "LINE_FLOOR" || coll.gameObject.tag == "WALL_END")
        {
            // Turns off any further contact between these two colliders.
            Physics2D.IgnoreCollision(coll.collider, coll.otherCollider, true);
        }
    }

    public bool isPostScore() {
        bool _res = false;
        string _activeFloorHash = calcHashString(activeFloor);

        if (_activeFloorHash.Equals(activeFloorHash) == true)
        {
            _res = true;

        }
        return _res;
    }

    string calcHashString(int floors)
    {
        string _res = string.Empty;

        // With key K and floor 3 the string is K333K; for floor 12 it is K121212K.
        _res = secretKey + floors + floors + floors + secretKey;

        _res = GetHash(_res);

        return _res;
    }

    private string GetHash(string usedString)
    {
        using SHA256 sha256 = SHA256.Create();

        // The key is appended once more, so floor 3 is hashed as K333KK, and the 32-byte digest
        // becomes 64 lowercase hex characters.
        byte[] buffer = Encoding.UTF8.GetBytes(usedString + secretKey);

        byte[] hash = sha256.ComputeHash(buffer);

        StringBuilder strBuilder = new StringBuilder();

        for (int i = 0; i < hash.Length; i++)
        {
            strBuilder.Append(hash[i].ToString("x2"));
        }

        return strBuilder.ToString();
    }


    void FixedUpdate()
    {

    }

    void Update()
    {

    }

}
