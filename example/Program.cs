// The start: it does the engine's part. It registers the game's scenes in build order, built as
// their inspectors would wire them, loads the first and passes the player's commands to the scripts.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MalbersAnimations.HAP;
using MalbersAnimations.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input: Main calls Start once, then passes each line to Run until
/// input ends. Start builds the icon prefab, prices and sprites that scenes share, registers six
/// scene builders in build order and loads scene 0. Each builder creates a scene's objects and
/// fills the fields its scripts read, as an inspector would, including a non-public one through
/// reflection. Run turns a line into a render, a wait, a click, a move or a SendMessage, prints any
/// error, then lets one frame pass, or two after a scene load.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Registers the scenes, loads scene 0 and lets it start.
    /// </summary>
    public static void Start()
    {
        // Built before any scene is being built, so the engine flags it as an asset: it is never
        // woken or updated, and no scene load destroys it.
        GameObject icon = IconPrefab();
        HorseIAP prices = Prices();
        Sprite[] sprites = Enumerable.Range(1, 6).Select(i => new Sprite { name = "icon" + i }).ToArray();
        // Registration order is the build index: MainMenu 0, LevelSelect1 1, LevelSelect2 2,
        // Loading 3, City 4, OffRoad 5. A builder runs at each load, so a scene gets fresh objects
        // every time, while prices, icon and sprites stay shared.
        Engine.AddScene("MainMenu", () => MainMenu(prices));
        Engine.AddScene("LevelSelect1", () => LevelSelect(icon, null));
        Engine.AddScene("LevelSelect2", () => LevelSelect(icon, sprites));
        Engine.AddScene("Loading", () => new GameObject("Loading").AddComponent<Loading>());
        Engine.AddScene("City", Level);
        Engine.AddScene("OffRoad", Level);
        // Only marks scene 0 as pending; the first frame in Frames builds it at its end.
        SceneManager.LoadScene(0);
        Frames();
    }

    /// <summary>
    /// Carries out one command, then lets a frame pass, and one more when it loaded a scene.
    /// </summary>
    public static void Run(string command)
    {
        // Commands are "show", "wait s", "click name", "move name x y z" or "name method [value]",
        // where only the third word reaches SendMessage. Dropping empty entries keeps doubled
        // spaces from shifting the arguments.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0) { }
            else if (words[0] == "show") Console.Write(Engine.Render());
            else if (words[0] == "wait")
            {
                // Seconds become frames of 1/64 s, rounded up: "wait 1" runs 64 frames, "wait
                // 0.01" runs 1 (0.64 rounded up), and zero or a negative value runs none. Counting
                // unscaled frames keeps a wait finite while timeScale is 0.
                for (int i = (int)Math.Ceiling(Number(words[1]) / Time.unscaledDeltaTime); i > 0; i--) Engine.Frame();
            }
            else if (words[0] == "click")
            {
                Button button = Find(words[1]).GetComponent<Button>();
                // A missing Button or one that is not interactable only prints why; otherwise the
                // listeners run directly, outside the engine's error logging, so their exceptions
                // reach the catch below.
                if (button == null) Console.WriteLine(words[1] + " is no button");
                else if (!button.interactable) Console.WriteLine(words[1] + " cannot be pressed");
                else button.onClick.Invoke();
            }
            else if (words[0] == "move") Find(words[1]).transform.position = new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));
            else Find(words[0]).SendMessage(words[1], words.Length > 2 ? words[2] : null);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Frames();
    }

    static void Frames()
    {
        // The second frame runs only after a load, so the new scene's scripts, woken during the
        // load, get Start and a first Update before the next command.
        if (Engine.Frame()) Engine.Frame();
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("No active object is named " + name);

    static GameObject Child(string name, GameObject parent, bool active = true, params Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.SetParent(parent?.transform);
        child.SetActive(active);
        return child;
    }

    static GameObject At(GameObject o, float x, float y, float z)
    {
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    static HorseIAP Prices()
    {
        var prices = ScriptableObject.CreateInstance<HorseIAP>();
        prices.skins = Items("skin", 0, 300, 600, 900);
        prices.saddles = Items("saddle", 0, 200, 400);
        prices.manes = Items("mane", 0, 150, 300, 450);
        prices.armors = Items("armor", 0, 500, 800, 1200);
        return prices;
    }

    /// <summary>
    /// Names get their index appended: Items("saddle", 0, 200, 400) gives saddle0 at 0, saddle1 at
    /// 200 and saddle2 at 400, so the first item of each list is free.
    /// </summary>
    static HorseIAP.InAppItem[] Items(string name, params int[] prices) =>
        prices.Select((price, i) => new HorseIAP.InAppItem { name = name + i, price = price }).ToArray();

    /// <summary>
    /// The horse: four material lists, and mesh set 2 the armour (option 0 the mesh, option 1 none).
    /// </summary>
    static GameObject Horse()
    {
        var horse = new GameObject("Horse");
        // Material names follow the same scheme: coat0 to coat3, saddle0 to saddle2, mane0 to
        // mane3, plate0 to plate2; each list starts at index 0.
        horse.AddComponent<MaterialChanger>().materialList = new[] { Looks("coat", 4), Looks("saddle", 3), Looks("mane", 4), Looks("plate", 3) };
        GameObject armour = Child("Armour", horse, false);
        // Sets 0 and 1 hold no meshes. In set 2, choosing option 1 hides the armour, since
        // ToggleMesh skips the null entry and deactivates the rest.
        horse.AddComponent<ActiveMeshes>().ToggleMeshes = new[] { new MeshSet(), new MeshSet(), new MeshSet { meshes = new[] { armour, null } } };
        return horse;
    }

    static MaterialItem Looks(string name, int count) =>
        new MaterialItem { materials = Enumerable.Range(0, count).Select(i => name + i).ToArray() };

    static void MainMenu(HorseIAP prices)
    {
        // On a later load of MainMenu this new object finds MusicManger.ins set and destroys
        // itself, leaving the one kept from the first load.
        new GameObject("Music", typeof(AudioSource), typeof(MusicManger));
        GameObject horse = Horse();
        var shop = new GameObject("Shop").AddComponent<InAppPurchase>();
        typeof(InAppPurchase).GetField("playerHorse", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shop, horse);
        shop.InApp = prices;
        shop.pnlMain = Child("Main", shop.gameObject);
        shop.txtCoins = Child("Coins", shop.pnlMain).AddComponent<Text>();
        shop.btnBuySkin = BuyButton("BuySkin", shop.pnlMain, shop.BuySkin, out shop.txtSkinPrice);
        shop.btnBuySaddle = BuyButton("BuySaddle", shop.pnlMain, shop.BuySaddle, out shop.txtSaddlePrice);
        shop.btnBuyMane = BuyButton("BuyMane", shop.pnlMain, shop.BuyMane, out shop.txtManePrice);
        shop.btnBuyArmor = BuyButton("BuyArmor", shop.pnlMain, shop.BuyArmor, out shop.txtArmorPrice);
        shop.btnPlay = Child("Play", shop.pnlMain).AddComponent<Button>();
        shop.pnlNotEnough = Child("NotEnough", shop.gameObject, false);
        Child("Watch", shop.pnlNotEnough).AddComponent<Button>().onClick.AddListener(shop.WatchRewardedVideo);
        shop.EventNotEnough = new UnityEvent();
        shop.EventNotEnough.AddListener(() => shop.pnlNotEnough.SetActive(true));
    }

    static Button BuyButton(string name, GameObject panel, UnityAction buy, out Text price)
    {
        GameObject button = Child(name, panel, false);
        // Substring(3) drops "Buy": "BuySkin" gets a child named "SkinPrice". Each button starts
        // hidden, so Find cannot reach it until it is shown.
        price = Child(name.Substring(3) + "Price", button).AddComponent<Text>();
        Button press = button.AddComponent<Button>();
        press.onClick.AddListener(buy);
        return press;
    }

    /// <summary>
    /// A level icon prefab: locked until Levels opens it.
    /// </summary>
    static GameObject IconPrefab()
    {
        var icon = new GameObject("Icon", typeof(Image));
        Levels level = icon.AddComponent<Levels>();
        level.btn = icon.AddComponent<Button>();
        level.btn.interactable = false;
        // The listener targets this prefab's Levels; copying the icon rebinds it to the copy's
        // Levels.
        level.btn.onClick.AddListener(level.Play);
        level.LevelNo = Child("Number", icon, false).AddComponent<Text>();
        level.Stars = new[] { Child("Star", icon, false), Child("Star", icon, false), Child("Star", icon, false) };
        level.CurrentLevel = Child("Current", icon, false);
        level.LockIcon = Child("Lock", icon);
        return icon;
    }

    static void LevelSelect(GameObject icon, Sprite[] sprites)
    {
        var manager = new GameObject("LevelManger").AddComponent<LevelManger>();
        GameObject rows = Child("Rows", new GameObject("Canvas"), true, typeof(RectTransform), typeof(ContainerWiddth));
        GameObject first = Child("Row1", rows, true, typeof(RectTransform));
        ((RectTransform)rows.transform).sizeDelta = new Vector2(600, 300);
        ((RectTransform)first.transform).sizeDelta = new Vector2(800, 100);
        rows.GetComponent<ContainerWiddth>().Child = (RectTransform)first.transform;
        manager.TotalLevels = 6;
        manager.zigzag = true;
        manager.icons = sprites != null;
        manager.icon = sprites;
        manager.fileName = "/levels.json";
        manager.parentFirst = first.transform;
        manager.parentSecond = Child("Row2", rows, true, typeof(RectTransform)).transform;
        manager.IconPrefab = icon;
        manager.iconSize = new Vector3(1, 1, 1);
    }

    static void Level()
    {
        var manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        // levels, levelTimers and startPoint line up by index: level 1 at z 0 with 60 s, level 2
        // at z 100 with 90 s and no start point, level 3 at z 200 with 120 s. All levels start
        // hidden.
        manager.levels = new[] { At(Child("Level1", null, false), 0, 0, 0), At(Child("Level2", null, false), 0, 0, 100), At(Child("Level3", null, false), 0, 0, 200) };
        manager.levelTimers = new[] { 60f, 90f, 120f };
        manager.startPoint = new[] { At(new GameObject("Start1"), 0, 1, 0).transform, null, At(new GameObject("Start3"), 0, 1, 200).transform };
        manager.camera = new GameObject("Camera").transform;
        manager.cart = At(new GameObject("Cart"), 0, 1, 150).transform;
        manager.rider = new GameObject("Rider").AddComponent<Rider3rdPerson>();
        // A box spans its scale around its position: the road covers x −5 to 5 and z −50 to 250,
        // the terrain x 5 to 45 over the same z, both up to y 0.5. The cart at (0, 1, 150) is
        // above the road.
        At(new GameObject("Road", typeof(BoxCollider)) { tag = "Road" }, 0, 0, 100).transform.localScale = new Vector3(10, 1, 300);
        At(new GameObject("Terrain", typeof(BoxCollider)) { tag = "terrian" }, 25, 0, 100).transform.localScale = new Vector3(40, 1, 300);
        GameObject horse = Horse();
        horse.AddComponent<HorseCustomization>();
        horse.AddComponent<HorseComponents>();

        var windows = new GameObject("Popwindows").AddComponent<Popwindows>();
        windows.txtTimer = Child("Timer", windows.gameObject).AddComponent<Text>();
        windows.pnlTutorial = Child("TutorialPanel", windows.gameObject);
        windows.pnlFail = Child("Fail", windows.gameObject, false);
        new GameObject("Tutorial").AddComponent<Tutorial>().guide = new[] { Step(1, windows.pnlTutorial), Step(2, windows.pnlTutorial) };
        CheckGround check = manager.cart.gameObject.AddComponent<CheckGround>();
        check.levelFail = new UnityEvent();
        check.levelFail.AddListener(() => windows.pnlFail.SetActive(true));
    }

    static Tutorial.Tips Step(int number, GameObject panel) =>
        new Tutorial.Tips { item = Child("Step" + number, panel, false), UI_Element = Child("Hint" + number, panel, false) };
}
