/*
 * Plays the menu intro and starts the game. One second after Start, each animal in kandang begins
 * its movement; three seconds later the menu canvas appears, and the banner call follows a second
 * after that. ClickBtnPlay plays a click sound and requests the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuMan : MonoBehaviour
{
    public List<AnimalScript> kandang;
    public GameObject obj_canvas;

    public AudioSource sfx_player;
    public AudioClip sfx_click_button;

    public void PlaySFX(AudioClip tmp)
    {
        sfx_player.clip = tmp;
        sfx_player.Play();
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(StartingAnimation());        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ClickBtnPlay()
    {
        PlaySFX(sfx_click_button);
        Fade.LoadScene("main");
        AdMobsScripts.instance.HideBannerAds();
    }

    public IEnumerator StartingAnimation()
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < kandang.Count; i++)
        {
            kandang[i].PlayAnimationStarter();
        }

        yield return new WaitForSeconds(3);

        obj_canvas.SetActive(true);

        yield return new WaitForSeconds(1);

        AdMobsScripts.instance.ShowBannerAds();
    }

    

}
