/*
 * Title menu: the start button loads SelectScene, the credit button opens objPanel, and the finish
 * button quits. While the panel is open, Update closes it on the first touch or left mouse press.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScene : MonoBehaviour 
{
    public GameObject objPanel;
	void Start ()
	{
	
	}
	
	void Update ()
	{
        if (objPanel.activeSelf)
        {
            
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began || Input.GetMouseButtonDown(0))
            {
                objPanel.SetActive(false);
            }
        }
	}
    public void OnButtonStart()
    {
        Application.LoadLevel("SelectScene");
    }
    public void OnButtonCrezit()
    {
        objPanel.SetActive(true);
    }
    public void OnButtonFinish()
    {
        Application.Quit();
    }
}
