/*
 * Keeps one background-music player alive across scene loads: the first instance survives through
 * DontDestroyOnLoad, any later copy destroys itself, and Start plays the assigned clip.
 */
using UnityEngine;

public class BGMScript : MonoBehaviour
{
    public static BGMScript BGMScript_Instance;

    public AudioSource BGM_player;
    public AudioClip BGM;

    void Awake()
    {
        if (BGMScript_Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            BGMScript_Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        BGM_player.clip = BGM;
        BGM_player.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
