/*
 * Plays one scripted conversation for the chapter stored in DataManager, then returns to the
 * title. Start picks a script using a per-chapter visit counter in saveData, and sets the first
 * background and model visibility. Update reveals the current line a character at a time and calls
 * DoNext on each tap. DoNext either hurries an unfinished line or advances currentIndex, changing
 * the motion, background and model visibility for the new line. When no next line exists, Update
 * either starts FinishEventCorutine, which adds to the saved counters, saves and loads TitleScene,
 * or calls the Ad cut-in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using live2d;
using System.Collections.Generic;

public class TextSystem : MonoBehaviour
{
    public GameObject prefabEffect;
    public enum State
    {
        Messaging = 0,
        Close,
        Menu,
        Skip,
        Auto,
        QSave,
        QLoad
    }
    public Image uiBg;
    public Text uiMessage;
    public Text uiName;
    public Image[] uiImages;
    public Sprite[] sprImages;
    /// <summary>
    /// Never assigned here, so it stays at Messaging and Update draws the line every frame.
    /// </summary>
    State currentState;
    int currentIndex;
    /// <summary>
    /// Counts revealed characters rather than seconds, because Update scales deltaTime by
    /// TEXT_SPEED.
    /// </summary>
    float elapsedTime;
    /// <summary>
    /// Characters revealed per second; DoNext raises it to 70 to hurry a line and sets it back to
    /// 25 for each new line.
    /// </summary>
    int TEXT_SPEED = 25;
    SerifList serifList = new SerifList();
    /// <summary>
    /// Set when the finish coroutine starts, so Update launches it just once.
    /// </summary>
    bool inkeylock = false;
    DebugUI uiDebug;
	void Start ()
	{
        uiDebug = GetComponent<DebugUI>();
        // Each chapter has its own visit counter in saveData: indexes 2 to 5 for Chapter0 to
        // Chapter3, and 6 for Ending. While the counter is at or under the chapter's limit, the
        // numbered script for that visit loads and the counter goes up; after that, GetBool picks
        // one of two loop scripts. For example, Chapter2's limit of 4 plays chapter_2_0 to
        // chapter_2_4 over five visits, and the sixth visit gets Loop_04 or Loop_05.
        SelectState state = DataManager.Instance.GetState();
        int num=0;
        switch (state)
        {
            case SelectState.Chapter0:
                num = DataManager.Instance.saveData[2];
                if (num<=3)
                {
                    serifList.Load("Text/chapter_0_" + num.ToString());
                    DataManager.Instance.saveData[2]++;
                   
                }
                else
                {
                    if (this.GetBool())
                    {
                        if (DataManager.Instance.ClearChapter1())
                        {
                            // 2週目以降
                            serifList.LoadRandom("Text/Loop_10");
                        }
                        else if (DataManager.Instance.ClearChapter1())   
                        {
                            // 2週目以降
                            serifList.LoadRandom("Text/Loop_10");
                        }
                        else
                        {
                            // 2週目以降
                            serifList.LoadRandom("Text/Loop_00");
                        }
                    }
                    else
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_01");
                    }
                }
                break;
            case SelectState.Chapter1:
                num = DataManager.Instance.saveData[3];
                if (num <= 3)
                {
                    serifList.Load("Text/chapter_1_" + num.ToString());
                    DataManager.Instance.saveData[3]++;
                }
                else
                {
                    if (this.GetBool())
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_02");
                    }
                    else
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_03");
                    }
                }
                break;
            case SelectState.Chapter2:
                num = DataManager.Instance.saveData[4];
                if (num <= 4)
                {
                    serifList.Load("Text/chapter_2_" + num.ToString());
                    DataManager.Instance.saveData[4]++;
                }
                else
                {
                    if (this.GetBool())
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_04");
                    }
                    else
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_05");
                    }
                }
                break;
            case SelectState.Chapter3:
                num = DataManager.Instance.saveData[5];
                if (num <= 1)
                {
                    serifList.Load("Text/chapter_3_" + num.ToString());
                    DataManager.Instance.saveData[5]++;
                }
                else
                {
                    if (this.GetBool())
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_06");
                    }
                    else
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_07");
                    }
                }
                break;
            case SelectState.Ending:
                num = DataManager.Instance.saveData[6];
                if (num <= 0)
                {
                    serifList.Load("Text/chapter_4_" + (num).ToString());
                    DataManager.Instance.saveData[6]++;
                }
                else
                {
                    if (this.GetBool())
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_06");
                    }
                    else
                    {
                        // 2週目以降
                        serifList.LoadRandom("Text/Loop_07");
                    }
                }
                break;
            // Chapter4 to Chapter6 match no case, so, as with None, no script is loaded here.
            case SelectState.None:
                Debug.Log("Invalid State None.");
                break;
        }


        // 最初の背景を設定
        string bgName = serifList.serifInfoList[0].BGFileName;
        // An empty file name keeps the background already set in the scene.
        if (bgName != string.Empty)
        {
            uiBg.sprite = Resources.Load<Sprite>("Sprite/" + bgName);
        }

        // 最初のキャラモデルの表示設定
        int isRender=serifList.serifInfoList[0].CharaRenderEnable;
        // The flag is -1 to leave the model as it is, 1 to show it; any other value hides it.
        if (isRender !=-1)
        {
            uiDebug.SetRenderEnable(isRender==1?true:false);
        }
        UpdateFont();
    }
	
    void Update ()
    {
        // At 25 a second, a 10-character line shows in full after 0.4 seconds.
        elapsedTime += Time.deltaTime * TEXT_SPEED;
        switch (currentState)
        {
            case State.Messaging:
                {
                    string message = serifList.GetMessage(currentIndex);
                    // The shown count stops at the line's length, so a hurried line (70 a second) that
                    // steps past its end in one frame still ends whole.
                    uiMessage.text = message.Substring(0, System.Math.Min((int)elapsedTime, message.Length));
                    uiName.text = serifList.GetName(currentIndex);
                    break;
                }
        }

        // タッチ入力
        if (InputEx.IsTouchBegan)
        {
            DoNext();
        }

        // While the lock is unset this check runs every frame. 80 of 100 rolls start the finish
        // coroutine and set the lock, while the rest call the ad cut-in without locking, so the
        // roll repeats on the next frame.
        if (!serifList.Exist(currentIndex + 1) && !inkeylock)
        {
            Debug.Log("Serif has not exist");
            if (Random.Range(0, 100) < 80)
            {
                StartCoroutine(FinishEventCorutine());
                inkeylock = true;
            }
            else
            {
                FindObjectOfType<Ad>().ClickedAdCutinButton();
            }
        }
    }

    public IEnumerator FinishEventCorutine()
    {
        // Index 0 counts finished conversations and index 1 gathers the first line's GetPoint. The
        // checked block makes an overflow of either sum throw, and the catch then sets the point
        // total at index 1 to zero.
        try
        {
            checked
            {
                ++DataManager.Instance.saveData[0];
                DataManager.Instance.saveData[1] += serifList.serifInfoList[0].GetPoint;
            }
        }
        catch
        {
            DataManager.Instance.saveData[1] = 0;
            DataManager.Instance.saveData[1] = 0;
        }

        
        Instantiate(prefabEffect);

        // The effect plays for three seconds before saving; this Save also stores the chapter
        // counter that Start increased.
        yield return new WaitForSeconds(3f);
        DataManager.Instance.Save();
        Application.LoadLevel("TitleScene");
    }

    public void DoNext()
    {
        // On the last line taps do nothing here, since ending the conversation is left to Update.
        if (!serifList.Exist(currentIndex + 1))
        {
            Debug.Log("Serif has not exist");
            return;
        }

        // テキストが完了していなければ完了させて処理をスキップ
        {
            var message = serifList.GetMessage(currentIndex);
            // A first tap on a line that is still revealing only hurries it; a later tap, once the
            // line is whole, advances.
            bool isUnfinished = IsUnfinishedText(message, elapsedTime);
            if (isUnfinished)
            {
                TEXT_SPEED = 70;
                return;
            }
        }

        currentIndex++;

        // 次のモーションに変更
        int animationIndex=serifList.serifInfoList[currentIndex].AnimationIndex;
        uiDebug.SetMotion(animationIndex);

        // 次の背景を設定
        string bgName = serifList.serifInfoList[currentIndex].BGFileName;
        if (bgName != string.Empty)
        {
            // 非同期で背景を読み込み
            StartCoroutine(LoadAsyncSpriteCoroutine("Sprite/" + bgName));
        }

        // キャラモデルの表示設定
        int isRender = serifList.serifInfoList[currentIndex].CharaRenderEnable;
        if (isRender != -1)
        {
            uiDebug.SetRenderEnable(isRender == 1 ? true : false);
        }


        // Reset after the new index is set, so the next line reveals from its first character at
        // normal speed.
        TEXT_SPEED = 25;
        elapsedTime = 0f;
    }
    public IEnumerator LoadAsyncSpriteCoroutine(string filePath)
    {
        ResourceRequest resReq = Resources.LoadAsync<Sprite>(filePath);

		// Polls once a frame; if two loads overlap, whichever finishes last sets the background.
		while (!resReq.isDone){
			yield return 0;
		}



        uiBg.sprite = (resReq.asset) as Sprite;
    }
    public bool IsUnfinishedText(string text, float _elapsedTime)
    {
        // Needs elapsedTime to reach length + 1, a beat after the last character: for 10
        // characters, 10.5 still counts as unfinished and 11 does not.
        return (int)_elapsedTime < text.Length + 1;
    }
    public void UpdateFont()
    {
        // Shows saveData[1] as digit sprites, lowest digit in uiImages[0], after every slot is
        // reset to sprImages[0]. For 305, digit is 3 and the slots read 5, 0, 3. sprImages is
        // indexed by digit value, and uiImages needs a slot for each digit.
        int num = DataManager.Instance.saveData[1];
        int digit = (int)(Mathf.Log10(num)) + 1;

        for (int i = 0; i < uiImages.Length; i++)
            uiImages[i].sprite = sprImages[0];

        for (int i = 0; i < digit; i++)
        {
            int number = num % 10;
            uiImages[i].sprite = sprImages[number];
            num = num / 10;
        }
    }
    public string GetRoot()
    {
        // Maps the system language to a folder prefix, falling back to JP/ for any other language.
        if (Application.systemLanguage == SystemLanguage.Japanese)
        {
            return "JP/";
        }
        if (Application.systemLanguage == SystemLanguage.English)
        {
            return "EN/";
        }
        if (Application.systemLanguage == SystemLanguage.Chinese)
        {
            return "Ch/";
        }
        return "JP/";
    }
    private bool GetBool()
    {
        // Range over ints gives 0 to 99, and only 51 to 99 pass, so true comes up 49 times in 100.
        return (Random.Range(0, 100) > 50);
    }
}
