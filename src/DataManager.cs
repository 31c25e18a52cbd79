/*
 * Keeps the game's save array and progress state in one persistent object that survives scene
 * loads. On first Awake it reads the array through the FileClass on the same object, or creates
 * and saves defaults when nothing valid can be read. Other scenes reach it through Instance to
 * read progress counters, to store the chapter chosen on the select screen, and to check the
 * once-per-run startup flag. Chapter clear checks all compare saveData[1] against rising
 * thresholds.
 */
using UnityEngine;

[RequireComponent(typeof(FileClass))]
public class DataManager : MonoBehaviour {

    // MEMO: セーブが全消去される予定が入ったら値を大きく変更してください
	//------
	private const int MAX_FLAG_0 = 110;
	/// <summary>
	/// Thresholds rise by chapter, so clearing a later chapter implies every earlier check is also
	/// true.
	/// </summary>
	private const int MAX_FLAG_1 = 400;
	private const int MAX_FLAG_2 = 1000;
	private const int MAX_FLAG_3 = 2000;

	//------

	static DataManager m_Instance = null;
	public static DataManager Instance
	{
		// Looked up lazily on first access, and cached until OnDestroy clears it.
		get{ return m_Instance ?? (m_Instance = FindObjectOfType<DataManager>()); }
	}

	FileClass			comFile;
	public int[]			saveData;

    bool wasStartup;

    public SelectState eState;

	// Use this for initialization
	void Awake () 
	{
		// The count includes this object, so two or more means another manager already exists,
		// usually one kept from an earlier scene. The newcomer destroys itself before it can be
		// marked persistent.
		if (FindObjectsOfType<DataManager>().Length >= 2)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		comFile	= GetComponent<FileClass>();
		
		saveData = comFile.LoadItemDatas();
		if( saveData == null ){
			// Seven slots, with slot 0 starting at 1. SelectScene shows slot 0 as the day number.
			// Saving at once means the next launch finds a valid file.
			saveData = new int[]{1, 0, 0, 0, 0, 0, 0};
			Save();
		}
	}

	//------
	public void Save()
	{
		if( saveData != null ){
			comFile.SaveItemDatas(saveData);
		}
	}
	//------
	public void Load()
	{
		if( saveData != null ){
			saveData = comFile.LoadItemDatas();
		}
	}

    void OnDestroy()
    {
        m_Instance = null;
    }

    public bool WasStartUp()
    {
        return wasStartup;
    }

    public void StartUp()
    {
        wasStartup = true;
    }

    public void SetState( SelectState state )
    {
        // Only None is logged. Every value, None included, is still stored below.
        switch( state )
        {
            case SelectState.Chapter0:  break;
            case SelectState.Chapter1:  break;
            case SelectState.Chapter2:  break;
            case SelectState.Chapter3:  break;
            case SelectState.Ending:  break;
            case SelectState.None:  Debug.Log( "None????"); break;
        }

        eState = state;
    }

    public SelectState GetState()
    {
        return eState;
    }

    public void PlaySound()
    {
        // Plays the AudioSource on this same object.
        GetComponent<AudioSource>().Play();
    }

    public bool ClearChapter0()
    {
        // Strictly greater than: a counter of 111 clears chapter 0, but 110 does not.
        return (saveData[1] > MAX_FLAG_0);
    }

    public bool ClearChapter1()
    {
        return (saveData[1] > MAX_FLAG_1);
    }

    public bool ClearChapter2()
    {
        return (saveData[1] > MAX_FLAG_2);
    }

    public bool ClearChapter3()
    {
        return (saveData[1] > MAX_FLAG_3);
    }
}
