/*
 * Plays the board game end to end through the text commands a user would issue (click, tap, key,
 * wait), then checks scene objects, stored preferences, the save file and printed output. The
 * constructor points BOARD_GAME_DATA at a new temporary folder, seeds the random generator and
 * builds the scene. Restart rebuilds it when one test needs a second fresh start. The helpers find
 * the live PlayerManager by its clone name, so they work only while a game is loaded. Seat and
 * token numbers in the helpers are 1-based and are turned into 0-based indices.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene that example/ builds, with a new save folder, and plays it through
// the commands a user types.
public class GameTests
{
    /// <summary>
    /// Replaced on each Restart, so commands given after a Restart go to the new scene.
    /// </summary>
    Scene mScene;

    public GameTests()
    {
        // Each test gets its own empty folder, set before the scene is built.
        Environment.SetEnvironmentVariable("BOARD_GAME_DATA", Directory.CreateTempSubdirectory().FullName);
        // A fixed seed makes random dice throws repeat from run to run, as long as the calls come
        // in the same order.
        UnityEngine.Random.InitState(7);
        Restart();
    }

    void Restart()
    {
        Engine.Clear();
        mScene = Scene.Build();
    }

    string Run(params string[] strCommands)
    {
        // Stays null when no commands are passed; with several commands only the last one's screen
        // is returned.
        string strScreen = null;
        foreach (string strCommand in strCommands)
            strScreen = mScene.Run(strCommand);
        return strScreen;
    }

    /// <summary>
    /// GameObject.Find returns null when no game is loaded, so this then throws rather than
    /// returning null.
    /// </summary>
    static PlayerManager Game { get { return GameObject.Find("PlayerManager(Clone)").GetComponent<PlayerManager>(); } }

    /// <summary>
    /// Seat 1, token 2 reads player index 0, token index 1.
    /// </summary>
    static Token Token(int iSeat, int iToken) { return Game.GetPlayer(iSeat - 1).GetComponent<Player>().GetToken(iToken - 1).GetComponent<Token>(); }

    /// <summary>
    /// Tile numbers of tokens 1 to 4 in order; in these tests -1 marks a token still at home.
    /// </summary>
    static int[] Tiles(int iSeat) { return Enumerable.Range(1, 4).Select(t => Token(iSeat, t).PlayerBoardTileNo).ToArray(); }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden panel counts as not shown.
    /// </summary>
    static bool Shows(string strName) { return GameObject.Find(strName) != null; }

    static string Printed(Action act)
    {
        TextWriter old = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        // The finally restores the old writer even when the action throws, so later output is not
        // captured by mistake.
        try { act(); } finally { Console.SetOut(old); }
        return printed.ToString();
    }

    // A save file with seat 1's tokens, then Resume against one opponent.
    void ResumeSave(params string[] strTokens)
    {
        // Token numbers in the save are 0-based, and tokens left out read -1 after Resume.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameData.xml"),
            "<GameData><GameData><Player Color=\"1\">" + string.Concat(strTokens) + "</Player></GameData></GameData>");
        // The key is used exactly as the game reads it; 1 means one opponent.
        PlayerPrefs.SetInt("OppnonentNo", 1);
        Run("click Close", "click Resume", "wait 0.2");
    }

    /// <summary>
    /// Tile(3, 51) is the token the tests tap as "token 4".
    /// </summary>
    static string Tile(int iToken, int iTile) { return "<Token TokenNo=\"" + iToken + "\" TileOfPlayer=\"" + iTile + "\" />"; }

    [Fact]
    public void StartScreenAdOpensTheStoreAndCloseShowsTheMainMenu()
    {
        // Clicking the ad prints an open line and still reaches the main menu.
        Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.boardgame", Printed(() => Run("click Ad")));
        Assert.True(Shows("MainMenu"));
        Restart();
        Run("click Close");
        Assert.True(Shows("MainMenu"));
        Assert.False(Shows("SelfAd"));
    }

    [Fact]
    public void MainMenuStoresDefaultsLeadsToHelpAndOpponentsAndEscapeQuits()
    {
        Run("click Close");
        // The first Close stores FirstTime 1, both colours 0, DiceMode 1, and Music and Sfx on.
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1 }, new[] { "FirstTime", "DiceColor", "PlayerColor", "DiceMode", "Music", "Sfx" }.Select(PlayerPrefs.GetInt));
        // Escape from Help only returns to the menu; the second Escape, at the menu, sets HasQuit.
        Run("click Help", "click Back", "click Help", "key Escape");
        Assert.True(Shows("MainMenu"));
        Assert.False(Engine.HasQuit);
        Run("key Escape");
        Assert.True(Engine.HasQuit);
        Run("click Start");
        Assert.True(Shows("ChooseOpponent"));
    }

    [Fact]
    public void SettingsStoreEachChoiceAndDisableItsButton()
    {
        Run("click Close", "click Settings", "key Escape");
        Assert.True(Shows("MainMenu"));
        string strScreen = Run("click Settings", "click DiceColor (3)", "click HomeColor2", "click DiceOption2", "click SfxOff", "click MusicOn");
        Assert.Contains("chosen: DiceColor (3), HomeColor2, DiceOption2, SfxOff, MusicOn", strScreen);
        // DiceColor (3) stores 2, HomeColor2 stores PlayerColor 1 and DiceOption2 stores DiceMode
        // 2.
        Assert.Equal(new[] { 2, 1, 2, 0, 0 }, new[] { "DiceColor", "PlayerColor", "DiceMode", "Sfx", "Music" }.Select(PlayerPrefs.GetInt));
        Assert.Contains("is chosen already", Run("click HomeColor2"));
        Run("click Done");
        Assert.True(Shows("ChooseOpponent"));
    }

    [Fact]
    public void OneTwoOrThreeOpponentsPutTheirSeatsInGame()
    {
        Run("click Close");
        // One opponent takes seat 3, two take seats 2 and 3, and three fill all four seats; seat 1
        // stays human.
        foreach ((string strButton, int[] iSeats) in new[] { ("1Player", new[] { 1, 3 }), ("2Player", new[] { 1, 2, 3 }), ("3Player", new[] { 1, 2, 3, 4 }) })
        {
            Run("click Start", "click " + strButton);
            Assert.Equal(iSeats, Enumerable.Range(1, 4).Where(s => Game.GetPlayer(s - 1).GetComponent<Player>().IsInGame));
            Assert.False(Game.GetPlayer(0).GetComponent<Player>().IsAIPlayer);
            Run("click Home");
        }
    }

    [Fact]
    public void HumanTurnMovesATappedTokenByTheThrowAndOnlyASixEntersOrKeepsTheTurn()
    {
        Run("click Close", "click Start", "click 1Player");
        // Forcing the throw keeps this step independent of the seeded roll.
        Game.SetDiceValue(6);
        Run("tap token 1", "wait 1.1");
        Assert.Equal(new[] { 0, -1, -1, -1 }, Tiles(1));
        Assert.Equal(1, Game.CurrentPlayerNo);
        Run("tap dice", "wait 3");
        int iValue = Game.GetCurrentPlayerDiceValue();
        Assert.InRange(iValue, 1, 6);
        // Token 2 is still at home, so it may move only if the random throw was a six.
        Assert.Equal(iValue == 6, Token(1, 2).TokenCanBeMoved);
        Run("tap token 1", "wait 1.1");
        Assert.Equal(iValue, Token(1, 1).PlayerBoardTileNo);
        // A throw other than 6 passes the turn to seat 3, the next seat in a one-opponent game.
        Assert.Equal(iValue == 6 ? 1 : 3, Game.CurrentPlayerNo);
    }

    [Fact]
    public void TwoDicePlayTheHigherValueThenTheLower()
    {
        Run("click Close", "click Settings", "click DiceOption2", "click Done", "click 1Player");
        // In two-dice mode two calls fill both dice, and the higher value, 6, is played first.
        Game.SetDiceValue(2);
        Game.SetDiceValue(6);
        Assert.Equal(6, Game.GetCurrentPlayerDiceValue());
        Run("tap token 1");
        Assert.Equal(2, Game.GetCurrentPlayerDiceValue());
        // With the 2 left, token 2 at home can't move, since only a six enters.
        Assert.False(Token(1, 2).TokenCanBeMoved);
        Run("tap token 1", "wait 1.1");
        // Token 1 entered on tile 0 with the 6, then moved 2 further.
        Assert.Equal(new[] { 2, -1, -1, -1 }, Tiles(1));
        Run("tap dice", "wait 3");
        // The faces are read from the sprite names of PlayerManager's first two children.
        int[] iFaces = Enumerable.Range(0, 2).Select(i => int.Parse(Game.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name)).ToArray();
        Assert.Equal(iFaces.Max(), Game.GetCurrentPlayerDiceValue());
    }

    [Fact]
    public void ComputerSeatsPlayTheirTurnsWithNoInput()
    {
        Run("click Close", "click Start", "click 3Player");
        // With a 1, seat 1 has nothing to move, so play passes to the computer seats over 40
        // one-second waits.
        Game.SetDiceValue(1);
        int[] iSeen = Enumerable.Range(0, 40).Select(i => { Run("wait 1"); return Game.CurrentPlayerNo; }).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4 }, iSeen.Distinct().OrderBy(s => s));
        // Seat 1 must come round again after seat 4, so the turn order wraps.
        Assert.Contains(1, iSeen.SkipWhile(s => s != 4));
    }

    [Fact]
    public void SaveThenResumeRestoresEachTokenFromNoSaveFile()
    {
        Run("click Close", "click Start", "click 1Player");
        Game.SetDiceValue(6);
        // Save keeps the entered token, and Resume reads it back from the file.
        Run("tap token 1", "click Save", "click Home", "click Resume", "wait 0.2");
        Assert.Equal(new[] { 0, -1, -1, -1 }, Tiles(1));
    }

    [Fact]
    public void NewEmptiesTheSaveAndStartsAfresh()
    {
        Run("click Close", "click Start", "click 1Player");
        Game.SetDiceValue(6);
        Run("tap token 1", "click Save");
        Assert.Contains("toast: New game started", Run("click New"));
        Run("wait 0.3");
        Assert.Equal(new[] { -1, -1, -1, -1 }, Tiles(1));
        // After New, the save file holds no Player element.
        Assert.DoesNotContain("<Player", File.ReadAllText(Path.Combine(Application.persistentDataPath, "GameData.xml")));
    }

    [Fact]
    public void HomeAndEscapeUnloadTheGameForTheMainMenu()
    {
        foreach (string strLeave in new[] { "click Home", "key Escape" })
        {
            Run("click Close", "click Start", "click 1Player", strLeave);
            Assert.True(Shows("MainMenu"));
            Assert.False(Shows("BoardManager(Clone)") || Shows("PlayerManager(Clone)") || Engine.HasQuit);
            Restart();
        }
    }

    [Fact]
    public void GameOverNamesTheWinnerThenRestartsOrReturnsToTheMenu()
    {
        // Tokens 1 to 3 sit on tile 52 and token 4 on 51, so a throw of 1 for token 4 gives seat 1
        // the win.
        string[] strNearlyHome = { Tile(0, 52), Tile(1, 52), Tile(2, 52), Tile(3, 51) };
        ResumeSave(strNearlyHome);
        Game.SetDiceValue(1);
        Run("tap token 4");
        Assert.False(Shows("GameplayHUD"));
        Assert.Equal("Player (1) won the game", GameObject.Find("GameOver/GameOverText").GetComponent<Text>().text);
        Run("click Restart", "wait 0.3");
        Assert.True(Shows("GameplayHUD"));
        Assert.Equal(new[] { -1, -1, -1, -1 }, Tiles(1));
        // With only your seat in game, the turn after your win finds no seat that can move.
        PlayerPrefs.SetInt("OppnonentNo", 0);
        Run("click Home", "click Resume", "wait 0.2");
        Game.SetDiceValue(1);
        // Menu on the game-over screen unloads the board as well as showing the menu.
        Run("tap token 4", "wait 1.1", "click Menu");
        Assert.True(Shows("MainMenu"));
        Assert.False(Shows("BoardManager(Clone)"));
    }

    [Fact]
    public void ToastIsGoneAfterThreeSeconds()
    {
        Assert.Contains("toast: Your game is Saved", Run("click Close", "click Start", "click 1Player", "click Save"));
        // The save toast is gone three seconds after the click.
        Assert.DoesNotContain("toast:", Run("wait 3"));
    }

    [Fact]
    public void SoundsPlayOnlyWithEffectsOnAndMusicMutesAsSet()
    {
        Run("click Close");
        Assert.Contains("sound: BtnClick", Printed(() => Run("click Settings")));
        Run("click SfxOff");
        // With SfxOff, clicks print no sound lines.
        Assert.DoesNotContain("sound:", Printed(() => Run("click MusicOn")));
        Assert.False(GameObject.Find("SoundHandler").GetComponent<AudioSource>().mute);
        Run("click MusicOff");
        // Music is set through the mute flag of SoundHandler's AudioSource, not by stopping it.
        Assert.True(GameObject.Find("SoundHandler").GetComponent<AudioSource>().mute);
    }

    [Fact]
    public void OnlyTokensThatStayWithinHomeOrEnterWithASixMayMoveAndStacksAreCounted()
    {
        ResumeSave(Tile(0, 50), Tile(1, 5), Tile(2, 5));
        // Tokens 2 and 3 share tile 5, so each shows a count of "2"; a token alone shows empty
        // text.
        Assert.Equal(new[] { "", "2", "2", "" }, Enumerable.Range(1, 4).Select(t => Token(1, t)._goTokenCount.GetComponent<TextMesh>().text));
        Game.SetDiceValue(5);
        // Token 1 at 50 plus 5 would go past the last tile, and token 4 at home needs a six.
        Assert.Equal(new[] { false, true, true, false }, Enumerable.Range(1, 4).Select(t => Token(1, t).TokenCanBeMoved));
        Run("tap token 2");
        Assert.Equal(new[] { 50, 10, 5, -1 }, Tiles(1));
        // Once token 2 moves to 10, token 3 is alone on tile 5 and its count is cleared.
        Assert.Equal("", Token(1, 3)._goTokenCount.GetComponent<TextMesh>().text);
    }
}
