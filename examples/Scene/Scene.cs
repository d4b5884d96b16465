/*
 * Builds a scene for the game from plain stub objects, drives it frame by frame and answers with
 * one status line. build empties the engine, stores the prefabs the game loads as resources, wires
 * the base object's GameScript, Gradient and HomeScript to new objects and runs the first frame,
 * so build must come before run or status. run turns one typed command into a number of frames, a
 * one-frame touch, or a message sent inside a frame's event step to the current character or to
 * scene objects. status reads back the character, the tower, the camera, one building colour, the
 * score texts and which home objects are shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part and no more: builds the scene and the prefabs in their plainest working form,
/// runs frames and turns typed commands into the engine's events.
/// </summary>
public class Scene
{
    public GameObject baseObject;
    public GameScript gameScript;
    public HomeScript homeScript;
    public Gradient gradient;

    /// <summary>
    /// Builds a fresh scene, with GameTest on the base object when gameTest is set, and runs its
    /// first frame.
    /// </summary>
    public static Scene build(bool gameTest)
    {
        // Clears the scene list, resources, pending destroys, touches and time, so a second build
        // starts from nothing; without it the old scene's objects would still be in the list that
        // every frame walks.
        Engine.reset();
        // Prefabs are made first and taken out of the scene list by Engine.store, so they never
        // start or update and shown() never finds them.
        storePrefabs();

        Scene scene = new Scene();
        GameObject cameraObject = new GameObject("Main Camera");
        // The tag is what lets Camera.main find this camera.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);

        scene.baseObject = new GameObject("Base");
        GameScript game = scene.gameScript = scene.baseObject.AddComponent<GameScript>();
        Gradient gradient = scene.gradient = scene.baseObject.AddComponent<Gradient>();
        HomeScript home = scene.homeScript = scene.baseObject.AddComponent<HomeScript>();
        if (gameTest)
        {
            scene.baseObject.AddComponent<GameTest>();
        }

        GameObject mainObject = new GameObject("mainObject", typeof(RectTransform), typeof(Animator));
        mainObject.AddComponent<AnimationCallBack>().baseScript = scene.baseObject;
        game.mainCam = cameraObject.AddComponent<Camera>();
        game.mainObject = mainObject;
        // Each child is made while its parent still sits at the origin with scale 1, so SetParent
        // leaves the child's local position at zero until it is set below.
        game.mainTiles = child(mainObject, "mainTiles", typeof(SpriteRenderer));
        game.mainBgTiles = child(mainObject, "mainBgTiles");
        game.mainBg = child(mainObject, "mainBg").transform;
        // With its collider and the WALL_END tag, this object is what the end command finds while
        // mainObject is active; it sits 6 units below the tower root.
        game.bottomGameEndControl = child(mainObject, "bottomGameEndControl", typeof(Collider2D));
        game.bottomGameEndControl.tag = "WALL_END";
        game.bottomGameEndControl.transform.localPosition = new Vector3(0, -6, 0);

        gradient.background = new GameObject("background", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        gradient.build1 = new GameObject("build1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        gradient.build2 = new GameObject("build2", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        gradient.build3 = new GameObject("build3", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

        // The home screen's bottom group is the one animating in; the rest wait hidden.
        home.rightGroup = hidden("rightGroup");
        home.leftGroup = hidden("leftGroup");
        home.btnPlay = hidden("btnPlay");
        home.leftBack = hidden("leftBack");
        home.btnPlayGame = hidden("btnPlayGame");
        home.scoreText = new GameObject("scoreText", typeof(Text)).GetComponent<Text>();
        home.bestScoreText = new GameObject("bestScoreText", typeof(Text)).GetComponent<Text>();
        home.leaderboardID = "floors";

        // This frame runs Start and then Update on every active, enabled behaviour, including
        // GameTest when it was added.
        Engine.frame();
        return scene;
    }

    static void storePrefabs()
    {
        // Makes Char1 to Char3; each Char's jumpParticial points at the prefab's own jumpParticle
        // child, which Instantiate remaps to the copy's child.
        for (int i = 1; i <= 3; i++)
        {
            GameObject character = new GameObject("Char" + i, typeof(Char), typeof(Rigidbody2D), typeof(Animator), typeof(Collider2D), typeof(SpriteRenderer));
            character.GetComponent<Char>().jumpParticial = child(character, "jumpParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            Engine.store("Prefabs/Char/Char" + i, character);
        }

        GameObject floorControl = new GameObject("Top_Floor_Control", typeof(Collider2D));
        floorControl.tag = "LINE_FLOOR";
        TopFloor topFloor = floorControl.AddComponent<TopFloor>();
        topFloor.Line = child(floorControl, "Line", typeof(Animator));
        topFloor.Circle = child(floorControl, "Circle", typeof(Animator));
        topFloor.Text = child(topFloor.Circle, "Text", typeof(Text));
        Engine.store("Prefabs/Tiles/Public/Top_Floor_Control", floorControl);

        GameObject endControl = new GameObject("Game_End_Control", typeof(Collider2D));
        endControl.tag = "WALL_END";
        Engine.store("Prefabs/Tiles/Public/Game_End_Control", endControl);

        GameObject tilesCake = new GameObject("Tiles_Cake");
        // 24 indices times two variants give 48 tiles, from Tile_1_0 and Tile_1_0_h up to
        // Tile_1_23_h, each holding three tagged wall colliders, 144 in all.
        for (int i = 0; i < 24; i++)
        {
            foreach (string variant in new[] { "", "_h" })
            {
                GameObject tile = child(tilesCake, "Tile_1_" + i + variant, typeof(Tilemap));
                foreach (string side in new[] { "L", "R", "S" })
                {
                    child(tile, "Wall_" + side, typeof(Collider2D)).tag = "WALL_" + side;
                }
            }
        }
        Engine.store("Prefabs/Tiles/Tiles_Cake", tilesCake);
    }

    /// <summary>
    /// The new object joins the scene list at once, so a prefab's children must be made before
    /// Engine.store removes the whole tree.
    /// </summary>
    static GameObject child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Made at the root and inactive; Engine.frame gives an inactive object no Start or Update.
    /// </summary>
    static GameObject hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The first shown object of the scene with that tag and a collider.
    /// </summary>
    static GameObject shown(string tag)
    {
        // Scene order is creation order, so among several objects with the tag, the earliest made
        // is met; inactive objects and those under an inactive parent are skipped.
        return Engine.scene.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag && go.GetComponent<Collider2D>() != null);
    }

    /// <summary>
    /// Runs one command, each event inside one frame, and answers with the status line or with
    /// what was missing.
    /// </summary>
    public string run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return status();
        }
        // Only the second word is used; any further words are ignored.
        string arg = words.Length > 1 ? words[1] : null;
        // A destroyed character compares equal to null through Object's ==, so the null checks
        // below also catch it.
        Char character = gameScript.baseChar;
        int number;
        switch (words[0])
        {
            case "frames":
                // A missing or unreadable count gives one frame, zero or a negative count gives
                // none, and "frames 3" runs three.
                for (int i = int.TryParse(arg, out number) ? number : 1; i > 0; i--)
                {
                    Engine.frame();
                }
                break;
            case "tap":
                // One Began touch at position zero lasts exactly one frame and is cleared before
                // the next command.
                Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
                Engine.frame();
                Input.touches = new Touch[0];
                break;
            case "floor":
                GameObject floorLine = shown("LINE_FLOOR");
                if (character == null || floorLine == null)
                {
                    return "no character or no shown floor line to meet";
                }
                // The character is moved onto the line before the trigger, so the trigger's
                // receiver sees it at the line's world position.
                character.transform.position = floorLine.transform.position;
                // Goes to each component of the character's object that has a one-argument
                // OnTriggerEnter2D, between Update and OnGUI.
                Engine.frame(() => character.gameObject.SendMessage("OnTriggerEnter2D", floorLine.GetComponent<Collider2D>()));
                break;
            case "wall":
                // Without an argument the tag is WALL_, which no object has, so the reply names
                // WALL_.
                GameObject wall = shown("WALL_" + arg);
                if (character == null || wall == null)
                {
                    return "no character or no shown WALL_" + arg + " to meet";
                }
                // collider is the wall's and otherCollider the character's, so the collision's
                // gameObject is the wall.
                Collision2D collision = new Collision2D(wall.GetComponent<Collider2D>(), character.GetComponent<Collider2D>());
                Engine.frame(() => character.gameObject.SendMessage("OnCollisionEnter2D", collision));
                break;
            case "end":
                GameObject end = shown("WALL_END");
                if (character == null || end == null)
                {
                    return "no character or no shown WALL_END to meet";
                }
                Engine.frame(() => character.gameObject.SendMessage("OnTriggerEnter2D", end.GetComponent<Collider2D>()));
                break;
            default:
                // An argument that parses as an int is sent as an int, otherwise as a string.
                // "postScore 12" reaches HomeScript.postScore with 12, while "endGame 5" finds no
                // receiver, because endGame takes two arguments.
                object[] args = arg == null ? new object[0] : new object[] { int.TryParse(arg, out number) ? number : arg };
                // Searches every scene object, inactive ones included, for a MonoBehaviour with
                // that name and argument count; the list is fixed before the frame's Start and
                // Update run.
                List<GameObject> receivers = Engine.scene.Where(go => go.GetComponents<MonoBehaviour>()
                    .Any(b => Engine.receiver(b, words[0], args.Length) != null)).ToList();
                if (receivers.Count == 0)
                {
                    return "no object of the scene receives " + line;
                }
                Engine.frame(() => receivers.ForEach(go => {
                    if (args.Length == 0) go.SendMessage(words[0]); else go.SendMessage(words[0], args[0]);
                }));
                break;
        }
        return status();
    }

    public string status()
    {
        Char c = gameScript.baseChar;
        string character = "no character";
        if (c != null)
        {
            Rigidbody2D body = c.GetComponent<Rigidbody2D>();
            character = string.Format("floors {0} | velocity ({1:0.##}, {2:0.##}) gravity {3:0.##} animation {4} colour {5}",
                c.activeFloor, body.velocity.x, body.velocity.y, body.gravityScale, c.GetComponent<Animator>().stateName, hex(c.GetComponent<SpriteRenderer>().color));
        }
        HomeScript h = homeScript;
        // activeSelf is enough here because these five objects have no parent.
        string showing = string.Join(" ", new[] { h.btnPlay, h.rightGroup, h.leftGroup, h.leftBack, h.btnPlayGame }.Where(go => go.activeSelf).Select(go => go.name));
        return string.Format("{0} | tower y {1:0.##} camera y {2:0.##} | build1 {3} | score '{4}' best '{5}' | showing: {6}",
            character, gameScript.mainObject.transform.position.y, gameScript.mainCam.transform.position.y, hex(gradient.build1.color),
            h.scoreText.text, h.bestScoreText.text, showing == "" ? "-" : showing);
    }

    static string hex(Color c)
    {
        // Alpha is dropped and each channel is rounded to a byte, so (1, 0.5, 0) gives FF, 80
        // (127.5 rounds to the even 128) and 00, which is "#FF8000".
        return "#" + string.Concat(new[] { c.r, c.g, c.b }.Select(v => ((int)Math.Round(v * 255)).ToString("X2")));
    }
}
