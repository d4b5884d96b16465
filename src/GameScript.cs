using System;
using System.IO;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameScript : MonoBehaviour
{
    /// <summary>
    /// Smoothed frame time: each Update moves it 10% of the way toward the latest unscaled delta,
    /// so steady 0.02 s frames converge on 0.02.
    /// </summary>
    float deltaTime = 0.0f;

    public Char baseChar;
    public Camera mainCam;

    public float tilesHeight = 11.2f;
    public GameObject mainTiles;
    public GameObject mainBgTiles;
    public GameObject mainObject;
    public Transform mainBg;

	public GameObject bottomGameEndControl;

    /// <summary>
    /// Each entry is one tile set, an ArrayList of 24 prefabs indexed 0 to 23; Start adds only the
    /// "Tile_1_" set, so all reads use index 0. baseTilesh holds the matching "_h" variants in the
    /// same order.
    /// </summary>
    System.Collections.ArrayList baseTiles = new System.Collections.ArrayList();
	System.Collections.ArrayList baseTilesh = new System.Collections.ArrayList();
	/// <summary>
	/// Character prefabs, one of which initChar picks at random.
	/// </summary>
	System.Collections.ArrayList baseChars = new System.Collections.ArrayList();
	/// <summary>
	/// One tower floor per entry, indexed by floor number; the GameObject at index i sits at height
	/// tilesHeight * i.
	/// </summary>
	System.Collections.ArrayList allFloors = new System.Collections.ArrayList();
	GameObject baseFloorControl;
	GameObject baseGameEndControl;

    //camera
    private float camdify = 0f;

    //end game
    private bool isEndGame;
    public bool isStartGame;

    //camera animation
    private float buildGSMoveDiff = 0.6f;
    /// <summary>
    /// While set, Update holds the character at zero velocity; endGame sets it and
    /// buildScaleAnimationEnd clears it.
    /// </summary>
    private bool buildGEScaleStart;
    /// <summary>
    /// One-shot request for Update to restart the character at reduced speed after the shrink.
    /// </summary>
    private bool buildGEContinueChar;

    /// <summary>
    /// Drop-in started by startNewGame; camera following is paused while this or buildGSRMoveStart
    /// is set.
    /// </summary>
    private bool buildGSMoveStart;
    /// <summary>
    /// Chooses how the drop-out ends: false rebuilds through startNewGame, true clears through
    /// cleanGame.
    /// </summary>
    private bool buildGSRMoveStartBack;
    private bool buildGSRMoveStart;
    /// <summary>
    /// Target height for the drop-out, 15 units below where mainObject was when it began.
    /// </summary>
    private float buildGSMoveBottomControlPos;

    //floors info
    int minfloor;
    /// <summary>
    /// minfloor and maxfloor bound the last batch built as start and exclusive end; floordif is the
    /// batch size.
    /// </summary>
    int maxfloor;
    //change floors
    int floordif = 10;
		
	//score
	int bestscore;

    /// <summary>
    /// Factor applied to the saved velocity and to gravity when the character resumes after the
    /// shrink.
    /// </summary>
    private float buildGEScaleMin = 0.22f;

    /// <summary>
    /// Character velocity captured by endGame and reused, scaled by buildGEScaleMin.
    /// </summary>
    private Vector2 tmpCharVel = new Vector2(0.0f, 0.0f);
    /// <summary>
    /// Gravity used while playing; zero is used while the character waits.
    /// </summary>
    private float baseCharGravityScale = 2f;

    void Start()
    {
        // Loaded first so endGame compares the round's floor against the stored best.
        loadScore();

        //get gradient color
        Gradient gradient = GetComponent<Gradient>();
        // Gradient is an optional sibling component; each use checks for it.
        if (gradient != null)
        {
            gradient.initArray();
            gradient.initColor();
        }

        //char objects
        GameObject c1 = Resources.Load<GameObject>("Prefabs/Char/Char1");
        GameObject c2 = Resources.Load<GameObject>("Prefabs/Char/Char2");
        GameObject c3 = Resources.Load<GameObject>("Prefabs/Char/Char3");
		baseChars.Add(c1);
		baseChars.Add(c2);
		baseChars.Add(c3);

        //public objects
        baseFloorControl = Resources.Load<GameObject>("Prefabs/Tiles/Public/Top_Floor_Control");
        baseGameEndControl = Resources.Load<GameObject>("Prefabs/Tiles/Public/Game_End_Control");

        //init tiles array
		GameObject tilesCake = Resources.Load<GameObject>("Prefabs/Tiles/Tiles_Cake");
		System.Collections.ArrayList  tmpTiles = new System.Collections.ArrayList ();
		System.Collections.ArrayList  tmpTilesh = new System.Collections.ArrayList ();
        // Tiles_Cake must have children Tile_1_0 to Tile_1_23 and each "_h" twin; Transform.Find
        // returns null for a missing name, so .gameObject throws here.
        for (int i = 0; i < 24; i++)
        {
            string tileName = "Tile_1_" + i;
            GameObject thisGo = tilesCake.transform.Find(tileName).gameObject;
            tmpTiles.Add(thisGo);

            string tileNameh = "Tile_1_" + i + "_h";
            GameObject thisGoh = tilesCake.transform.Find(tileNameh).gameObject;
            tmpTilesh.Add(thisGoh);
        }
        baseTiles.Add(tmpTiles);
        baseTilesh.Add(tmpTilesh);

    }


    //////////////////////////////////////////////////////////
    /// floor
    //////////////////////////////////////////////////////////

    public void addFloorControl(){
		//控制塔的添加, 最近一次楼层-该最近塔顶离玩家距离
		if(baseChar.activeFloor > maxfloor-3){
			// With floordif 10 and maxfloor 10, reaching floor 8 builds floors 10 to 19 and moves
			// the range to 10..20; floors are appended, so list indexes keep matching floor
			// numbers.
			minfloor = maxfloor;
			maxfloor += floordif;
			initFloor(minfloor, maxfloor, false);
		}
	}


    /// <summary>
    /// Rebuilds floors 0 to 9 from scratch, spawns a new character and shows its floor, then raises
    /// mainObject to y 15 so Update can drop it in; gravity stays off until that drop ends.
    /// </summary>
    public void startNewGame()
    {
        camdify = 0;

		bottomGameEndControl.SetActive(true);

        minfloor = 0;
        maxfloor = floordif;
		initFloor(minfloor, maxfloor, true);

		initChar ();
		initActiveFloor ();
        mainObject.transform.position = new Vector3(0, 15, mainObject.transform.position.z);
        mainCam.transform.position = new Vector3(0, 0, mainCam.transform.position.z);
        buildGSMoveStart = true;
	}

	/// <summary>
	/// Empties the floor list and destroys floor, background and character objects; Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public void cleanGame(){
		allFloors.Clear ();
		//Floors
		foreach (Transform child in mainTiles.transform) {
			GameObject.Destroy(child.gameObject);
		}		
		//Bg
		foreach (Transform child in mainBgTiles.transform) {
			GameObject.Destroy(child.gameObject);
		}
		//Char
		if (baseChar != null) {
			Destroy (baseChar.gameObject);
		}

        mainObject.transform.position = new Vector3(0, 0, mainObject.transform.position.z);
        mainCam.transform.position = new Vector3(0, 0, mainCam.transform.position.z);
    }

    /// <summary>
    /// Starts the drop-out from the current height; when it ends Update calls startNewGame.
    /// </summary>
    public void startRetryNewGame()
    {

        buildGSMoveBottomControlPos = mainObject.transform.position.y - 15;

        buildGSRMoveStartBack = false;
        buildGSRMoveStart = true;
    }

	/// <summary>
	/// Same drop-out as startRetryNewGame, but it ends in cleanGame.
	/// </summary>
	public void startBackGame(){
		
        buildGSMoveBottomControlPos = mainObject.transform.position.y - 15;

		buildGSRMoveStartBack = true;
		buildGSRMoveStart = true;
	}

	public void nextFloor(){

		// Runs first so the floor above the active one has been built before it is read from
		// allFloors below.
		addFloorControl ();

		int activeFloor = baseChar.activeFloor;

		GameObject thisFloor = (GameObject)allFloors [activeFloor];
		if(thisFloor != null){
			GameObject thisFloorControl = thisFloor.transform.Find ("Top_Floor_Control").gameObject;
			thisFloorControl.SetActive (true);		
			GameObject thisEndFloorControl = thisFloor.transform.Find ("Game_End_Control").gameObject;
			thisEndFloorControl.SetActive (true);		
		}

		int floorPlusOne = activeFloor+1;
		GameObject floorPlusOneTileMap = (GameObject)allFloors [floorPlusOne];
		if(floorPlusOneTileMap != null){
			floorPlusOneTileMap.SetActive (true);	
		}

		// For example active floor 5 reveals floor 6 and hides floor 3; floors 0 and 1 skip this
		// step through the range check.
		int floorMinusTwo = activeFloor - 2;
		if (floorMinusTwo >= 0) {
			GameObject floorMinusTwoTileMap = (GameObject)allFloors [floorMinusTwo];
			if(floorMinusTwoTileMap != null){
				floorMinusTwoTileMap.SetActive (false);	
			}
		}

		Debug.Log ("nextFloor");
	}

	/// <summary>
	/// Shows the starting floor with its controls and the floor above it, since initFloor builds
	/// every floor hidden.
	/// </summary>
	void initActiveFloor(){
		int activeFloor = baseChar.activeFloor;
		int activeFloor1 = activeFloor + 1;

		GameObject floor0 = (GameObject)allFloors [activeFloor];
		if (floor0 != null) {
			floor0.SetActive (true);

			GameObject thisFloorControl = floor0.transform.Find("Top_Floor_Control").gameObject;
			thisFloorControl.SetActive(true);
			GameObject thisEndFloorControl = floor0.transform.Find("Game_End_Control").gameObject;
			thisEndFloorControl.SetActive(true);
		}

		GameObject floor1 = (GameObject)allFloors [activeFloor1];
		if (floor1 != null) {
			floor1.SetActive (true);	
		}
	
	}
		
	//////////////////////////////////////////////////////////
	/// game
	//////////////////////////////////////////////////////////

	void pressStart()
    {
		// Picks a new colour, then reloads GameScene.
		Gradient gradient = GetComponent<Gradient>();
		if (gradient  != null)
		{
			gradient.randomColor ();
		}

        SceneManager.LoadScene("GameScene");
    }



    /// <summary>
    /// Spawns one prefab at (0, -3, 0) under mainObject, links it back to this script and zeroes
    /// its velocity and gravity so it hangs until the drop-in ends or the first tap.
    /// </summary>
    void initChar()
    {
		//Char
		if (baseChar != null) {
			Destroy (baseChar.gameObject);
		}
        
        //random char       
        int randChar = UnityEngine.Random.Range(0, 3);
        GameObject charGo = (GameObject)Instantiate((GameObject)baseChars[randChar], new Vector3(0, -3, 0), Quaternion.identity);
        charGo.transform.position = new Vector3(0,-3,0);
        baseChar = charGo.GetComponent<Char>();
        baseChar.transform.SetParent(mainObject.transform);

        //Gradient script
		Gradient gradient = GetComponent<Gradient>();
		if (gradient != null)
		{	
			gradient.setCharColor (baseChar.gameObject);
		}

        if (baseChar != null)
        {
			// Char calls back into this script through gameScript.
			baseChar.gameScript = this;
            Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
            myRigidbody2D.velocity = new Vector2(0f, 0f);
            myRigidbody2D.gravityScale = 0f;
        }

	}

    /// <summary>
    /// Replaces floor floorNumber with tile tileNumber of set 0 at the same index and position,
    /// with fresh controls; isLine decides whether the top control shows. Unlike initFloor it uses
    /// scale 1 without mirroring and leaves wall tags as the prefab has them.
    /// </summary>
    void changeFloor(int floorNumber, int tileNumber, bool isLine)
    {
        System.Collections.ArrayList tmpForBaseTiles = (System.Collections.ArrayList)baseTiles[0];
        GameObject baseTile = (GameObject)tmpForBaseTiles[tileNumber];
        GameObject thisTile = (GameObject)Instantiate(baseTile, new Vector3(0, 0, 0), Quaternion.identity);

        GameObject thisFloorControl = (GameObject)Instantiate(baseFloorControl, new Vector3(0, 0, 0), Quaternion.identity);
        GameObject thisGameEndControl = (GameObject)Instantiate(baseGameEndControl, new Vector3(0, 0, 0), Quaternion.identity);

        GameObject allFloorGo = (GameObject)allFloors[floorNumber];
        // Object.Destroy is deferred to the end of the frame, so allFloorGo's position can still
        // be read a few lines below.
        Destroy(allFloorGo);
        allFloors[floorNumber] = thisTile;

        thisTile.transform.SetParent(mainTiles.transform);
        thisTile.transform.position = allFloorGo.transform.position;

        thisFloorControl.transform.SetParent(thisTile.transform);
        thisFloorControl.transform.localPosition = new Vector3(0, 0, 0);
        thisFloorControl.name = "Top_Floor_Control";

        thisGameEndControl.transform.SetParent(thisTile.transform);
        thisGameEndControl.transform.localPosition = new Vector3(0, 0, 0);
        thisGameEndControl.name = "Game_End_Control";

        thisTile.transform.localScale = new Vector3(1f, 1f, 1f);
        thisFloorControl.transform.localScale = new Vector3(1f, 1f, 1f);

        thisFloorControl.SetActive(isLine);
        thisTile.SetActive(true);
        thisGameEndControl.SetActive(true);

        // The label is one-based: index 0 shows 1.
        setFloorNumber(thisFloorControl, floorNumber + 1);

        //background color
        SpriteRenderer spriteRenderer = mainTiles.GetComponent<SpriteRenderer>();
        // Tints the floor with the colour of mainTiles' SpriteRenderer.
        thisTile.GetComponent<Tilemap>().color = spriteRenderer.color;
    }


    /// <summary>
    /// Builds floors start to end - 1 and appends each to allFloors, so start must equal the
    /// current list count; isClear first empties the list and destroys existing floor and
    /// background children.
    /// </summary>
    void initFloor(int start, int end, bool isClear)
    {
        if (isClear)
        {
			allFloors.Clear ();
			//Floors
			foreach (Transform child in mainTiles.transform) {
				GameObject.Destroy(child.gameObject);
			}		
			//Bg
			foreach (Transform child in mainBgTiles.transform) {
				GameObject.Destroy(child.gameObject);
			}		
        }
	    

        for (int i = start; i < end; i++)
        {
			//选择是台阶还是平地
			System.Collections.ArrayList tiles = null;
			float tilesFlag = 50;
			if(i < 4){
				tilesFlag = 5f;
			}else if(i < 50){
				tilesFlag = 50f;
			}else{
				tilesFlag = 75f;
			}
			// Floors 1 to 3 use indexes 1 to 5 and later floors use 1 to 22. Index 0 is kept for
			// floor 0 and 23 for continue.
			float numberPool = 22;
			if (i < 4) {
				numberPool = 5;
			} else {
				numberPool = 22;
			}

			// A plain tile is chosen when the roll beats tilesFlag: about 95% of the time for
			// floors 0 to 3, 50% up to floor 49 and 25% beyond; otherwise the "_h" set is used.
			if(UnityEngine.Random.value*100 > tilesFlag){
				tiles = ((System.Collections.ArrayList)baseTiles[0]);
			}else{
				tiles = ((System.Collections.ArrayList)baseTilesh[0]);
			}

			//选择第几个
			int randomFloorI = 0;
			GameObject baseTile = null;
			// Floor 0 always takes index 0 of whichever set was chosen.
			if (i == 0) {
				baseTile = (GameObject)tiles [0];
			} else {
				randomFloorI = UnityEngine.Random.Range(0, (int)numberPool)+1;
				baseTile = (GameObject)tiles [randomFloorI];
			}

			// Coin flip: -1 mirrors the floor horizontally.
			float sideFlag = 1f;
			if(UnityEngine.Random.value*100 > 50){
				sideFlag = -1f;
			}else{
				sideFlag = 1f;
			}
		
			//实例
			GameObject thisTile = (GameObject)Instantiate (baseTile, new Vector3 (0, 0, 0), Quaternion.identity);
			GameObject thisFloorControl = (GameObject)Instantiate (baseFloorControl, new Vector3 (0, 0, 0), Quaternion.identity);
			GameObject thisGameEndControl = (GameObject)Instantiate (baseGameEndControl, new Vector3 (0, 0, 0), Quaternion.identity);
			thisTile.transform.SetParent (mainTiles.transform);
			// Floor 3, for example, sits at y 33.6 with the default tilesHeight.
			thisTile.transform.position = new Vector3 (0, tilesHeight * i, 0);
			thisFloorControl.transform.SetParent (thisTile.transform);
			thisFloorControl.transform.localPosition = new Vector3 (0, 0, 0);
			thisFloorControl.name = "Top_Floor_Control";
			thisGameEndControl.transform.SetParent (thisTile.transform);
			thisGameEndControl.transform.localPosition = new Vector3 (0, 0, 0);
			thisGameEndControl.name = "Game_End_Control";

			thisTile.transform.localScale = new Vector3 (1f * sideFlag, 1f, 1f);
			thisFloorControl.transform.localScale = new Vector3 (1f * sideFlag, 1f, 1f);

			// Built floors start hidden; initActiveFloor and nextFloor reveal them.
			thisFloorControl.SetActive (false);
			thisTile.SetActive (false);
			thisGameEndControl.SetActive (false);
			setFloorNumber (thisFloorControl, i + 1);

			// Wall tags are swapped on children and grandchildren so left and right tags follow
			// the mirrored layout; deeper descendants are not visited.
			for (int iChild = 0; iChild < thisTile.transform.childCount; iChild++) {
				Transform childFloorOne = thisTile.transform.GetChild (iChild);
				changeWallSide (childFloorOne, sideFlag);
				for (int iCchild = 0; iCchild < childFloorOne.transform.childCount; iCchild++) {
					Transform childChildFloorOne = childFloorOne.transform.GetChild (iCchild);
					changeWallSide (childChildFloorOne, sideFlag);
				}	
			}

			allFloors.Add (thisTile);
			//background color
			SpriteRenderer spriteRend = mainTiles.GetComponent<SpriteRenderer> ();
			thisTile.GetComponent<Tilemap> ().color = spriteRend.color;
		}
    }

	/// <summary>
	/// Acts only when sideflag is -1, swapping WALL_L and WALL_R; other tags are left alone.
	/// </summary>
	void changeWallSide(Transform tgo, float sideflag){
		if (tgo != null) {
			if (sideflag == -1) {
				if (tgo.tag == "WALL_L") {
					tgo.tag = "WALL_R";
				} else if(tgo.tag == "WALL_R"){
					tgo.tag = "WALL_L";
				}		
			} 
		}
	}

    /// <summary>
    /// Expects a child "Circle" that has a child "Text" carrying a UI Text.
    /// </summary>
    void setFloorNumber(GameObject tgo, int number)
    {
        if (tgo != null)
        {
            Transform thisC = tgo.transform.Find("Circle");
            Text tgoText = thisC.Find("Text").GetComponent<Text>();
            tgoText.text = "" + number;
        }
    }
	
	//////////////////////////////////////////////////////////
	/// end game
	//////////////////////////////////////////////////////////
	
	public void endGame(){
		// The body runs once per ending; later calls only set the flag again.
		if (!isEndGame) {
			Debug.Log("endGame");
			Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
			tmpCharVel = myRigidbody2D.velocity;
			myRigidbody2D.velocity = new Vector2(0f,0f);
			// Shifts by the floor below the active one, clamped at 0: activeFloor 5 moves 4
			// floors, 44.8 units, and the pivot by 0.448.
			int moveFloor = baseChar.activeFloor;
			moveFloor--;
			moveFloor = moveFloor < 0? 0 : moveFloor;

			//错开一层
			float moveFloorDifHeight = moveFloor * tilesHeight;		
			
			RectTransform mainObjectRect = mainObject.GetComponent<RectTransform>();
			mainObjectRect.pivot = new Vector2(mainObjectRect.pivot.x, mainObjectRect.pivot.y+moveFloorDifHeight/100);
			mainObject.transform.position = new Vector3(mainObject.transform.position.x, mainObject.transform.position.y+moveFloorDifHeight, mainObject.transform.position.z);
			
			//修正personor的位置
			float cameraDif = mainCam.transform.position.y - mainObject.transform.position.y;
			
			mainObjectRect.pivot = new Vector2(mainObjectRect.pivot.x, mainObjectRect.pivot.y+cameraDif/ 100-0.05f);
			mainObject.transform.position = new Vector3(mainObject.transform.position.x, mainObject.transform.position.y+cameraDif - 5, mainObject.transform.position.z);

			HomeScript homeScript = gameObject.GetComponent<HomeScript>();
			// The score is posted only when the character reports it should be.
			if(homeScript != null && baseChar.isPostScore()){
				homeScript.postScore (baseChar.activeFloor);
			}

			// saveScore updates bestscore before HomeScript.endGame runs, so a new record is what
			// gets passed.
			if(baseChar.activeFloor > bestscore){
				saveScore(baseChar.activeFloor);
			}

			//Home
			homeScript = gameObject.GetComponent<HomeScript>();
			homeScript.endGame (baseChar.activeFloor, bestscore);

			//partials
			baseChar.jumpParticial.gameObject.SetActive(false);

			// While buildGEScaleStart is set, Update keeps the character still during the shrink.
			mainObject.GetComponent<Animator>().enabled = true;
			mainObject.GetComponent<Animator>().Play("Build_Scale_In", -1, 0.0f);
			buildGEScaleStart = true;
		}

        isEndGame = true;     
    }

	/// <summary>
	/// Plays the scale-out and replaces the active floor and the one below with tile 23, showing
	/// the top control only on the active floor; the character is restarted separately by
	/// continueGameChar.
	/// </summary>
	public void continueGame(){
		mainObject.GetComponent<Animator>().enabled = true;
		mainObject.GetComponent<Animator>().Play("Build_Scale_Out", -1, 0.0f);

		changeFloor(baseChar.activeFloor, 23, true);
		if(baseChar.activeFloor - 1 >= 0){
			changeFloor(baseChar.activeFloor - 1, 23, false);
		}

	}


    /// <summary>
    /// Clears the end state and puts the character 3 units below the camera with no velocity or
    /// gravity, so it waits for the next tap.
    /// </summary>
    public void continueGameChar()
    {
        isEndGame = false;
        isStartGame = true;

		Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
		myRigidbody2D.velocity = new Vector2(0f, 0f);
		baseChar.transform.position = new Vector3(0, mainCam.transform.position.y - 3, 0);
		myRigidbody2D.gravityScale = 0f;

		bottomGameEndControl.SetActive(true);
    }


	//////////////////////////////////////////////////////////
	/// Update
	//////////////////////////////////////////////////////////

    void Update()
    {
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        // Character motion and the post-end handling run only once a round has started.
        if (isStartGame)
        {

            //CHar move
			if (baseChar != null && !buildGEScaleStart && !isEndGame)
            {
                Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
                // Horizontal speed is reset every frame to default_vel_x * flag_way while vertical
                // speed is left to physics; facing follows the sign through x scale, with zero
                // counting as left.
                myRigidbody2D.velocity = new Vector2(baseChar.default_vel_x * baseChar.flag_way, myRigidbody2D.velocity.y);
                if (myRigidbody2D.velocity.x > 0)
                {
                    baseChar.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                else
                {
                    baseChar.transform.localScale = new Vector3(-1f, 1f, 1f);
                }

                if (!buildGSMoveStart && !buildGSRMoveStart)
                {
                    //camera move
                    Vector3 cameraPos = mainCam.transform.position;
                    Vector3 charPos = baseChar.transform.position;

                    // With the character 5 units above the camera, camdify grows by 0.05 this
                    // frame; the camera rises by the running total while it is positive.
                    float camdif = charPos.y - cameraPos.y;
                    camdify += camdif / 100;
                    if (camdify > 0)
                    {
                        mainCam.transform.position = new Vector3(cameraPos.x, cameraPos.y + camdify, -10f);
                    }
                    else
                    {
                        camdify = 0;
                    }
                }
            }

			if (buildGEScaleStart)
			{
				Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
				myRigidbody2D.velocity = new Vector2(0f, 0f);
			}

			if (buildGEContinueChar)
			{
				Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
				// Saved velocity (3, 5) becomes (0.66, 1.1); gravity is scaled only once because
				// the flag is cleared right after.
				myRigidbody2D.velocity = new Vector2(tmpCharVel.x * buildGEScaleMin, tmpCharVel.y * buildGEScaleMin);
				myRigidbody2D.gravityScale = myRigidbody2D.gravityScale * buildGEScaleMin;
				buildGEContinueChar = false;
			}

        }

        // Drop-in: lowers mainObject 0.6 per frame until it is at or below 0, then snaps it to 0,
        // launches the character with gravity and marks the round started.
        if (buildGSMoveStart)
        {
            Vector3 tPos = mainObject.transform.position;
            if (tPos.y > 0)
            {
                tPos.y -= buildGSMoveDiff;
                mainObject.transform.position = tPos;
            }
            else
            {
                tPos.y = 0;

                Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
                myRigidbody2D.velocity = new Vector2(baseChar.default_vel_x * baseChar.flag_way, 0);
				myRigidbody2D.gravityScale = baseCharGravityScale;

                isStartGame = true;
                isEndGame = false;
                mainObject.transform.position = tPos;

                buildGSMoveStart = false;
            }
        }

        // Drop-out: lowers to the target, then resets the pivot, stops and disables the Animator,
        // restores the scale, puts mainObject at y 0, recolours, and either rebuilds or clears.
        if (buildGSRMoveStart)
        {
            Vector3 tPos = mainObject.transform.position;
            if (tPos.y > buildGSMoveBottomControlPos)
            {
                tPos.y -= buildGSMoveDiff;
                mainObject.transform.position = tPos;
            }
            else
            {
                tPos.y = 0;

                RectTransform mainObjectRect = mainObject.GetComponent<RectTransform>();
                mainObjectRect.pivot = new Vector2(0.5f, 0.5f);

                mainObject.GetComponent<Animator>().StopPlayback();
                mainObject.GetComponent<Animator>().enabled = false;
                mainObject.transform.position = tPos;
                mainObject.transform.localScale = new Vector3(1f, 1f, mainObject.transform.localScale.z);

                mainObject.transform.position = tPos;

                Gradient gradient = GetComponent<Gradient>();
                if (gradient != null)
                {
                    gradient.randomColor();
                    gradient.initColorWithAnim();
                }

                if (!buildGSRMoveStartBack)
                {
                    startNewGame();
                }
                else
                {
					cleanGame ();
                }
                buildGSRMoveStart = false;

            }
        }
    }

	/// <summary>
	/// Ends the shrink hold; the next Update with isStartGame set restarts the character at reduced
	/// speed.
	/// </summary>
	public void buildScaleAnimationEnd(){
		buildGEScaleStart = false;
		buildGEContinueChar = true;
	}



    public void saveScore(int score)
    {
		bestscore = score;
        // The best score is stored as plain text under persistentDataPath, replacing any previous
        // value.
        File.WriteAllText(Application.persistentDataPath + "/savedGames.gd", "" + score);
    }

    public void loadScore()
    {
        if (File.Exists(Application.persistentDataPath + "/savedGames.gd"))
        {
            int savedScore;
            // Empty or unparsable file content counts as 0.
            bestscore = Int32.TryParse(File.ReadAllText(Application.persistentDataPath + "/savedGames.gd"), out savedScore) ? savedScore : 0;
        }
        else
        {
            bestscore = 0;
        }
    }


    //See: Input.Touch - http://docs.unity3d.com/ScriptReference/Input-touches.html
    //See: Input GetMouseButtonDown - http://docs.unity3d.com/ScriptReference/Input.GetMouseButtonDown.html
    void HandleTouch(int touchFingerId, Vector3 touchPosition, TouchPhase touchPhase)
    {
        touchPosition.z = 0.0f;
        switch (touchPhase)
        {
            // Only Began acts: the jump sets upward default_vel_y while keeping horizontal speed,
            // plays the jump animation and particles, and restores the gravity that initChar and
            // continueGameChar leave at zero.
            case TouchPhase.Began:
				// Taps are ignored after endGame until continueGameChar clears isEndGame.
				if (baseChar != null && !isEndGame)
                {
                    Rigidbody2D myRigidbody2D = baseChar.GetComponent<Rigidbody2D>();
                    Animator myAnimator = baseChar.GetComponent<Animator>();
                    myRigidbody2D.velocity = new Vector2(baseChar.default_vel_x * baseChar.flag_way, baseChar.default_vel_y);
                    myAnimator.Play("jump");
                    if (baseChar.jumpParticial != null)
                    {
                        baseChar.jumpParticial.Play();
                    }
					myRigidbody2D.gravityScale = baseCharGravityScale;
                }

                break;
            case TouchPhase.Moved:

                break;
            case TouchPhase.Ended:

                break;
        }
    }

    //Mouse and touch handling
    void OnGUI()
    {
        // Every touch is forwarded; the mouse is read only when there are no touches and uses the
        // fixed id 10.
        foreach (Touch touch in Input.touches)
        {
            HandleTouch(touch.fingerId, Camera.main.ScreenToWorldPoint(touch.position), touch.phase);
        }

        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Began);
            }
            if (Input.GetMouseButton(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Moved);
            }
            if (Input.GetMouseButtonUp(0))
            {
                HandleTouch(10, Camera.main.ScreenToWorldPoint(Input.mousePosition), TouchPhase.Ended);
            }
        }
    }

}
