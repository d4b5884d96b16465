/*
 * Holds a fixed table of colour rows, each row being three hex strings. It picks one row at random
 * and paints a background material, three building sprites and a character sprite with that row's
 * colours. It can apply the colours at once, or step the current colours toward the new ones over
 * about thirty frames. initArray fills three parallel lists, and randomColor stores a row index in
 * a static field. initColor applies the row immediately, while initColorWithAnim computes
 * per-frame steps and directions and sets a flag that Update polls every frame. A fade starts from
 * whatever cColor1 and cColor2 hold at that moment, so initColor or the inspector values decide
 * where it begins.
 */
using System;
using System.Collections;
using UnityEngine;

public class Gradient : MonoBehaviour
{
    /// <summary>
    /// The current pair of colours. They are public, so Unity serializes them, and values set in
    /// the inspector replace these initializers. cColor1 feeds the background's _Color2, and
    /// cColor2 feeds _Color and all three building sprites.
    /// </summary>
    public Color cColor1 = new Color(0f, 0f, 0f, 1f);
    public Color cColor2 = new Color(0f, 0f, 0f, 1f);
    /// <summary>
    /// This field is static, so every Gradient instance shares it: calling randomColor on one
    /// instance changes the row that all the others read. It starts at 0, the first row.
    /// </summary>
    private static int randNumber = 0;
    public SpriteRenderer background;
    public SpriteRenderer build1;
    public SpriteRenderer build2;
    public SpriteRenderer build3;
    public SpriteRenderer tiles;
    public SpriteRenderer tilesBg;
    /// <summary>
    /// Set to true only by initColorWithAnim, and cleared by Update once both colours have reached
    /// their targets.
    /// </summary>
    private bool isColorAnim;
    /// <summary>
    /// Divisor for Mathf.PingPong; with 1, t rises from 0 to 1 and falls back to 0 once a second.
    /// </summary>
    private float duration = 1f;
    /// <summary>
    /// The three lists are parallel: index i in each one forms a single row, and one index reads
    /// from all three, so they must stay the same length.
    /// </summary>
    private ArrayList color1Array = new ArrayList();
    private ArrayList color2Array = new ArrayList();
    private ArrayList color3Array = new ArrayList();
    /// <summary>
    /// Target colours for the fade, taken from the chosen row by initColorWithAnim.
    /// </summary>
    private Color nColor1 = new Color(0f, 0f, 0f, 1f);
    private Color nColor2 = new Color(0f, 0f, 0f, 1f);
    /// <summary>
    /// Per-channel step added each frame, equal to one thirtieth of the distance from the current
    /// colour to the target.
    /// </summary>
    private Color nColor1Diff = new Color(0f, 0f, 0f, 1f);
    private Color nColor2Diff = new Color(0f, 0f, 0f, 1f);
    /// <summary>
    /// Per-channel direction stored as +1 or -1 in float channels; ColorDiff only tests its sign.
    /// </summary>
    private Color nColor1Flag = new Color(0f, 0f, 0f, 1f);
    private Color nColor2Flag = new Color(0f, 0f, 0f, 1f);

    /// <summary>
    /// Needs at least six characters read as RR, GG and BB. A shorter string makes Substring throw,
    /// and non-hex digits make byte.Parse throw a FormatException. HexNumber accepts both cases,
    /// which the table mixes. Color32 converts to Color by dividing by 255, so "FF" gives 1.0.
    /// </summary>
    private Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32(r, g, b, 255);
    }
    /// <summary>
    /// Adds dif to each parsed channel, and the byte cast wraps modulo 256. For example, 240 plus
    /// 32 gives 272, which is stored as 16 rather than capped at 255.
    /// </summary>
    private Color HexToColorVal(string hex, byte dif)
    {
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);

        return new Color32((byte)(r + dif), (byte)(g + dif), (byte)(b + dif), 255);
    }
    // 컬러 배열 넣기.
    public void initArray()
    {
 
        // Each call appends rows without clearing the lists first, so calling initArray twice
        // gives every row two indices and doubles Count.
        color1Array.Add("DA22FF");
        color2Array.Add("9733EE");
        color3Array.Add("DEE2EF");

        color1Array.Add("E5E5BE");
        color2Array.Add("003973");
        color3Array.Add("C0D4DE");

        color1Array.Add("FF512F");
        color2Array.Add("DD2476");
        color3Array.Add("D9C8CC");

        color1Array.Add("AA076B");
        color2Array.Add("61045F");
        color3Array.Add("DEC6D4");

        color1Array.Add("93F9B9");
        color2Array.Add("1D976C");
        color3Array.Add("CEE5DD");

        color1Array.Add("16222A");
        color2Array.Add("3A6073");
        color3Array.Add("D1DEE5");

        color1Array.Add("614385");
        color2Array.Add("516395");
        color3Array.Add("D9DEEA");

        color1Array.Add("134E5E");
        color2Array.Add("71B280");
        color3Array.Add("DCEADF");

        color1Array.Add("3D7EAA");
        color2Array.Add("FFE47A");
        color3Array.Add("E7E4D5");

        color1Array.Add("283048");
        color2Array.Add("859398");
        color3Array.Add("D9E6EA");

        color1Array.Add("24C6DC");
        color2Array.Add("514A9D");
        color3Array.Add("DFDEEC");

        color1Array.Add("DC2424");
        color2Array.Add("4A569D");
        color3Array.Add("D3D6E7");

        color1Array.Add("FFEDBC");
        color2Array.Add("ED4264");
        color3Array.Add("EADCDC");

        color1Array.Add("7474BF");
        color2Array.Add("348AC7");
        color3Array.Add("DEDEEC");

        color1Array.Add("EC6F66");
        color2Array.Add("F3A183");
        color3Array.Add("F1E3E2");

        color1Array.Add("5f2c82");
        color2Array.Add("49a09d");
        color3Array.Add("D9ECEC");

        color1Array.Add("FC354C");
        color2Array.Add("0ABFBC");
        color3Array.Add("DCECEC");

        color1Array.Add("f857a6");
        color2Array.Add("ff5858");
        color3Array.Add("ECDEE5");

        color1Array.Add("d53369");
        color2Array.Add("cbad6d");
        color3Array.Add("E7E2D7");

        color1Array.Add("333333");
        color2Array.Add("e9d362");
        color3Array.Add("EAEAD7");

        color1Array.Add("c21500");
        color2Array.Add("ffc500");
        color3Array.Add("E7E3D7");

        color1Array.Add("E6DADA");
        color2Array.Add("274046");
        color3Array.Add("D7E4E9");

        color1Array.Add("00d2ff");
        color2Array.Add("3a7bd5");
        color3Array.Add("D9E7EA");

        color1Array.Add("B993D6");
        color2Array.Add("8CA6DB");
        color3Array.Add("EFE9F3");

        color1Array.Add("649173");
        color2Array.Add("DBD5A4");
        color3Array.Add("F1F0E5");

        color1Array.Add("606c88");
        color2Array.Add("3f4c6b");
        color3Array.Add("DCE0EA");

        color1Array.Add("FBD3E9");
        color2Array.Add("BB377D");
        color3Array.Add("F1E0E9");

        color1Array.Add("ADD100");
        color2Array.Add("7B920A");
        color3Array.Add("EFF1E5");

        color1Array.Add("FF4E50");
        color2Array.Add("F9D423");
        color3Array.Add("ECE9DC");

        color1Array.Add("F0C27B");
        color2Array.Add("4B1248");
        color3Array.Add("ECE5D9");

        color1Array.Add("9D50BB");
        color2Array.Add("6E48AA");
        color3Array.Add("F0E7F3");

        color1Array.Add("556270");
        color2Array.Add("FF6B6B");
        color3Array.Add("D5DEE7");

        color1Array.Add("00c6ff");
        color2Array.Add("0072ff");
        color3Array.Add("D7E6EA");

        color1Array.Add("52c234");
        color2Array.Add("061700");
        color3Array.Add("E9F1E7");

        color1Array.Add("73C8A9");
        color2Array.Add("373B44");
        color3Array.Add("DEECE7");

        color1Array.Add("D38312");
        color2Array.Add("A83279");
        color3Array.Add("EFE9E0");

        color1Array.Add("1e130c");
        color2Array.Add("9a8478");
        color3Array.Add("ECE4DE");

        color1Array.Add("948E99");
        color2Array.Add("2E1437");
        color3Array.Add("EFE0E0");

        color1Array.Add("360033");
        color2Array.Add("0b8793");
        color3Array.Add("DEEDEF");

        color1Array.Add("FFA17F");
        color2Array.Add("00223E");
        color3Array.Add("EEE3E0");

        color1Array.Add("43cea2");
        color2Array.Add("185a9d");
        color3Array.Add("E5F1ED");

        color1Array.Add("ffb347");
        color2Array.Add("ffcc33");
        color3Array.Add("F1EBE2");

        color1Array.Add("517fa4");
        color2Array.Add("243949");
        color3Array.Add("DEE7EF");

        color1Array.Add("ff0084");
        color2Array.Add("33001b");
        color3Array.Add("F1E2EA");

        color1Array.Add("00bf8f");
        color2Array.Add("001510");
        color3Array.Add("DEEFEA");

        color1Array.Add("136a8a");
        color2Array.Add("267871");
        color3Array.Add("DEEAEF");

        color1Array.Add("F1F2B5");
        color2Array.Add("135058");
        color3Array.Add("EEEFDE");

        color1Array.Add("6A9113");
        color2Array.Add("141517");
        color3Array.Add("EAEFE0");

        color1Array.Add("525252");
        color2Array.Add("3d72b4");
        color3Array.Add("E0E6EF");

        color1Array.Add("BA8B02");
        color2Array.Add("181818");
        color3Array.Add("EFEBE0");

        color1Array.Add("CCCCB2");
        color2Array.Add("757519");
        color3Array.Add("EFEFE0");

        color1Array.Add("2c3e50");
        color2Array.Add("3498db");
        color3Array.Add("E0E7EF");

        color1Array.Add("005C97");
        color2Array.Add("363795");
        color3Array.Add("E2EBF1");

        color1Array.Add("f46b45");
        color2Array.Add("eea849");
        color3Array.Add("F1ECE5");

        color1Array.Add("673AB7");
        color2Array.Add("512DA8");
        color3Array.Add("E8E2F1");

        color1Array.Add("FFB75E");
        color2Array.Add("ED8F03");
        color3Array.Add("F1EBE5");

        color1Array.Add("403A3E");
        color2Array.Add("BE5869");
        color3Array.Add("EFE0EA");

        color1Array.Add("C02425");
        color2Array.Add("F0CB35");
        color3Array.Add("F1EEE5");

        color1Array.Add("B24592");
        color2Array.Add("F15F79");
        color3Array.Add("F1E2EC");

        color1Array.Add("457fca");
        color2Array.Add("5691c8");
        color3Array.Add("E0E7EF");

        color1Array.Add("6a3093");
        color2Array.Add("a044ff");
        color3Array.Add("ECE5F1");

        color1Array.Add("fd746c");
        color2Array.Add("ff9068");
        color3Array.Add("F1E5E5");

        color1Array.Add("2F7336");
        color2Array.Add("AA3A38");
        color3Array.Add("E5F1E6");

        color1Array.Add("4DA0B0");
        color2Array.Add("D39D38");
        color3Array.Add("F1F0E7");

        color1Array.Add("5A3F37");
        color2Array.Add("2C7744");
        color3Array.Add("F1E7E5");

        color1Array.Add("2980b9");
        color2Array.Add("2c3e50");
        color3Array.Add("E4ECF1");

        color1Array.Add("0099F7");
        color2Array.Add("F11712");
        color3Array.Add("E2ECF1");

        color1Array.Add("834d9b");
        color2Array.Add("d04ed6");
        color3Array.Add("EDE5F1");

        color1Array.Add("4B79A1");
        color2Array.Add("283E51");
        color3Array.Add("E5EBF1");

        color1Array.Add("1D4350");
        color2Array.Add("A43931");
        color3Array.Add("E5EEF1");

        color1Array.Add("EECDA3");
        color2Array.Add("EF629F");
        color3Array.Add("E7EFF1");

        color1Array.Add("16BFFD");
        color2Array.Add("CB3066");
        color3Array.Add("E5EEF1");

        color1Array.Add("ff4b1f");
        color2Array.Add("ff9068");
        color3Array.Add("F1E7E5");

        color1Array.Add("FF5F6D");
        color2Array.Add("FFC371");
        color3Array.Add("F1E7E8");

        color1Array.Add("2196f3");
        color2Array.Add("f44336");
        color3Array.Add("E5ECF1");

        color1Array.Add("00d2ff");
        color2Array.Add("928DAB");
        color3Array.Add("E7EFF1");

        color1Array.Add("3a7bd5");
        color2Array.Add("3a6073");
        color3Array.Add("E5EAF1");

        color1Array.Add("0B486B");
        color2Array.Add("F56217");
        color3Array.Add("E7EFF3");

        color1Array.Add("e96443");
        color2Array.Add("904e95");
        color3Array.Add("F1E5E5");

        color1Array.Add("2C3E50");
        color2Array.Add("4CA1AF");
        color3Array.Add("E5EBF1");

        color1Array.Add("2C3E50");
        color2Array.Add("FD746C");
        color3Array.Add("E5EBF1");

        color1Array.Add("42275a");
        color2Array.Add("734b6d");
        color3Array.Add("EBE5F1");

        color1Array.Add("808080");
        color2Array.Add("3fada8");
        color3Array.Add("F1E5E5");

        color1Array.Add("ffd89b");
        color2Array.Add("19547b");
        color3Array.Add("F1ECE5");

        color1Array.Add("4ECDC4");
        color2Array.Add("556270");
        color3Array.Add("E5F1F0");

        color1Array.Add("3a6186");
        color2Array.Add("89253e");
        color3Array.Add("E0E8EF");

        color1Array.Add("de6161");
        color2Array.Add("2657eb");
        color3Array.Add("F1E5E5");

        color1Array.Add("ff00cc");
        color2Array.Add("333399");
        color3Array.Add("F1E5EF");

        color1Array.Add("f4c4f3");
        color2Array.Add("fc67fa");
        color3Array.Add("F1EBF0");

        color1Array.Add("F3904F");
        color2Array.Add("3B4371");
        color3Array.Add("F1EAE5");

        color1Array.Add("67B26F");
        color2Array.Add("4ca2cd");
        color3Array.Add("E5F1E6");

        color1Array.Add("3494E6");
        color2Array.Add("EC6EAD");
        color3Array.Add("E7EEF3");

        color1Array.Add("DCE35B");
        color2Array.Add("45B649");
        color3Array.Add("F3F3E6");

        color1Array.Add("E8CBC0");
        color2Array.Add("636FA4");
        color3Array.Add("F1E8E4");

        color1Array.Add("093028");
        color2Array.Add("237A57");
        color3Array.Add("E7F3F1");

        color1Array.Add("43C6AC");
        color2Array.Add("191654");
        color3Array.Add("E9F3F2");

        color1Array.Add("4568DC");
        color2Array.Add("B06AB3");
        color3Array.Add("E7EAF3");

        color1Array.Add("44A08D");
        color2Array.Add("093637");
        color3Array.Add("E5F1EF");

    }

    // 새로운 배경 색으로 변경 하기 위한 초기화.
    public void initColorWithAnim()
    {
        // Needs initArray to have run and randNumber to be inside the lists; otherwise the
        // ArrayList indexer throws ArgumentOutOfRangeException.
        string c1Str="314755", c2Str="26a0da";

    
        c1Str = (string)color1Array[randNumber];
        c2Str = (string)color2Array[randNumber];

        nColor1 = HexToColor(c1Str);
        nColor2 = HexToColor(c2Str);

        // The step is one thirtieth of the gap, so the fade takes about thirty Update frames
        // whatever the frame rate. For example, a current r of 0.2 and a target of 0.8 give 0.02
        // per frame.
        nColor1Diff.r = (nColor1.r - cColor1.r) / 30f;
        nColor1Diff.g = (nColor1.g - cColor1.g) / 30f;
        nColor1Diff.b = (nColor1.b - cColor1.b) / 30f;

        nColor2Diff.r = (nColor2.r - cColor2.r) / 30f;
        nColor2Diff.g = (nColor2.g - cColor2.g) / 30f;
        nColor2Diff.b = (nColor2.b - cColor2.b) / 30f;

        // A zero step gives -1, which makes ColorDiff assign the target on the very first frame,
        // so an unchanged channel finishes at once.
        nColor1Flag.r = nColor1Diff.r > 0 ? 1 : -1;
        nColor1Flag.g = nColor1Diff.g > 0 ? 1 : -1;
        nColor1Flag.b = nColor1Diff.b > 0 ? 1 : -1;

        nColor2Flag.r = nColor2Diff.r > 0 ? 1 : -1;
        nColor2Flag.g = nColor2Diff.g > 0 ? 1 : -1;
        nColor2Flag.b = nColor2Diff.b > 0 ? 1 : -1;

        // Update starts stepping on its next frame, beginning from the present cColor1 and
        // cColor2.
        isColorAnim = true;
    }

    // 컬러 설정하기.
    public void initColor()
    {
        // Sets the current colours directly, with no fade. It has the same preconditions as
        // initColorWithAnim and leaves isColorAnim unchanged.
        string c1Str="314755", c2Str="26a0da";

        c1Str = (string)color1Array[randNumber];
        c2Str = (string)color2Array[randNumber];

        cColor1 = HexToColor(c1Str);
        cColor2 = HexToColor(c2Str);

        // Reading SpriteRenderer.material gives the renderer its own material instance, so other
        // renderers that use the shared material are not affected.
        if (background != null)
        {
            float t = Mathf.PingPong(Time.time, duration) / duration;
            background.material.SetColor("_Color", Color.Lerp(cColor2, cColor2, t));
            background.material.SetColor("_Color2", Color.Lerp(cColor1, cColor1, t));
        }
        if (build1 != null)
        {
            // Every building sprite gets the row's second colour, parsed again from the same
            // string.
            build1.color = HexToColor(c2Str);
        }
        if (build2 != null)
        {
            build2.color = HexToColor(c2Str);
        }
        if (build3 != null)
        {
            build3.color = HexToColor(c2Str);
        }
        if (tiles != null)
        {
        }
        if (tilesBg != null)
        {
        }
    }

    // 랜덤 넘버 생성.
    public void randomColor()
    {
        // The integer overload of Random.Range excludes the maximum, so the index runs from 0 to
        // Count - 1. With empty lists it returns 0, and any later lookup then throws.
        randNumber = UnityEngine.Random.Range(0, color1Array.Count);
    }

    /// <summary>
    /// The object must have a SpriteRenderer; if it has none, GetComponent returns null and setting
    /// the colour throws.
    /// </summary>
    public void setCharColor(GameObject goc)
    {
        // The character takes the third colour of the row in use.
        goc.GetComponent<SpriteRenderer>().color = HexToColor((string)color3Array[randNumber]);
 
    }
    /// <summary>
    /// Moves c1 one step toward c2 while c1 is still on the side that flag expects, and assigns c2
    /// exactly once c1 reaches or passes it. The test runs before the step is added, so the value
    /// can overshoot for one frame. With c1 = 0.5, c2 = 0.6 and dif = 0.04, successive calls give
    /// 0.54, 0.58, 0.62 and then 0.6.
    /// </summary>
    public float ColorDiff(float c1, float c2, float dif, float flag)
    {
          if (flag > 0)
          {
            if (c1 < c2)
            {

                c1 += dif;
            }
            else
            {
                c1 = c2;
            }
        }
        else
        {
            // A zero or negative flag means a falling channel: dif is negative here, so adding it
            // moves c1 down.
            if (c1 > c2)
            {
                c1 += dif;
            }
            else
            {
                c1 = c2;
            }
        }

        return c1;
    }
    /// <summary>
    /// Runs once per frame while a fade is active. The fade ends only when every channel of both
    /// colours equals its target.
    /// </summary>
    void Update()
    {
        if (isColorAnim == true)
        {

            float r = ColorDiff(cColor1.r, nColor1.r, nColor1Diff.r, nColor1Flag.r);
            float g = ColorDiff(cColor1.g, nColor1.g, nColor1Diff.g, nColor1Flag.g);
            float b = ColorDiff(cColor1.b, nColor1.b, nColor1Diff.b, nColor1Flag.b);
 
            // Alpha is forced to 1 whatever the earlier colour had.
            cColor1 = new Color(r, g, b, 1);
            bool c1End = false;
            // Exact float equality is reachable here because ColorDiff assigns the target value
            // itself once a channel arrives.
            if (r == nColor1.r && g == nColor1.g && b == nColor1.b)
            {
                c1End = true;
            }

            r = ColorDiff(cColor2.r, nColor2.r, nColor2Diff.r, nColor2Flag.r);
            g = ColorDiff(cColor2.g, nColor2.g, nColor2Diff.g, nColor2Flag.g);
            b = ColorDiff(cColor2.b, nColor2.b, nColor2Diff.b, nColor2Flag.b);


            cColor2 = new Color(r, g, b, 1);
            bool c2End = false;
            if (r == nColor2.r && g == nColor2.g && b == nColor2.b)
            {
                c2End = true;
            }
 

            // Pushes the stepped colours to the same targets that initColor uses, so a finished
            // fade matches what an instant initColor of the same row would show.
            if (background != null)
            {
                 float t = Mathf.PingPong(Time.time, duration) / duration;
                 background.material.SetColor("_Color", Color.Lerp(cColor2, cColor2, t));
                 background.material.SetColor("_Color2", Color.Lerp(cColor1, cColor1, t));
            }
            if (build1 != null)
            {
                build1.color = cColor2;
            }
            if (build2 != null)
            {
                build2.color = cColor2;
            }
            if (build3 != null)
            {
                build3.color = cColor2;
            }
            if (tiles != null)
            {
            }
            if (tilesBg != null)
            {
            }
            // Both colours must finish before the flag clears. The one that arrives first keeps
            // being assigned its exact target on each later frame, so it stays put.
            if(c1End==true && c2End==true)
            {
                isColorAnim = false;
            }
        }
    }
}
