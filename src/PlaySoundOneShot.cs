/*
 * Shows the startup logo only once per run, using DataManager's startup flag. The first time, it
 * plays this object's sound, waits, fades both logo images out, plays DataManager's sound, then
 * hides the logo. On any later load of the scene it hides the logo at once and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class PlaySoundOneShot : MonoBehaviour
{
    AudioSource audioSource;

    void Start()
    {
        // The flag is already set, so this is a return to the scene. The logo is skipped entirely.
        if( DataManager.Instance.WasStartUp() ){
            GameObject.Find( "Rogo" ).SetActive(false);
            Destroy( gameObject );
            return;
        }

        DataManager.Instance.StartUp();
        StartCoroutine( StopPlayCorutine() );
    }

    void Update()
    {

    }

    IEnumerator StopPlayCorutine()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.Play();
        // Timeline: 3 seconds of logo, a 1-second fade, then the manager's sound starts about 4
        // seconds in.
        yield return new WaitForSeconds(3.0f);
        // フェードアウトアニメ再生
        GameObject.Find("Rogo").GetComponent<Image>().CrossFadeAlpha(0.0f,1.0f,false);
        GameObject.Find("RogoImage").GetComponent<Image>().CrossFadeAlpha(0.0f,1.0f,false);
        // 終了待ち
        yield return new WaitForSeconds(1.0f);

        DataManager.Instance.PlaySound();

        GameObject.Find( "Rogo" ).SetActive( false );
    }
}
