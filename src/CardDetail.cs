/*
 * Holds one card's pairing name, picture and hit collider, and drives its open, close and matched
 * animations through Animator triggers. SetChild must run before AddCardDetail, because
 * AddCardDetail writes to the Text and Image that SetChild looks up.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDetail : MonoBehaviour
{
    public int id;

    public string card_name;
    public Image card_pic;
    public Text card_detail;

    public Animator card_anim;
    public float card_delay_true;

    public BoxCollider2D col;

    public AudioSource sfx_player;
    public AudioClip sfx_open_card;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetChild()
    {
        // Child indices are fixed: the card's first child, then that child's first child, then
        // child 1 for the text and child 2 for the image.
        card_detail = transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>();
        card_pic = transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>();
    }

    public void AddCardDetail(string tmp_name, Sprite tmp_pic)
    {
        card_name = tmp_name;
        // The name is both shown on the card and used by GameMan to decide whether two cards
        // match.
        card_detail.text = card_name;
        card_pic.sprite = tmp_pic;
    }

    public void PlaySFX(AudioClip tmp)
    {
        sfx_player.clip = tmp;
        sfx_player.Play();
    }

    public void OpenCard()
    {
        card_anim.SetTrigger("Open");

        PlaySFX(sfx_open_card);
    }

    public void CloseCard()
    {
        card_anim.SetTrigger("Close");
    }

    public void OpenCardTrue()
    {
        // Disabling the collider keeps the click raycast from selecting the card again during the
        // destroy delay.
        col.enabled = false;
        card_anim.SetTrigger("True");
        Destroy(gameObject, card_delay_true);
    }
}
