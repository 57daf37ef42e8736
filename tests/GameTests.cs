/*
 * Plays the game through Game.Command and checks the trace text that the engine prints, plus the
 * live objects and PlayerPrefs. The constructor deletes the prefs file, redirects Console into
 * trace and calls Game.Start, so every test begins as a first launch at time 0.00. Engine, Console
 * and the prefs file are all shared static state, so the assembly turns off test parallelization.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a new launch with no stored PlayerPrefs, played through the example's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// trace collects all output since the constructor. Run returns only what its own commands
    /// printed by slicing from the length before them.
    /// </summary>
    readonly StringWriter trace = new StringWriter();

    public GameTests()
    {
        File.Delete("PlayerPrefs.txt");
        System.Console.SetOut(trace);
        Game.Start();
    }

    string Run(params string[] commands)
    {
        int from = trace.ToString().Length;
        foreach (string command in commands)
            Game.Command(command);
        return trace.ToString().Substring(from);
    }

    /// <summary>
    /// Play is pressed at 4.00, its frame ends at 4.02, and 2.1 seconds more bring the clock to
    /// 6.12, past the 6.02 hiding of the ReadyGo panel.
    /// </summary>
    string StartGame() => Run("wait 4", "press Play", "wait 2.1");

    static PlayerControl Player => Game.game_man.script_player_control;
    /// <summary>
    /// Destroyed cards are dropped by the bool filter; the rest keep table order.
    /// </summary>
    static CardDetail[] Cards => Game.game_man.table.Where(c => c).Select(c => c.GetComponent<CardDetail>()).ToArray();

    static (CardDetail, CardDetail) Pair(bool same)
    {
        CardDetail a = Cards[0];
        // same = true picks the other card bearing Cards[0]'s name; same = false picks the first
        // card whose name differs from it.
        return (a, Cards.First(c => c != a && (c.card_name == a.card_name) == same));
    }

    /// <summary>
    /// Copies keep the template's name "Card", so Line rebuilds the Animator log line, including
    /// its "0.##" number format.
    /// </summary>
    static string At(CardDetail c) => string.Format(CultureInfo.InvariantCulture, "click {0} {1}", c.transform.position.x, c.transform.position.y);
    static string Line(CardDetail c, string what) => string.Format(CultureInfo.InvariantCulture, "Card ({0:0.##}, {1:0.##}) {2}", c.transform.position.x, c.transform.position.y, what);

    [Fact]
    public void MenuIntroStartsAnimalsThenShowsPlayThenBanner()
    {
        Assert.DoesNotContain("jump", Run("wait 0.98"));
        // 0.98 + 4.02 ends the clock at exactly 5.00, the time the banner line is expected.
        string t = Run("wait 4.02");
        Assert.Contains("1.00 Rabbit (-8, -3) jump", t);
        Assert.Contains("1.00 Hedgehog (8, -3) roll", t);
        // The move time is only bounded: any time from 3.50 to 4.59 matches.
        Assert.Matches(@"\n(3\.[5-9]|4\.[0-5])\d Rabbit \(-2\.0\d*, -3\) move", t);
        Assert.Matches(@"4\.00 Canvas shown[\s\S]*5\.00 banner shown", t);
    }

    [Fact]
    public void MusicPlaysOnceAndIsKeptWhenTheMenuLoadsAgain()
    {
        BGMScript first = BGMScript.BGMScript_Instance;
        StartGame();
        Run("press Pause", "press Home", "press Ok", "wait 1");
        // "scene menu" appears twice: once from Start and once from Home then Ok. A single "sound
        // bgm" with the same instance shows the music object survived the reload.
        Assert.Equal(2, Regex.Matches(trace.ToString(), "scene menu").Count);
        Assert.Single(Regex.Matches(trace.ToString(), "sound bgm"));
        Assert.True(first);
        Assert.Same(first, BGMScript.BGMScript_Instance);
    }

    [Fact]
    public void AdsFirstLaunchStoresACountThatALaterLaunchReads()
    {
        AdMobsScripts first = AdMobsScripts.instance;
        Assert.Contains("0.00 banner hidden", trace.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("FirstTime"));
        Assert.InRange(PlayerPrefs.GetInt("InitialTime"), 2, 4);
        StartGame();
        Assert.True(first);
        Assert.Same(first, AdMobsScripts.instance);

        // Storing a count and calling Start again acts as a later launch that reads it.
        PlayerPrefs.SetInt("InitialTime", 7);
        Game.Start();
        Assert.Equal(7, AdMobsScripts.instance.initial_time);
    }

    [Fact]
    public void InterstitialShowsWhenTheCountRunsOutAndTheRestCarriesOver()
    {
        PlayerPrefs.SetInt("InitialTime", 2);
        Game.Start();
        AdMobsScripts.instance.ShowInterstitialAds();
        Assert.Equal(1, PlayerPrefs.GetInt("InitialTime"));
        Game.Start();
        Assert.Equal(1, AdMobsScripts.instance.initial_time);
        Assert.DoesNotContain("interstitial shown", trace.ToString());
        AdMobsScripts.instance.ShowInterstitialAds();
        Assert.Contains("interstitial shown", trace.ToString());
        Assert.InRange(PlayerPrefs.GetInt("InitialTime"), 2, 4);
        // Calls ShowInterstitialAds once per remaining count, e.g. 3 calls for a stored 3; the
        // test expects exactly one more ad from them.
        for (int i = PlayerPrefs.GetInt("InitialTime"); i > 0; i--)
            AdMobsScripts.instance.ShowInterstitialAds();
        Assert.Equal(2, Regex.Matches(trace.ToString(), "interstitial shown").Count);
    }

    [Fact]
    public void PlayClicksHidesTheBannerAndLoadsMain()
    {
        Assert.Matches(@"4\.00 sound click\s+4\.00 banner hidden\s+4\.02 scene main", Run("wait 4", "press Play"));
    }

    [Fact]
    public void DealPutsEightShuffledPairsOnTheGridThenReadyGo()
    {
        string t = StartGame();
        CardDetail[] cards = Cards;
        Assert.Equal(Enumerable.Range(0, 16), cards.Select(c => c.id));
        // The expected 4 × 4 grid starts at (-3, 2) and steps 2 right and 1.5 down, so i = 1, j =
        // 2 gives (1, 0.5). Both sides are sorted, so the deal order does not matter.
        var grid = from i in Enumerable.Range(0, 4) from j in Enumerable.Range(0, 4) select (-3f + 2 * j, 2 - 1.5f * i);
        Assert.Equal(grid.OrderBy(p => p), cards.Select(c => (c.transform.position.x, c.transform.position.y)).OrderBy(p => p));
        var pairs = cards.GroupBy(c => c.card_name).ToList();
        Assert.Equal(8, pairs.Count);
        Assert.All(pairs, p => Assert.Equal(2, p.Count()));
        Assert.All(cards, c => Assert.Equal((c.card_name, c.card_name), (c.card_detail.text, c.card_pic.sprite.name)));
        // At least one pair must span two rows, so a deal that keeps pairs side by side fails.
        Assert.Contains(pairs, p => p.First().transform.position.y != p.Last().transform.position.y);
        Assert.Equal("8", Game.game_man.txt_card_left.text);
        Assert.Matches(@"4\.02 banner shown[\s\S]*4\.02 sound ready\s+4\.02 ReadyGo ""Ready\?""\s+5\.02 sound go\s+5\.02 ReadyGo ""GO!!""\s+6\.02 ReadyGoPanel hidden\s+6\.02 banner hidden", t);
        Assert.NotEqual(Enumerable.Range(0, 8).Select(i => "Face" + i), Game.game_man.tmp_winning_anim.Select(f => f.name));
    }

    [Fact]
    public void PickOpensOneCardThenASecondAndWaitsForTheResult()
    {
        StartGame();
        var (a, b) = Pair(false);
        string t = Run(At(a));
        Assert.Contains(Line(a, "Open"), t);
        Assert.Contains("sound open", t);
        Assert.Contains(Line(b, "Open"), Run(At(b)));
        Assert.False(Player.isCanSelect);
    }

    [Fact]
    public void ClicksThatPickNothing()
    {
        StartGame();
        var (a, b) = Pair(true);
        CardDetail c = Cards.First(x => x.card_name != a.card_name);
        // (0, 0) lies 1 unit from the nearest card centres at x = ±1, beyond the collider's
        // half-width of 0.8, so nothing opens.
        Assert.DoesNotContain("Open", Run("click 0 0"));
        Run(At(a));
        Assert.DoesNotContain("Open", Run(At(a)));
        Run(At(b));
        // After a matching pair is picked, a third card cannot open until 0.5 seconds have passed.
        Assert.DoesNotContain("Open", Run(At(c)));
        Run("wait 0.5");
        Assert.Contains(Line(c, "Open"), Run(At(c)));
    }

    [Fact]
    public void MatchRemovesThePairAndGivesItsPictureToAWinningFace()
    {
        StartGame();
        var (a, b) = Pair(true);
        Sprite picture = a.card_pic.sprite;
        GameObject face = Game.game_man.tmp_winning_anim[7];
        // The clicks end at t + 0.04, so "wait 0.48" stops just short of the match result and the
        // next 0.02 reaches it.
        Assert.DoesNotContain("True", Run(At(a), At(b), "wait 0.48"));
        string t = Run("wait 0.02");
        Assert.Contains(Line(a, "True"), t);
        Assert.Contains(Line(b, "True"), t);
        Assert.Matches(@"CardsLeft ""7""\s+\S+ sound match", t);
        Assert.False(a.col.enabled);
        Assert.Same(picture, face.GetComponent<Image>().sprite);
        Assert.True(a);
        Run("wait 0.5");
        // A further 0.5 seconds later both cards are destroyed, so they test false.
        Assert.False(a);
        Assert.False(b);
    }

    [Fact]
    public void MismatchClosesBothAndAllowsPicksAgain()
    {
        StartGame();
        var (a, b) = Pair(false);
        // A mismatch closes both cards 1 second after the picks, not earlier.
        Assert.DoesNotContain("Close", Run(At(a), At(b), "wait 0.98"));
        string t = Run("wait 0.02");
        Assert.Contains(Line(a, "Close"), t);
        Assert.Contains(Line(b, "Close"), t);
        Assert.Equal("8", Game.game_man.txt_card_left.text);
        Assert.Contains(Line(a, "Open"), Run(At(a)));
    }

    [Fact]
    public void OnlyTheLastPairWinsThenTheFacesAppear()
    {
        StartGame();
        int count = PlayerPrefs.GetInt("InitialTime");
        string t = "";
        foreach (var pair in Cards.GroupBy(c => c.card_name))
        {
            Assert.DoesNotContain("WinPanel shown", t);
            // Each pair is opened and given 0.6 seconds, enough for its match to finish before the
            // next pair.
            t = Run(At(pair.First()), At(pair.Last()), "wait 0.6");
        }
        Assert.Matches(@"WinPanel shown\s+\S+ sound win\s+\S+ banner shown", t);
        Assert.Equal(count - 1, PlayerPrefs.GetInt("InitialTime"));

        float won = float.Parse(Regex.Match(t, @"([\d.]+) WinPanel shown").Groups[1].Value, CultureInfo.InvariantCulture);
        t = Run("wait 1.6");
        for (int i = 0; i < 8; i++)
        {
            float on = float.Parse(Regex.Match(t, @"([\d.]+) Face" + i + @" \S+ \S+ on").Groups[1].Value, CultureInfo.InvariantCulture);
            // Each face turns on between 0.2 and 1.05 seconds after the win. The extra 0.05 allows
            // for whole frames, and its move follows 0.5 seconds after it turns on.
            Assert.InRange(on - won, 0.2f, 1.05f);
            Assert.Contains(string.Format(CultureInfo.InvariantCulture, "{0:0.00} Face{1} (0, 0) move", on + 0.5f, i), t);
        }
    }

    [Fact]
    public void PauseHoldsPicksAndAPendingMatchUntilResume()
    {
        StartGame();
        var (a, b) = Pair(true);
        // While paused, the scale is 0, so each frame adds no time. "wait 2" therefore moves
        // neither the clock nor the pending match.
        string t = Run("press Pause", "wait 2", At(a));
        Assert.Matches(@"banner shown[\s\S]*sound click\s+\S+ PausePanel shown", t);
        Assert.DoesNotContain("Open", t);
        Assert.DoesNotContain("True", Run("press Resume", At(a), At(b), "press Pause", "wait 2"));
        t = Run("press Resume", "wait 0.5");
        Assert.Matches(@"sound click\s+\S+ PausePanel hidden\s+\S+ banner hidden", t);
        Assert.Contains(Line(a, "True"), t);
    }

    [Fact]
    public void HomeAndRetryAskFirstThenLoad()
    {
        StartGame();
        GameMan game = Game.game_man;
        Run("press Pause", "press Home");
        Assert.Equal("Back to menu?", game.txt_confirmation.text);
        Assert.Contains("ConfirmationPanel hidden", Run("press X"));
        Assert.True(game.pnl_pause.activeSelf);
        // Dismissing the confirmation with X keeps the game paused.
        Assert.Equal(0, Time.timeScale);
        Run("press Retry");
        Assert.Equal("Retry?", game.txt_confirmation.text);
        Assert.Matches(@"banner hidden\s+\S+ sound click\s+\S+ scene main", Run("press Ok"));
        Assert.NotSame(game, Game.game_man);
        // Confirming Retry or Home restores a scale of 1 in the scene that loads.
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("scene menu", Run("wait 2.1", "press Pause", "press Home", "press Ok"));
        Assert.Equal(1, Time.timeScale);
    }
}
