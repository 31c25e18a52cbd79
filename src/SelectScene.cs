/*
 * Drives the chapter select screen. Start shows chapter buttons 1 to 3 only when the matching
 * earlier chapter is cleared. Update shows the day counter from saveData[0]. OnButton stores the
 * chosen state in DataManager and loads GameScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectScene : MonoBehaviour {

	public Text uiDay;
	public Button[] btnList;

	// Use this for initialization
	void Start () 
	{
		DataManager data = DataManager.Instance;
		
		// Each button is unlocked by the chapter before it. For example, button 2 appears once
		// chapter 1 is cleared.
		btnList[1].gameObject.SetActive( data.ClearChapter0() );
		btnList[2].gameObject.SetActive( data.ClearChapter1() );
		btnList[3].gameObject.SetActive( data.ClearChapter2() );
	}
	
	// Update is called once per frame
	void Update () 
	{
		int nDay = DataManager.Instance.saveData[0];
		// Rewritten every frame, so changes to saveData[0] show at once. For example, 3 displays
		// as "3日目".
		uiDay.text = nDay.ToString()  + "日目";
	}

	public void OnButton( int buttonNumber )
	{
        // Once chapter 3 is cleared and slot 6 is still 0, any button goes to the ending instead
        // of the chosen chapter.
        if( DataManager.Instance.ClearChapter3() && DataManager.Instance.saveData[ 6 ] == 0 ){
            DataManager.Instance.SetState( SelectState.Ending );
            Debug.Log( "" + DataManager.Instance.ClearChapter3() + " " +  DataManager.Instance.saveData[ 6 ] );
            Application.LoadLevel( "GameScene" );
            return;
        }
			
		// A number outside 0 to 5 keeps the previous state but still loads GameScene.
		switch( buttonNumber )
		{
            case 0:  DataManager.Instance.SetState( SelectState.Chapter0 );  break;
            case 1:  DataManager.Instance.SetState( SelectState.Chapter1 );  break;
			case 2:  DataManager.Instance.SetState( SelectState.Chapter2 );  break;
			case 3:  DataManager.Instance.SetState( SelectState.Chapter3 );  break;
            case 4:  DataManager.Instance.SetState( SelectState.Chapter4 );  break;
            case 5:  DataManager.Instance.SetState( SelectState.Chapter5 );  break;
		}
		
		Application.LoadLevel( "GameScene" );
	}
}
