// The scene, played in code: Unity scenes are not written here, so Build makes the objects that
// the scene holds, under the names the scripts compare and with their public fields wired. Run
// plays the player's part: it takes one typed command and returns what the screen shows after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public const string Commands = "click NAME, key Escape, key Space, tap dice, tap token N, wait SECONDS";

    /// <summary>
    /// Screens in the order Build adds them. Click takes the first active screen that has the named
    /// button, and Screen prints the active screens in this same order.
    /// </summary>
    List<GameObject> mgoScreens = new List<GameObject>();
    /// <summary>
    /// Each screen maps to its panel's OnBtnClick, bound by name in AddScreen. Click calls it with
    /// the button object that was clicked.
    /// </summary>
    Dictionary<GameObject, Action<GameObject>> mOnBtnClick = new Dictionary<GameObject, Action<GameObject>>();
    /// <summary>
    /// This is the AudioSource on the SoundHandler object. Screen reports only its mute flag.
    /// </summary>
    AudioSource mMusic;

    public static Scene Build()
    {
        Scene scene = new Scene();
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject goSound = new GameObject("SoundHandler");
        scene.mMusic = goSound.AddComponent<AudioSource>();
        SoundHandler sound = goSound.AddComponent<SoundHandler>();
        sound._audBGM = new AudioClip("BGM");
        sound._audDiceRoll = new AudioClip("DiceRoll");
        sound._audDiceShake = new AudioClip("DiceShake");
        sound._audTokenMove = new AudioClip("TokenMove");
        sound._audBtnClick = new AudioClip("BtnClick");

        // The order of these calls fixes the order of mgoScreens, and with it which screen answers
        // a button name.
        SelfAd selfAd = scene.AddScreen<SelfAd>("SelfAd", "Close", "Ad");
        MainMenu mainMenu = scene.AddScreen<MainMenu>("MainMenu", "Start", "Resume", "Settings", "Help");
        ChooseOpponent chooseOpponent = scene.AddScreen<ChooseOpponent>("ChooseOpponent", "1Player", "2Player", "3Player");
        // Gives "DiceColor (1)" to "DiceColor (7)". That is seven names, one for each of the seven
        // colours in Dice._colorDice.
        string[] strDiceColors = Enumerable.Range(1, 7).Select(i => "DiceColor (" + i + ")").ToArray();
        string[] strHomeColors = Enumerable.Range(1, 4).Select(i => "HomeColor" + i).ToArray();
        // Settings gets 18 buttons: Done, then 7 dice colours, 4 home colours and 6 option
        // buttons.
        Settings settings = scene.AddScreen<Settings>("Settings", new[] { "Done" }.Concat(strDiceColors).Concat(strHomeColors)
            .Concat(new[] { "DiceOption1", "DiceOption2", "SfxOn", "SfxOff", "MusicOn", "MusicOff" }).ToArray());
        Help help = scene.AddScreen<Help>("Help", "Back");
        GameplayHUD hud = scene.AddScreen<GameplayHUD>("GameplayHUD", "New", "Save", "Home");
        GameOver gameOver = scene.AddScreen<GameOver>("GameOver", "Restart", "Menu");

        selfAd._goMainMenu = mainMenu.gameObject;
        mainMenu._goHelp = help.gameObject;
        mainMenu._goGameplayHUD = hud.gameObject;
        mainMenu._goSettings = settings.gameObject;
        mainMenu._goChooseOpponent = chooseOpponent.gameObject;
        chooseOpponent._goGameplayHUD = hud.gameObject;
        settings._goMainMenu = mainMenu.gameObject;
        settings._goChooseOpponent = chooseOpponent.gameObject;
        // In the order that Settings indexes them by the stored values.
        settings._goDiceColor = strDiceColors.Select(s => Button(settings.gameObject, s)).ToArray();
        settings._goPlayerColor = strHomeColors.Select(s => Button(settings.gameObject, s)).ToArray();
        settings._goDiceMode = new[] { "DiceOption1", "DiceOption2" }.Select(s => Button(settings.gameObject, s)).ToArray();
        // Sound effects list Off first and music lists On first. So a stored 0 picks SfxOff for
        // one and MusicOn for the other.
        settings._goSfx = new[] { "SfxOff", "SfxOn" }.Select(s => Button(settings.gameObject, s)).ToArray();
        settings._goMusic = new[] { "MusicOn", "MusicOff" }.Select(s => Button(settings.gameObject, s)).ToArray();
        help._goMainMenu = mainMenu.gameObject;
        hud._goMainMenu = mainMenu.gameObject;
        gameOver._goMainMenu = mainMenu.gameObject;
        gameOver._goGameplayHUD = hud.gameObject;
        // Screen prints every Text child of an active screen, so the game-over message shows
        // through this object.
        gameOver._goGameOverText = Child(gameOver.gameObject, "GameOverText", Vector3.zero);
        gameOver._goGameOverText.AddComponent<Text>();

        // The toast is made as a template. Prefab takes it out of the scene, so only its copies
        // show as "toast:" lines.
        GameObject goToast = new GameObject("Toast");
        goToast.AddComponent<Toast>()._goToast = goToast.AddComponent<TextMesh>();
        hud._goToast = Engine.Prefab(goToast);

        GameObject goDice = new GameObject("Dice");
        goDice.AddComponent<SpriteRenderer>();
        Dice dice = goDice.AddComponent<Dice>();
        // The faces are named "1" to "6", so Screen prints a settled die as its number.
        dice._spriteDiceFace = Enumerable.Range(1, 6).Select(i => new Sprite("" + i)).ToArray();
        // Runs i from 0 to 6. For example, i = 0 gives (0, 1, 0.5) and i = 6 gives (1, 0, 0.5).
        dice._colorDice = Enumerable.Range(0, 7).Select(i => new Color(i / 6f, 1f - i / 6f, 0.5f)).ToArray();
        GameObject goPlayerManager = new GameObject("PlayerManager");
        // Screen reads every child of the PlayerManager copy as a die. Dice reports its throw to
        // its parent's PlayerManager.
        goPlayerManager.AddComponent<PlayerManager>()._goDice = Engine.Prefab(goDice);
        goPlayerManager.AddComponent<XMLReader>();

        GameObject goGameplayHandler = new GameObject("GameplayHandler");
        GameplayHandler handler = goGameplayHandler.AddComponent<GameplayHandler>();
        // The board and the PlayerManager stay templates here. Their copies are named
        // "BoardManager(Clone)" and "PlayerManager(Clone)", the names that Game and the scripts
        // look up.
        handler._goBoardManager = Engine.Prefab(Board());
        handler._goPlayerManager = Engine.Prefab(goPlayerManager);
        handler._goGameOver = gameOver.gameObject;
        handler._goGameplayHUD = hud.gameObject;
        // The handler's copy is named "GameplayHandler(Clone)", the name that
        // Player.CheckGameCompletion finds. Its screen fields point outside the template, so Copy
        // leaves them on the scene's own screens.
        UnityEngine.Object.Instantiate(Engine.Prefab(goGameplayHandler));

        // Only SelfAd starts shown.
        foreach (GameObject goScreen in scene.mgoScreens)
            goScreen.SetActive(goScreen == selfAd.gameObject);
        // Engine.Run always runs at least one frame, so Awake and Start run before the first
        // screen is printed.
        Engine.Run(0f);
        return scene;
    }

    /// <summary>
    /// Every button is a child at the origin with a Button component. CreateDelegate throws
    /// ArgumentException if T has no OnBtnClick that takes one GameObject.
    /// </summary>
    T AddScreen<T>(string strName, params string[] strButtons) where T : MonoBehaviour, new()
    {
        GameObject goScreen = new GameObject(strName);
        T panel = goScreen.AddComponent<T>();
        foreach (string strButton in strButtons)
            Child(goScreen, strButton, Vector3.zero).AddComponent<Button>();
        mgoScreens.Add(goScreen);
        mOnBtnClick[goScreen] = (Action<GameObject>)Delegate.CreateDelegate(typeof(Action<GameObject>), panel, "OnBtnClick");
        return panel;
    }

    /// <summary>
    /// The position is a world position. The stub does not move children along with their parent.
    /// </summary>
    static GameObject Child(GameObject goParent, string strName, Vector3 vPosition)
    {
        GameObject go = new GameObject(strName);
        go.transform.parent = goParent.transform;
        go.transform.position = vPosition;
        return go;
    }

    /// <summary>
    /// Returns the first child button with that name, or null if there is none.
    /// </summary>
    static GameObject Button(GameObject goScreen, string strName)
    {
        return Buttons(goScreen).FirstOrDefault(go => go.name == strName);
    }

    static IEnumerable<GameObject> Children(GameObject goParent)
    {
        // Returns only direct children, in the order they were attached.
        return Enumerable.Range(0, goParent.transform.childCount).Select(i => goParent.transform.GetChild(i).gameObject);
    }

    static IEnumerable<GameObject> Buttons(GameObject goScreen)
    {
        return Children(goScreen).Where(go => go.GetComponent<Button>() != null);
    }

    /// <summary>
    /// A ring of 48 tiles round a 13 by 13 square, seat n starting at its corner 12(n-1) tiles
    /// on; its yard and dice holder lie outside that corner, its home column runs to the centre.
    /// </summary>
    static GameObject Board()
    {
        GameObject goBoard = new GameObject("BoardManager");
        Vector3 vCentre = new Vector3(6f, 6f, 0f);
        Vector3[] vCorners = { new Vector3(0f, 0f, 0f), new Vector3(12f, 0f, 0f), new Vector3(12f, 12f, 0f), new Vector3(0f, 12f, 0f) };
        GameObject goHome = Child(goBoard, "Home", vCentre);
        // Tile i lies on side i/12, at a fraction (i%12)/12 of the way to the next corner. For
        // example, tile 13 is 1/12 of the way from (12,0) to (12,12), which is (12,1). Tile 12 is
        // the corner (12,0).
        GameObject[] goRing = Enumerable.Range(0, 48)
            .Select(i => Child(goBoard, "Tile", vCorners[i / 12] + (vCorners[(i / 12 + 1) % 4] - vCorners[i / 12]) * ((i % 12) / 12f))).ToArray();
        for (int iSeat = 0; iSeat < 4; iSeat++)
        {
            Vector3 vCorner = vCorners[iSeat];
            // Points away from the centre with length 1 per axis. Seat 1 gets ((0,0) − (6,6))/6 =
            // (−1,−1).
            Vector3 vOutward = (vCorner - vCentre) * (1f / 6f);
            GameObject goSeat = Child(goBoard, "Player (" + (iSeat + 1) + ")", vCorner);
            Player player = goSeat.AddComponent<Player>();
            player.miPlayerNo = iSeat + 1;
            // Seat 1's holder sits at (−5,−5), outside the ring.
            player._goDiceHolder = Child(goSeat, "DiceHolder", vCorner + vOutward * 5f);
            player._goDiceHolder.AddComponent<Collider2D>().size = new Vector2(1.5f, 1.5f);
            // The hint must be the holder's first child, since Player.SetDiceHolder shows it
            // through GetChild(0).
            Child(player._goDiceHolder, "Hint", player._goDiceHolder.transform.position);
            for (int i = 0; i < 4; i++)
            {
                // The yard is a 2 by 2 block 2 to 3 steps outward. For seat 1, token 0 is at
                // (−2,−2), token 1 at (−3,−2), token 2 at (−2,−3) and token 3 at (−3,−3).
                GameObject goToken = Child(goSeat, "Token", vCorner + new Vector3(vOutward.x * (2 + i % 2), vOutward.y * (2 + i / 2), 0f));
                // The boxes are 0.8 wide and the yard tokens sit 1 apart, so a tap at a token's
                // centre hits only that token.
                goToken.AddComponent<Collider2D>().size = new Vector2(0.8f, 0.8f);
                goToken.AddComponent<SpriteRenderer>();
                Token token = goToken.AddComponent<Token>();
                token._goTokenCount = Child(goToken, "TokenCount", goToken.transform.position);
                token._goTokenCount.AddComponent<TextMesh>();
                token._goBlinkToken = Child(goToken, "BlinkToken", goToken.transform.position);
                // The blink sprite starts hidden.
                token._goBlinkToken.AddComponent<SpriteRenderer>().enabled = false;
                player._goToken[i] = goToken;
            }
            // This is route tile 46, the seat's last ring tile. For seat 1, ring tile 46 lies
            // 10/12 of the way from (0,12) to (0,0), which is (0,2).
            Vector3 vEntry = goRing[(iSeat * 12 + 46) % 48].transform.position;
            // Route tiles 47 to 51 are new tiles for each seat, each 1/6 further from vEntry
            // toward the centre. Seat 1's tile 47 is at (1, 2.67). Tile 52 is the one Home that
            // all seats share.
            for (int iTile = 0; iTile < 53; iTile++)
                player._goRouteTile[iTile] = iTile < 47 ? goRing[(iSeat * 12 + iTile) % 48]
                    : iTile < 52 ? Child(goBoard, "Tile", vEntry + (vCentre - vEntry) * ((iTile - 46) / 6f)) : goHome;
        }
        return goBoard;
    }

    /// <summary>Carries out one typed command and returns its answer, if any, and the screen.</summary>
    public string Run(string strCommand)
    {
        // A null answer means the command needs no reply, and then only the screen is returned.
        string answer = Do(strCommand.Trim());
        return (answer == null ? "" : answer + "\n") + Screen();
    }

    string Do(string strCommand)
    {
        float fSeconds;
        int iTokenNo;
        // Whatever follows "click " is taken as the button name as it stands.
        if (strCommand.StartsWith("click "))
            return Click(strCommand.Substring(6));
        // Only these two exact key commands are known. Each one presses for a single frame.
        if (strCommand == "key Escape" || strCommand == "key Space")
            Engine.PressKey(strCommand == "key Escape" ? KeyCode.Escape : KeyCode.Space);
        else if (strCommand.StartsWith("wait ") && float.TryParse(strCommand.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out fSeconds) && fSeconds > 0f)
            Engine.Run(fSeconds);
        else if (strCommand == "tap dice")
            return Tap(GameObject.Find("DiceHolder"), "no dice holder is showing");
        else if (strCommand.StartsWith("tap token ") && int.TryParse(strCommand.Substring(10), out iTokenNo) && iTokenNo >= 1 && iTokenNo <= 4)
            return Tap(Game() == null ? null : YourSeat(Game()).GetToken(iTokenNo - 1), "no game is in play");
        else
            return "unknown command; the commands: " + Commands;
        // The key and wait commands reach this line and need no reply.
        return null;
    }

    string Click(string strName)
    {
        // A hidden screen's buttons take no click, even when the name exists there.
        GameObject goScreen = mgoScreens.FirstOrDefault(go => go.activeSelf && Button(go, strName) != null);
        if (goScreen == null)
            return "no button " + strName + " on the screen";
        if (!Button(goScreen, strName).GetComponent<Button>().interactable)
            return strName + " is chosen already and takes no click";
        // Calls the panel with the button object, as a click on it would.
        mOnBtnClick[goScreen](Button(goScreen, strName));
        // Runs one frame, so objects the click activated or made get their Awake and Start.
        Engine.Run(0f);
        return null;
    }

    static string Tap(GameObject go, string strMissing)
    {
        if (go == null)
            return strMissing;
        // A mouse press for one frame at the object's centre. The stub hits the box that holds the
        // point and lies nearest its centre.
        Engine.PressMouse(go.transform.position);
        return null;
    }

    static PlayerManager Game()
    {
        // Finds only an active copy, so this is null while no game is loaded.
        GameObject go = GameObject.Find("PlayerManager(Clone)");
        return go == null ? null : go.GetComponent<PlayerManager>();
    }

    static Player YourSeat(PlayerManager game)
    {
        // Takes the first of the four seats not marked as a computer. First throws if every seat
        // is one.
        return Enumerable.Range(0, 4).Select(i => game.GetPlayer(i).GetComponent<Player>()).First(p => !p.IsAIPlayer);
    }

    public string Screen()
    {
        if (Engine.HasQuit)
            return "The game has quit.";
        StringBuilder sb = new StringBuilder();
        foreach (GameObject goScreen in mgoScreens.Where(go => go.activeSelf))
        {
            // The chosen list ends this same line, and it is left out when every button takes
            // clicks.
            sb.Append("[" + goScreen.name + "] buttons: " + string.Join(", ", Buttons(goScreen).Select(go => go.name)));
            string[] strChosen = Buttons(goScreen).Where(go => !go.GetComponent<Button>().interactable).Select(go => go.name).ToArray();
            sb.AppendLine(strChosen.Length == 0 ? "" : "; chosen: " + string.Join(", ", strChosen));
            foreach (GameObject go in Children(goScreen).Where(go => go.GetComponent<Text>() != null))
                sb.AppendLine(go.GetComponent<Text>().text);
        }
        // Lists toasts from all active objects, not only from screens.
        foreach (GameObject go in Engine.Objects.Where(go => go.activeInHierarchy && go.GetComponent<Toast>() != null))
            sb.AppendLine("toast: " + go.GetComponent<TextMesh>().text);
        PlayerManager game = Game();
        if (game == null)
            return sb.ToString().TrimEnd();
        // CurrentPlayerNo counts seats from 1, so 1 is subtracted to get the index.
        Player turn = game.GetPlayer(game.CurrentPlayerNo - 1).GetComponent<Player>();
        sb.AppendLine("turn: " + turn.name + (turn.IsAIPlayer ? ", the computer's" : ", yours"));
        IEnumerable<SpriteRenderer> dice = Children(game.gameObject).Select(go => go.GetComponent<SpriteRenderer>());
        // A die whose sprite is not yet set is shown as "rolling".
        sb.AppendLine("dice: " + (dice.Any() ? string.Join(" ", dice.Select(d => d.sprite == null ? "rolling" : d.sprite.name)) : "none"));
        sb.AppendLine("music: " + (mMusic.mute ? "muted" : "on"));
        for (int i = 0; i < 4; i++)
        {
            Player player = game.GetPlayer(i).GetComponent<Player>();
            // Seats that are not in the game are left out.
            if (!player.IsInGame)
                continue;
            Token[] tokens = Enumerable.Range(0, 4).Select(t => player.GetToken(t).GetComponent<Token>()).ToArray();
            sb.Append(player.name + (player.IsAIPlayer ? ", computer:" : ", you:"));
            // Token numbers are printed from 1. A tile number of −1 means the token is still in
            // the yard.
            sb.Append(string.Join(",", tokens.Select(t => " token " + (t.TokenNo + 1) + " at " + t.PlayerBoardTileNo
                + (t._goTokenCount.GetComponent<TextMesh>().text == "" ? "" : " x" + t._goTokenCount.GetComponent<TextMesh>().text))));
            // The numbers printed here are the N that "tap token N" takes.
            sb.AppendLine(tokens.Any(t => t.TokenCanBeMoved) ? "; can move: " + string.Join(" ", tokens.Where(t => t.TokenCanBeMoved).Select(t => t.TokenNo + 1)) : "");
        }
        return sb.ToString().TrimEnd();
    }
}
