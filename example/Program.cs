// Does Unity's part for the game: builds the "menu" and "main" scenes in code from the objects the
// scripts use (art and sound are named blank placeholders), runs frames, and turns typed commands
// into clicks and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code and plays them from typed commands, each of which advances
/// the world through Engine.Frame. Start registers a builder callback per scene name and queues
/// "menu"; that build runs inside the Frame(0) that follows, and "main" is built only when
/// something later asks SceneManager for it. The static buttons list pairs each named button object
/// with the handler it calls, and press looks buttons up there. Entries from earlier scenes stay in
/// the list until the next Start, but a destroyed object fails its bool test and is skipped.
/// game_man holds the GameMan of the last main scene built, and look reads it.
/// </summary>
public static class Game
{
    /// <summary>
    /// Fixed length of every simulated frame in seconds; "wait 1" runs Math.Round(1 / 0.02) = 50
    /// frames.
    /// </summary>
    const float frame = 0.02f;
    static List<(GameObject button, Action click)> buttons = new List<(GameObject, Action)>();
    public static GameMan game_man;

    static void Main()
    {
        Start();
        string line;
        // Each input line is one command; the loop ends at end of input, where ReadLine returns
        // null.
        while ((line = Console.ReadLine()) != null)
            Command(line);
    }

    /// <summary>
    /// A new launch: a fresh world that loads "menu".
    /// </summary>
    public static void Start()
    {
        // Reset destroys every object, including those kept by DontDestroyOnLoad, and sets the
        // clock back to 0.
        Engine.Reset();
        buttons.Clear();
        SceneManager.scenes["menu"] = BuildMenu;
        SceneManager.scenes["main"] = BuildMain;
        // LoadScene only records the name. The build runs at the start of the next frame, so
        // Frame(0) builds the menu and runs the new objects' Awake and Start without moving the
        // clock off 0.00.
        SceneManager.LoadScene("menu");
        Engine.Frame(0);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        CultureInfo inv = CultureInfo.InvariantCulture;
        // The number is parsed in the invariant culture, so "2.1" always uses a dot. Seconds are
        // rounded to whole frames: wait 2.1 gives 105 frames; wait 0.01 gives Math.Round(0.5) = 0
        // (rounding to even), so it runs no frame, and a negative wait runs none either.
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], inv, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / frame); i++)
                Engine.Frame(frame);
        }
        else if (words.Length == 3 && words[0] == "click" && float.TryParse(words[1], inv, out float x) && float.TryParse(words[2], inv, out float y))
        {
            // Only the main scene builds a MainCamera-tagged object, so clicks in the menu are
            // refused.
            if (Camera.main == null)
            {
                Console.WriteLine("no camera in this scene");
                return;
            }
            // The world point is turned into screen pixels for Input.mousePosition. With the
            // camera at the origin and size 5 (60 pixels per unit), click -3 2 becomes (220, 420).
            // false marks the click as not over UI. The one frame after it is needed because Frame
            // clears the press at its end.
            Input.Click(Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)), false);
            Engine.Frame(frame);
        }
        else if (words.Length == 2 && words[0] == "press")
        {
            // Finds the first button that still exists, is active through all its parents and has
            // that name. Home and Retry exist under both the pause and the win panel, so whichever
            // panel is shown decides which entry answers. No match leaves the default tuple, whose
            // click is null.
            var shown = buttons.FirstOrDefault(b => b.button && b.button.activeInHierarchy && b.button.name == words[1]);
            if (shown.click == null)
            {
                Console.WriteLine("no shown button " + words[1]);
                return;
            }
            // The press is recorded at the current mouse position with the UI flag set, so
            // IsPointerOverGameObject is true for the next frame. The handler is then called
            // directly, before that frame runs.
            Input.Click(Input.mousePosition, true);
            shown.click();
            Engine.Frame(frame);
        }
        else if (line.Trim() == "look")
        {
            // Prints only once a main scene exists; a destroyed GameMan tests false, and cards
            // already destroyed are filtered out.
            if (game_man)
                foreach (GameObject card in game_man.table.Where(c => c))
                    Console.WriteLine(string.Format(inv, "{0} {1} {2}", card.transform.position.x, card.transform.position.y, card.GetComponent<CardDetail>().card_name));
        }
        else
            Console.WriteLine("unknown command: " + line);
    }

    /// <summary>
    /// New objects start active, so passing active = false makes SetActive log "&lt;name&gt;
    /// hidden" at build time.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The button object has no components; a press reaches its handler only through this list.
    /// </summary>
    static void Button(string name, GameObject parent, Action click)
    {
        buttons.Add((Make(name, parent), click));
    }

    static Text Label(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static void BuildMenu()
    {
        AdMobsScripts ads = Make("AdMobs").AddComponent<AdMobsScripts>();
        ads.code_banner = "banner-unit";
        ads.code_interstitial = "interstitial-unit";
        ads.code_video = "video-unit";

        GameObject bgm = Make("BGM");
        BGMScript bgm_script = bgm.AddComponent<BGMScript>();
        bgm_script.BGM_player = bgm.AddComponent<AudioSource>();
        bgm_script.BGM = new AudioClip("bgm");

        GameObject menu = Make("MainMenu");
        MainMenuMan menu_man = menu.AddComponent<MainMenuMan>();
        menu_man.sfx_player = menu.AddComponent<AudioSource>();
        menu_man.sfx_click_button = new AudioClip("click");
        // Both animals stand on the row y = -3: Rabbit starts at x -8 with target -2, Hedgehog at
        // x 8 with target 2; isJumping and isRolling are always set opposite.
        menu_man.kandang = new List<AnimalScript> { Animal("Rabbit", -8, -2, true), Animal("Hedgehog", 8, 2, false) };

        // Play is a child of the hidden Canvas, so press Play cannot find it until the canvas is
        // shown.
        menu_man.obj_canvas = Make("Canvas", null, false);
        Button("Play", menu_man.obj_canvas, menu_man.ClickBtnPlay);
    }

    static AnimalScript Animal(string name, float x, float target_x, bool jumping)
    {
        GameObject go = Make(name);
        go.transform.position = new Vector3(x, -3, 0);
        AnimalScript animal = go.AddComponent<AnimalScript>();
        animal.anim = go.AddComponent<Animator>();
        animal.isJumping = jumping;
        animal.isRolling = !jumping;
        animal.target = new Vector2(target_x, -3);
        animal.speed = 2;
        animal.speed_multiplier = 1.5f;
        animal.delay_gerak_kepala_min = 0.5f;
        animal.delay_gerak_kepala_max = 1.5f;
        return animal;
    }

    static void BuildMain()
    {
        GameObject cam = Make("Main Camera");
        // The tag lets Camera.main find this object; size 5 gives 300 / 5 = 60 pixels per world
        // unit.
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographicSize = 5;

        GameObject gm = Make("GameMan");
        GameMan game = game_man = gm.AddComponent<GameMan>();
        game.sfx_player = gm.AddComponent<AudioSource>();
        game.deck = new[] { "Cat", "Dog", "Cow", "Pig", "Duck", "Fox", "Owl", "Bear" }
            .Select(n => new Cards { card_name = n, card_pic = new Sprite(n) }).ToList();
        game.table = new List<GameObject>();
        game.tmp_winning_anim = new List<GameObject>();
        game.max_kartu_kanan = 4;
        game.max_kartu_bawah = 4;
        game.posisi_awal_kartu = new Vector2(-3, 2);
        game.geser_posisi_kanan = 2;
        game.geser_posisi_bawah = 1.5f;
        game.delay_true_card = 0.5f;
        game.delay_close_card = 1;
        game.sfx_click_button = new AudioClip("click");
        game.sfx_card_match = new AudioClip("match");
        game.sfx_ready = new AudioClip("ready");
        game.sfx_go = new AudioClip("go");
        game.sfx_you_win = new AudioClip("win");

        game.pnl_ready_go = Make("ReadyGoPanel");
        // Pause, confirmation and win panels start hidden, while the ReadyGo panel starts shown.
        game.pnl_pause = Make("PausePanel", null, false);
        game.pnl_confirmation = Make("ConfirmationPanel", null, false);
        game.pnl_win = Make("WinPanel", null, false);
        game.txt_card_left = Label("CardsLeft", null);
        game.txt_rdy_go = Label("ReadyGo", game.pnl_ready_go);
        game.txt_confirmation = Label("Question", game.pnl_confirmation);

        game.WinningAnim = new List<GameObject>();
        // The eight faces are children of the hidden win panel, so none is active in the hierarchy
        // until that panel shows. Disabling each Animator logs "FaceN (0, 0) off" during the
        // build.
        for (int i = 0; i < 8; i++)
        {
            GameObject face = Make("Face" + i, game.pnl_win);
            face.AddComponent<Image>();
            WinningScript winning = face.AddComponent<WinningScript>();
            winning.anim = face.AddComponent<Animator>();
            winning.anim.enabled = false;
            winning.delay_muncul_min = 0.2f;
            winning.delay_muncul_max = 1;
            winning.delay_move = 0.5f;
            game.WinningAnim.Add(face);
        }

        PlayerControl player = Make("Player").AddComponent<PlayerControl>();
        player.script_game_man = game;
        game.script_player_control = player;

        // The card template sits under an inactive Prefabs object, so its behaviours never run and
        // Raycast skips it. Instantiate copies it with its own active flag (true) and no parent,
        // so each copy is live.
        game.obj_card = Make("Card", Make("Prefabs", null, false));
        game.obj_card.tag = "Card";
        CardDetail card = game.obj_card.AddComponent<CardDetail>();
        card.col = game.obj_card.AddComponent<BoxCollider2D>();
        // The box spans 1.6 by 1.2 units around the card's position, so a click hits a card only
        // within 0.8 horizontally and 0.6 vertically of its centre.
        card.col.size = new Vector2(1.6f, 1.2f);
        card.card_anim = game.obj_card.AddComponent<Animator>();
        card.sfx_player = game.obj_card.AddComponent<AudioSource>();
        card.sfx_open_card = new AudioClip("open");
        card.card_delay_true = 0.5f;
        // Face is the card's only child; Front is Face's child and holds Back, Name and Picture in
        // that order, which is the order GetChild indexes.
        GameObject front = Make("Front", Make("Face", game.obj_card));
        Make("Back", front);
        Label("Name", front);
        Make("Picture", front).AddComponent<Image>();

        // Pause sits at the root, so it can be pressed whenever the main scene exists; Home and
        // Retry are made once per panel.
        Button("Pause", null, game.ClickBtnPause);
        Button("Resume", game.pnl_pause, game.ClickBtnResume);
        foreach (GameObject panel in new[] { game.pnl_pause, game.pnl_win })
        {
            Button("Home", panel, game.ClickBtnHome);
            Button("Retry", panel, game.ClickBtnRetry);
        }
        Button("Ok", game.pnl_confirmation, game.ClickBtnOk);
        Button("X", game.pnl_confirmation, game.ClickBtnX);
    }
}
