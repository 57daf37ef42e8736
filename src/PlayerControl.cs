/*
 * Turns mouse clicks into card selections. The first click on a card opens it, and a second click
 * on a different card opens that one too and hands both to GameMan.MatchingCard. isOnSelectProcess
 * tracks which click comes next. isCanSelect stays false until MatchingCard calls
 * MakePlayerCanSelect, so no third card can open while a pair is being judged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayerControl : MonoBehaviour
{
    public GameMan script_game_man;
    public CardDetail script_selected_1;
    public CardDetail script_selected_2;
    public bool isOnSelectProcess;

    public bool isCanSelect;

    // Start is called before the first frame update
    void Start()
    {
        isCanSelect = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Time.timeScale 0 does not stop Update, so the pause flag is checked here to ignore
        // clicks while paused.
        if (!script_game_man.isPause)
        {
            //Card Selected
            if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject())
            {
                // A zero-direction raycast from the click's world point returns the collider under
                // the cursor, if any.
                Vector2 pos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
                RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero, 0);

                if (hit)
                {
                    if (hit.transform.tag == "Card" && isCanSelect)
                    {
                        CardDetail tmp_script_selected = hit.transform.gameObject.GetComponent<CardDetail>();

                        if (!isOnSelectProcess)
                        {
                            script_selected_1 = tmp_script_selected;
                            script_selected_1.OpenCard();
                            isOnSelectProcess = true;
                        }
                        else if (isOnSelectProcess && tmp_script_selected.id != script_selected_1.id)
                        {
                            script_selected_2 = tmp_script_selected;
                            script_selected_2.OpenCard();

                            StartCoroutine(script_game_man.MatchingCard(script_selected_1, script_selected_2));

                            isOnSelectProcess = false;
                            // Both flags reset here: the next click starts a new pair, but only
                            // after MatchingCard re-enables selection.
                            isCanSelect = false;
                        }
                    }
                }

                
            }
        }
    }

    public void MakePlayerCanSelect()
    {
        isCanSelect = true;
    }
}
