/*
 * Types out guide text one letter at a time into two Text lines. Lines come from a text asset
 * split on newlines, or from an announcement passed to ReloadScript. OnTextBox shows the box and
 * starts TextScroll, which restarts itself for each line up to endAtLine and then asks
 * StageDirectionCtrl for its next direction. A touch sets the type delay to 0 and shortens the gap
 * between lines; the original delays come back only after the finger lifts or when joyTouch is
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public class TextBoxMgr : MonoBehaviour 
{

    public GameObject textBox;
    public GameObject skipBox;
    public Text theText1;
    public Text theText2;
    public TextAsset textfile;

    public string[] textLines;

    public int currentLine;
    /// <summary>
    /// First line of the current script. TextScroll compares against it to tell the opening line
    /// from the ones after it.
    /// </summary>
    private int currentLineOrigin;
    public int endAtLine;
    public float typeDelay;
    /// <summary>
    /// Saved copies of the delays so they can be restored after a touch has changed them.
    /// </summary>
    private float typeDelayOrigin;
    public float nextLineDelay;
    private float nextLineDelayOrigin;

    private bool isSkip;

    //상시 조이 입력 허용
    public bool joyTouch;

    private StageDirectionCtrl stageDirCtrl;


    void Start () 
    {
        //안내문 처음에는 비활성화
        textBox.SetActive(false);
        skipBox.SetActive(false);
        
        //디버깅 안내문
        textfile = (TextAsset)Resources.Load("Text/text");

        typeDelayOrigin = typeDelay;
        nextLineDelayOrigin = nextLineDelay;
        // Taken before the split below, so the inspector start line counts as the script's first
        // line.
        currentLineOrigin = currentLine;


        stageDirCtrl = FindObjectOfType<StageDirectionCtrl>();

        joyTouch = false;

        //새로운 라인으로 넘기기
        if (textfile != null)
            textLines = textfile.text.Split('\n');

        //한 지시의 길이가 0 이면 지시끝 바로 이전까지 작동
        if (endAtLine == 0)
            endAtLine = textLines.Length - 1;
    }
	

    void Update () 
    {
        if(Input.touchCount > 0)
        {
            // Only the first touch counts. A delay of 0 makes TextScroll show the rest of the line
            // at once.
            if(Input.GetTouch(0).phase == TouchPhase.Began)
            {
                typeDelay = 0;
                nextLineDelay = 0.3f;
                isSkip = true;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                isSkip = false;
            }
        }
    }


    //가이드 텍스트 재시작
    public void ReloadScript(StageDirectionCtrl.AnnounceCtrl annCtrl)
    {
        if (annCtrl.scriptFile != null)
        {
            textLines = new string[1];

            textLines = annCtrl.scriptFile.text.Split('\n');
            // Sets both the working and the saved delays, so a skip from the previous script is
            // not restored over the new values.
            typeDelayOrigin = typeDelay = annCtrl.typeDelay;
            nextLineDelayOrigin = nextLineDelay = annCtrl.nextLineDelay;
            currentLine = annCtrl.currentLine;
            endAtLine = annCtrl.endAtLine;
            currentLineOrigin = currentLine;

            if (endAtLine == 0)
                endAtLine = textLines.Length - 1;

        }
    }

    public void OnTextBox()
    {
        textBox.SetActive(true);
        skipBox.SetActive(true);
        DisplayText();

        
    }

    public void SwitchTextBox(bool val)
    {
        textBox.SetActive(val);
    }

    private void DisplayText()
    {
        // currentLine must be a valid index into textLines.
        StartCoroutine(TextScroll(textLines[currentLine]));
    }

    private IEnumerator TextScroll(string lineOfText)
    {
        int letter = 0;
        int soundDelay = 0;

        //타이핑 사운드 딜레이 조절
        Text writeLine = theText1;

        //하나의 안내문 시작이 아닌 경우
        if (currentLine != currentLineOrigin)
        {
            theText1.text = "";
            theText2.text = "";

            theText2.text = textLines[currentLine - 1];
            writeLine = theText1;
        }
        else
        {
            theText1.text = "";
            theText2.text = "";

            yield return new WaitForSeconds(0.5f);
            writeLine = theText2;
        }

        //deelayTime 계속 갱신
        while (letter < lineOfText.Length)
        {
            writeLine.text += lineOfText[letter];
            letter++;
            
            yield return new WaitForSeconds(typeDelay);

            //타이핑 사운드 매 3번 주기로 출력
            if (soundDelay == 0)
            {
                MainSoundManager.instance.TypingSound();
            }

            //딜레이는 3주기로 실행
            soundDelay++;
            if (soundDelay == 3)
            {
                soundDelay = 0;
            }

            // With no delay, the line is filled in whole after the first letter and the loop ends.
            if (typeDelay == 0)
            {
                writeLine.text = "";
                writeLine.text = lineOfText;
                letter = lineOfText.Length;
            }
        }

        

        if (currentLine < endAtLine)
        {
            currentLine += 1;
            yield return new WaitForSeconds(nextLineDelay);

            // Delays go back to normal only when no touch is held, or always when joyTouch is set;
            // otherwise the fast settings carry over to the next line.
            if(!isSkip || joyTouch)
            {
                typeDelay = typeDelayOrigin;
                nextLineDelay = nextLineDelayOrigin;
            }

            DisplayText();

        }
        else
        {
            if(stageDirCtrl != null)
            {
                skipBox.SetActive(false);

                // Moves to the next direction only while directions remain; the skip box hides
                // either way.
                if(stageDirCtrl.currentDirectionNum < stageDirCtrl.directions.Length)
                {
                    stageDirCtrl.NextDirection();
                }
                
            }

        }
    }
}
