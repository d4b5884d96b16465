/*
 * Tests drive the scene that Scene.build creates by sending text commands through scene.run. They
 * then check the tower, the character's body, the floor tiles, the camera, the home screen groups
 * and the palette colours. Every test calls start, either directly or through play. start points
 * Application.persistentDataPath at a folder, sends Console output into log and builds a fresh
 * scene. Parallel runs are disabled because tests reassign the static persistentDataPath and
 * Console output. row uses reflection on Gradient's non-public fields to get the expected palette
 * colours.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game, run through the scene that examples/Scene builds.
/// </summary>
public class SceneTests
{
    /// <summary>
    /// scene is replaced on each start call, but log is one writer per test instance, so output
    /// from a first scene is still in it after a restart.
    /// </summary>
    Scene scene;
    StringWriter log = new StringWriter();

    // Each test starts a fresh scene with its own persistentDataPath folder.
    void start(bool gameTest, string dataPath = null)
    {
        // Passing an existing folder lets a test restart on the same save file and read back a
        // best score written earlier.
        Application.persistentDataPath = dataPath ?? Directory.CreateTempSubdirectory().FullName;
        // Output is redirected before the scene is built, so ReportScore lines written by later
        // commands can be searched in log.
        Console.SetOut(log);
        scene = Scene.build(gameTest);
    }

    // Starts a game at once and waits out the tower's drop.
    void play()
    {
        start(true);
        // gameTestStartsAGameAsTheSceneLoads shows the tower moving from 14.4 to 0 within these 30
        // frames.
        run("frames 30");
    }

    void run(params string[] lines)
    {
        foreach (string line in lines)
        {
            scene.run(line);
        }
    }

    /// <summary>
    /// These getters read through gameScript on every use, so after a retry they return the new
    /// character; a kept reference to the old one compares equal to null once Unity destroys it.
    /// </summary>
    Char character { get { return scene.gameScript.baseChar; } }
    Rigidbody2D body { get { return character.GetComponent<Rigidbody2D>(); } }
    Transform tiles { get { return scene.gameScript.mainTiles.transform; } }
    float towerY { get { return scene.gameScript.mainObject.transform.position.y; } }
    float cameraY { get { return scene.gameScript.mainCam.transform.position.y; } }

    // The colour in that column of the palette row in use, read from Gradient's own table.
    Color row(int column)
    {
        // The static randNumber field picks the palette row, and the instance field
        // color<column>Array holds that column's colours as hex strings.
        int index = (int)typeof(Gradient).GetField("randNumber", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        IList colors = (IList)typeof(Gradient).GetField("color" + column + "Array", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.gradient);
        string hex = (string)colors[index];
        // The first six hex digits are read as red, green and blue pairs, and alpha is fixed at
        // 255; for example "FF8000" gives (255, 128, 0, 255).
        return new Color32(Convert.ToByte(hex.Substring(0, 2), 16), Convert.ToByte(hex.Substring(2, 2), 16), Convert.ToByte(hex.Substring(4, 2), 16), 255);
    }

    [Fact]
    public void gameTestStartsAGameAsTheSceneLoads()
    {
        start(true);
        // Gravity stays zero while the tower drops, so the character does not fall before play
        // begins.
        Assert.Equal(14.4, towerY, 3);
        Assert.Equal(0f, body.gravityScale);

        run("frames 30");
        Assert.Equal(0f, towerY);
        // The walk speed is 4, and the sign of flag_way gives the direction.
        Assert.Equal(4f * character.flag_way, body.velocity.x);
        Assert.Equal(2f, body.gravityScale);
    }

    [Fact]
    public void homeGroupsComeInOneAfterAnother()
    {
        start(false);
        HomeScript home = scene.homeScript;
        // Each completion event reveals the next group: bottom reveals right, right reveals left,
        // and left reveals the play button; no character exists on the home screen.
        run("obj_bottom_group_in_Animation_Complate");
        Assert.True(home.rightGroup.activeSelf);
        Assert.False(home.leftGroup.activeSelf);
        run("obj_right_group_in_Animation_Complate");
        Assert.True(home.leftGroup.activeSelf);
        Assert.False(home.btnPlay.activeSelf);
        run("obj_left_group_in_Animation_Complate");
        Assert.True(home.btnPlay.activeSelf);
        Assert.True(character == null);
    }

    [Fact]
    public void playButtonStartsANewGame()
    {
        start(false);
        // A game started from the play button puts the tower at 15, not at the 14.4 of a game
        // test.
        run("obj_left_group_in_Animation_Complate", "btn_play_fade_Out_Animation_Complate");
        Assert.False(scene.homeScript.btnPlay.activeSelf);
        Assert.Equal(15f, towerY);

        run("frames 30");
        Assert.Equal(2f, body.gravityScale);
    }

    [Fact]
    public void tapJumpsUntilTheGameEnds()
    {
        play();
        run("tap");
        Assert.Equal(new Vector2(4f * character.flag_way, 4f), body.velocity);
        Assert.Equal("jump", character.GetComponent<Animator>().stateName);
        Assert.True(character.jumpParticial.isPlaying);

        // After the game ends, a tap leaves the body at rest.
        run("end", "tap");
        Assert.Equal(new Vector2(0f, 0f), body.velocity);
    }

    [Fact]
    public void wallsTurnTheWalk()
    {
        play();
        // One frame after touching the right wall, the x speed reverses to -4 and the walk
        // animation stays.
        run("wall R", "frames 1");
        Assert.Equal(-4f, body.velocity.x);
        Assert.Equal("walk", character.GetComponent<Animator>().stateName);

        run("tap", "wall L", "frames 1");
        Assert.Equal(4f, body.velocity.x);
        Assert.Equal("walk", character.GetComponent<Animator>().stateName);
    }

    [Fact]
    public void eachFloorLineCountsOnceAndTheTowerGrows()
    {
        play();
        // Floor lines are found by child order in tiles; a counted line is hidden, and the line on
        // the next tile is shown.
        GameObject firstLine = tiles.GetChild(0).Find("Top_Floor_Control").gameObject;
        run("floor");
        Assert.Equal(1, character.activeFloor);
        Assert.False(firstLine.activeSelf);
        Assert.True(tiles.GetChild(1).Find("Top_Floor_Control").gameObject.activeInHierarchy);
        Assert.True(tiles.GetChild(2).gameObject.activeSelf);
        run("floor");
        float before = cameraY;
        run("frames 5");
        Assert.True(cameraY > before);

        // The loop adds six more floors to reach 8 in all; the tile count stays 10 until the
        // eighth floor, then becomes 20 with child 6 switched off, and the label on child 19 reads
        // 20.
        for (int i = 2; i < 8; i++)
        {
            Assert.Equal(10, tiles.childCount);
            run("floor");
        }
        Assert.Equal(8, character.activeFloor);
        Assert.Equal(20, tiles.childCount);
        Assert.False(tiles.GetChild(6).gameObject.activeSelf);
        TopFloor top = tiles.GetChild(19).Find("Top_Floor_Control").GetComponent<TopFloor>();
        Assert.Equal("20", top.Text.GetComponent<Text>().text);
    }

    [Fact]
    public void floorCountChangedBehindItsHashIsNeitherCountedNorPosted()
    {
        play();
        // Setting activeFloor directly makes isPostScore false, so the next floor is not counted
        // and ending the game posts nothing.
        character.activeFloor = 3;
        Assert.False(character.isPostScore());

        run("floor");
        Assert.Equal(3, character.activeFloor);
        Assert.True(tiles.GetChild(0).Find("Top_Floor_Control").gameObject.activeSelf);
        run("end");
        Assert.DoesNotContain("ReportScore", log.ToString());
    }

    [Fact]
    public void gameEndPostsTheScoreAndSavesANewBestOnce()
    {
        play();
        run("floor", "floor", "end");
        Assert.Equal(new Vector2(0f, 0f), body.velocity);
        Assert.Contains("ReportScore floors 2", log.ToString());
        // The best score is saved as plain text in savedGames.gd.
        Assert.Equal("2", File.ReadAllText(Path.Combine(Application.persistentDataPath, "savedGames.gd")));
        Assert.Equal("2", scene.homeScript.scoreText.text);
        Assert.Equal("2", scene.homeScript.bestScoreText.text);
        Assert.Equal("Build_Scale_In", scene.gameScript.mainObject.GetComponent<Animator>().stateName);

        run("end");
        // A second end posts no further score.
        Assert.Single(Regex.Matches(log.ToString(), "ReportScore"));

        // This restarts on the same folder: the new score is 0, but the best of 2 is read back
        // from the file.
        start(true, Application.persistentDataPath);
        run("frames 30", "end");
        Assert.Equal("0", scene.homeScript.scoreText.text);
        Assert.Equal("2", scene.homeScript.bestScoreText.text);
    }

    [Fact]
    public void zoomOutEndShowsBackAndGoesOnSlowed()
    {
        play();
        run("tap", "end", "obj_build_scale_in_Animation_Complate");
        Assert.True(scene.homeScript.leftBack.activeSelf);
        Assert.Equal(new Vector2(0f, 0f), body.velocity);

        run("frames 1");
        // After one frame the speeds and gravity are scaled by 0.22: 4 × 0.22 = 0.88 and 2 × 0.22
        // = 0.44.
        Assert.Equal(0.88 * character.flag_way, body.velocity.x, 5);
        Assert.Equal(0.88, body.velocity.y, 5);
        Assert.Equal(0.44, body.gravityScale, 5);
    }

    [Fact]
    public void continueGivesTheLastFloorsTileTwentyThreeAndWaitsForATap()
    {
        play();
        run("floor", "floor", "end", "obj_build_scale_in_Animation_Complate", "continueGame", "obj_build_scale_out_Animation_Complate");
        // Floors 2 and 1 were replaced in that order, so their new tiles come last.
        Assert.Equal(10, tiles.childCount);
        Transform active = tiles.GetChild(8), below = tiles.GetChild(9);
        Assert.Equal("Tile_1_23(Clone)", active.gameObject.name);
        Assert.Equal("Tile_1_23(Clone)", below.gameObject.name);
        // The tile for floor 2 sits two steps of 11.2 above the tower's position.
        Assert.Equal(towerY + 2 * 11.2, active.position.y, 3);
        Assert.True(active.Find("Top_Floor_Control").gameObject.activeSelf);
        Assert.False(below.Find("Top_Floor_Control").gameObject.activeSelf);
        // The character is placed 3 below the camera and held without gravity until a tap restores
        // gravity 2 and a jump of 4.
        Assert.Equal(cameraY - 3, character.transform.position.y, 3);
        Assert.Equal(0f, body.gravityScale);

        run("tap");
        Assert.Equal(2f, body.gravityScale);
        Assert.Equal(4f, body.velocity.y);
    }

    [Fact]
    public void retryDropsTheTowerAndStartsANewGame()
    {
        play();
        run("floor", "end", "btn_play_game_fade_Out_Animation_Complate");
        Char old = character;
        float top = towerY, lowest = top;
        // The tower's lowest y is sampled over 30 frames, because it falls between 15 and 15.6
        // below its start before the new game raises it again.
        for (int i = 0; i < 30; i++)
        {
            run("frames 1");
            lowest = Math.Min(lowest, towerY);
        }
        Assert.InRange(lowest, top - 15.6, top - 15);
        Assert.True(old == null);
        Assert.Equal(0, character.activeFloor);
        Assert.InRange(towerY, 0, 15);
    }

    [Fact]
    public void backHomeHidesTheGameButtonsAndClearsTheTower()
    {
        play();
        // With argument 0 the back animation leaves the play-game button shown; with argument 1 it
        // hides the back and play-game buttons and shows play.
        run("end", "obj_build_scale_in_Animation_Complate", "obj_left_back_in_Animation_Complate 0");
        HomeScript home = scene.homeScript;
        Assert.True(home.btnPlayGame.activeSelf);

        run("obj_left_back_in_Animation_Complate 1");
        Assert.False(home.leftBack.activeSelf);
        Assert.False(home.btnPlayGame.activeSelf);
        Assert.True(home.btnPlay.activeSelf);
        run("frames 30");
        Assert.Equal(0, tiles.childCount);
        Assert.True(character == null);
    }

    [Fact]
    public void paletteShowsItsRowAndFadesExactlyOntoTheNext()
    {
        play();
        // build1 takes column 2 and cColor1 takes column 1; row rereads randNumber, so after a
        // retry and 80 frames both must equal the new row exactly.
        Assert.Equal(row(2), scene.gradient.build1.color);
        Assert.Equal(row(1), scene.gradient.cColor1);

        run("end", "btn_play_game_fade_Out_Animation_Complate", "frames 80");
        Assert.Equal(row(2), scene.gradient.build1.color);
        Assert.Equal(row(1), scene.gradient.cColor1);
    }

    [Fact]
    public void eachNewCharacterTakesThePalettesThirdColour()
    {
        play();
        // Each character's sprite takes column 3, including the one created by a retry.
        Assert.Equal(row(3), character.GetComponent<SpriteRenderer>().color);

        run("end", "btn_play_game_fade_Out_Animation_Complate", "frames 30");
        Assert.Equal(0, character.activeFloor);
        Assert.Equal(row(3), character.GetComponent<SpriteRenderer>().color);
    }

    // The rules the jobs rest on.

    [Fact]
    public void colorDiffStepsTowardTheTargetAndLandsOnIt()
    {
        Gradient gradient = new GameObject("gradient").AddComponent<Gradient>();
        // Each call adds the third argument to the first and stops at the second, in the direction
        // of the fourth: 0.2 + 0.1 gives 0.3, while 0.55 + 0.1 would pass 0.5 and returns 0.5.
        Assert.Equal(0.3f, gradient.ColorDiff(0.2f, 0.5f, 0.1f, 1), 5);
        Assert.Equal(0.5f, gradient.ColorDiff(0.55f, 0.5f, 0.1f, 1));
        Assert.Equal(0.4f, gradient.ColorDiff(0.5f, 0.2f, -0.1f, -1), 5);
        Assert.Equal(0.2f, gradient.ColorDiff(0.1f, 0.2f, 0.1f, -1));
        Assert.Equal(0.2f, gradient.ColorDiff(0.2f, 0.2f, 0f, -1));
    }

    [Fact]
    public void unreadableSavedScoreCountsAsNoBest()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        // A save file that does not hold a number leaves the best score at 0.
        File.WriteAllText(Path.Combine(folder, "savedGames.gd"), "not a score");
        start(true, folder);
        run("frames 30", "end");
        Assert.Equal("0", scene.homeScript.bestScoreText.text);
    }

    [Fact]
    public void mirroredFloorsSwapTheirSideWalls()
    {
        play();
        foreach (Transform tile in tiles)
        {
            // A tile with localScale.x of -1 is mirrored, so its left and right wall tags are
            // swapped, while Wall_S keeps its tag.
            bool mirrored = tile.localScale.x == -1;
            Assert.Equal(mirrored ? "WALL_R" : "WALL_L", tile.Find("Wall_L").tag);
            Assert.Equal(mirrored ? "WALL_L" : "WALL_R", tile.Find("Wall_R").tag);
            Assert.Equal("WALL_S", tile.Find("Wall_S").tag);
        }
    }
}
