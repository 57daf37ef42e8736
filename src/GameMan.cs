/*
 * Runs a memory-matching round. Start lays out pairs of cards from the deck in a grid, shuffles
 * their positions, sets the pair counter and starts the Ready/Go countdown. PlayerControl hands
 * each pair of opened cards to MatchingCard, which either clears both and checks for the win or
 * closes them, then re-enables selection. The pause and confirmation buttons share
 * confirmation_code and Time.timeScale, and each match copies its picture onto one shuffled
 * winning animal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable so deck entries show in the Inspector; card_name is the value MatchingCard
/// compares.
/// </summary>
[System.Serializable]
public class Cards
{
    public string card_name;
    public Sprite card_pic;
}

public class GameMan : MonoBehaviour
{
    public PlayerControl script_player_control;

    public List<Cards> deck;
    public List<GameObject> table;
    public List<GameObject> WinningAnim;
    public List<GameObject> tmp_winning_anim;
    public GameObject obj_card;
    public int max_kartu_kanan;
    public int max_kartu_bawah;
    public Vector2 posisi_awal_kartu;
    public float geser_posisi_kanan;
    public float geser_posisi_bawah;

    public bool isPause;

    public float delay_true_card;
    public float delay_close_card;

    public int card_left;
    /// <summary>
    /// 0 sends the confirmation to the menu scene; any other value goes to the main scene.
    /// </summary>
    private int confirmation_code;

    public Text txt_card_left;
    public Text txt_confirmation;
    public Text txt_rdy_go;

    public GameObject pnl_ready_go;
    public GameObject pnl_pause;
    public GameObject pnl_confirmation;
    public GameObject pnl_win;

    public AudioSource sfx_player;
    public AudioClip sfx_click_button;
    public AudioClip sfx_card_match;
    public AudioClip sfx_ready;
    public AudioClip sfx_go;
    public AudioClip sfx_you_win;

    // Start is called before the first frame update
    void Start()
    {
        GenerateCard();
        ShuffleCard();
        ShuffleCard();

        // Each pair adds two cards, so half the table is the number of pairs left to find.
        card_left = table.Count / 2;
        txt_card_left.text = card_left.ToString();

        StartCoroutine(ReadyGo());

        SetWinningAnimalFace();  
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlaySFX(AudioClip tmp)
    {
        sfx_player.clip = tmp;
        sfx_player.Play();
    }

    public void GenerateCard()
    {
        // Each inner step puts one deck entry on two adjacent columns, then removes it so no entry
        // is used twice. Example: 3 rows by 4 columns uses 6 entries and makes 12 cards, and deck
        // must hold at least that many entries.
        for (int i = 0; i < max_kartu_bawah; i++)
        {
            for (int j = 0; j < max_kartu_kanan; j+=2)
            {
                int card_random = Random.Range(0, deck.Count);
                MakeCard(i, j, card_random);
                MakeCard(i, j+1, card_random);
                deck.RemoveAt(card_random);
            }
        }
    }

    public void MakeCard(int i, int j, int card_random)
    {
        GameObject tmp_card = Instantiate(obj_card);
        // x grows by geser_posisi_kanan per column and y falls by geser_posisi_bawah per row, both
        // measured from posisi_awal_kartu.
        tmp_card.transform.position = new Vector2(posisi_awal_kartu.x + (geser_posisi_kanan * j), posisi_awal_kartu.y - (geser_posisi_bawah * i));
        CardDetail tmp_script = tmp_card.GetComponent<CardDetail>();
        tmp_script.SetChild();
        tmp_script.AddCardDetail(deck[card_random].card_name, deck[card_random].card_pic);
        // The id is the card's index in table and is unique per card, which lets PlayerControl
        // reject a second click on the same card.
        tmp_script.id = table.Count;
        table.Add(tmp_card);
    }

    public void ShuffleCard()
    {
        // Fisher–Yates swap of transform positions only, so table order and ids stay as created
        // and just the layout changes. The int Random.Range excludes its upper bound, and index i
        // itself can be picked.
        for (int i = 0; i < table.Count; i++)
        {
            int tmp_index = Random.Range(i, table.Count);
            Vector2 tmp = new Vector2(table[i].transform.position.x, table[i].transform.position.y);
            table[i].transform.position = table[tmp_index].transform.position;
            table[tmp_index].transform.position = tmp;
        }
    }

    public void CheckWin()
    {
        if(card_left == 0)
        {
            pnl_win.SetActive(true);
            PlaySFX(sfx_you_win);
            AdMobsScripts.instance.ShowBannerAds();
            AdMobsScripts.instance.ShowInterstitialAds();
        }
    }

    public IEnumerator MatchingCard(CardDetail script_1, CardDetail script_2)
    {
        if (script_1.card_name == script_2.card_name)
        {
            // WaitForSeconds runs on scaled time, so this wait holds while Time.timeScale is 0.
            yield return new WaitForSeconds(delay_true_card);
            // card_left is not yet decremented here: with 6 pairs, the first match fills index 5
            // and the last fills index 0. This means tmp_winning_anim needs at least as many
            // entries as there are pairs.
            ChangeWinningAnimalFace(tmp_winning_anim[card_left-1], script_1.card_pic);
            script_1.OpenCardTrue();
            script_2.OpenCardTrue();
            TextChangeCardLeft();
            PlaySFX(sfx_card_match);
            CheckWin();
        }
        else
        {
            yield return new WaitForSeconds(delay_close_card);
            script_1.CloseCard();
            script_2.CloseCard();
        }

        // Selection stays blocked from the second click until this point, whether or not the cards
        // matched.
        script_player_control.MakePlayerCanSelect();

        yield return new WaitForSeconds(0);
    }

    public void ClickBtnPause()
    {
        AdMobsScripts.instance.ShowBannerAds();
        PlaySFX(sfx_click_button);
        Time.timeScale = 0;
        isPause = true;
        pnl_pause.SetActive(true);
    }

    public void ClickBtnResume()
    {
        PlaySFX(sfx_click_button);
        Time.timeScale = 1;
        pnl_pause.SetActive(false);
        isPause = false;
        AdMobsScripts.instance.HideBannerAds();
    }

    public void ClickBtnHome()
    {
        PlaySFX(sfx_click_button);
        SummonConfirmationPanel("Back to menu?");
        confirmation_code = 0;
    }

    public void ClickBtnRetry()
    {
        PlaySFX(sfx_click_button);
        SummonConfirmationPanel("Retry?");
        confirmation_code = 1;
    }
    
    public void SummonConfirmationPanel(string tmp)
    {
        pnl_confirmation.SetActive(true);
        txt_confirmation.text = tmp;
    }

    public void ClickBtnOk()
    {
        AdMobsScripts.instance.HideBannerAds();
        PlaySFX(sfx_click_button);
        if (confirmation_code == 0)
        {
            Fade.LoadScene("menu");
        }
        else
        {
            Fade.LoadScene("main");
        }

        // Time.timeScale is global and stays 0 after pausing, so it is reset here before the next
        // scene runs.
        Time.timeScale = 1;
    }

    public void ClickBtnX()
    {
        PlaySFX(sfx_click_button);
        pnl_confirmation.SetActive(false);
    }

    public void TextChangeCardLeft()
    {
        card_left--;
        txt_card_left.text = card_left.ToString();
    }

    public IEnumerator ReadyGo()
    {
        AdMobsScripts.instance.ShowBannerAds();
        PlaySFX(sfx_ready);
        txt_rdy_go.text = "Ready?";
        yield return new WaitForSeconds(1);

        PlaySFX(sfx_go);
        txt_rdy_go.text = "GO!!";
        yield return new WaitForSeconds(1);

        pnl_ready_go.SetActive(false);

        AdMobsScripts.instance.HideBannerAds();
    }

    public void SetWinningAnimalFace()
    {
        // This assigns the same list rather than a copy, so the shuffle reorders WinningAnim too.
        tmp_winning_anim = WinningAnim;
        ShuffleWinningAnimal();
        ShuffleWinningAnimal();
    }

    public void ShuffleWinningAnimal()
    {
        for (int i = 0; i < tmp_winning_anim.Count; i++)
        {
            int tmp_index = Random.Range(i, tmp_winning_anim.Count);
            GameObject tmp = tmp_winning_anim[i];
            tmp_winning_anim[i] = tmp_winning_anim[tmp_index];
            tmp_winning_anim[tmp_index] = tmp;
        }
    }

    public void ChangeWinningAnimalFace(GameObject tmp, Image pic)
    {
        tmp.GetComponent<Image>().sprite = pic.sprite;
    }
}
