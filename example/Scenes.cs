using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the title scene (0) and the game scene (1) as the Unity editor lays them out: every
/// object that the scripts look up, under the names and tags they use, with the fields that the
/// editor sets.
/// </summary>
public static class Scenes
{
    public const string appName = "DinoHuntExample";
    public static string server = "http://127.0.0.1:8088/";

    public static void register()
    {
        Host.scenes[0] = title;
        Host.scenes[1] = game;
    }

    public static void title()
    {
        GameObject canvas = make("Canvas");
        var main = canvas.AddComponent<Main>();
        main.logText = make("logText", canvas, 640f, 100f).AddComponent<Text>();
        button(make("btnPlay", canvas, 640f, 200f), main.OnClick);

        GameObject moreGames = make("MoreGames", canvas, 640f, 500f);
        var controller = moreGames.AddComponent<MoreGamesController>();
        var web = moreGames.AddComponent<WebDBHelper>();
        controller.main = main;
        controller.isMain = true;
        controller.isPaid = false;
        controller.appName = appName;
        controller.webDBHelper = web;
        controller.dbHelper = moreGames.AddComponent<DBHelper>();
        controller.internetChecker = moreGames.AddComponent<InternetChecker>();
        controller.parent = moreGames.transform;
        web.moreGamesController = controller;
        web.androidUrl = server + "games.json";
        web.androidPaidUrl = server + "paid/";
        web.androidAdSequenceUrl = server + "adsequence/";
        GameObject scrollView = make("ScrollView", moreGames, 440f, 500f);
        scrollView.AddComponent<RectTransform>().rect = new Rect(0f, 0f, 400f, 150f);
        scrollView.AddComponent<ScrollRect>();
        controller.scrollView = scrollView.transform;
        GameObject container = make("Content", scrollView, 440f, 500f);
        container.AddComponent<RectTransform>().rect = new Rect(0f, 0f, 800f, 150f);
        controller.container = container.transform;
        make("Image", moreGames, 640f, 500f).AddComponent<Image>();
        controller.btnLeft = button(make("btnLeft", moreGames, 400f, 500f), controller.OnClickedBtnLeft).transform;
        controller.btnRight = button(make("btnRight", moreGames, 880f, 500f), controller.OnClickedBtnRight).transform;
        controller.btnAdFree = button(make("btnAdFree", moreGames, 640f, 650f), controller.OnClickedAdFree).transform;
        GameObject listItem = make("btnGameLink");
        listItem.AddComponent<RectTransform>().rect = new Rect(0f, 0f, 200f, 150f);
        button(listItem, listItem.AddComponent<BtnGameLinkController>().OnClicked);
        controller.listItem = Host.Prefab(listItem);

        GameObject privacy = make("privacyPolicy", canvas, 1200f, 50f);
        var webView = privacy.AddComponent<WebView>();
        button(privacy, webView.StartWebView);
        webView.privacyPolicy = privacy;
        webView.panel = make("panel", canvas, 640f, 360f);
        webView.btnClose = button(make("btnClose", canvas), webView.closeWebView);

        GameObject loading = make("Loading");
        GameObject imgLoading = make("imgLoading", loading);
        imgLoading.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(100, 100) { name = "loading" }, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
        loading.AddComponent<LoadingController>().imgLoading = imgLoading.transform;

        var adManager = make("AdManager").AddComponent<AdManager>();
        webView.adManager = adManager;
        foreach (string id in new[] { "androidGameIdUnity", "androidIdVungle", "androidZoneIdAdcolony", "androidAppIdAdcolony", "androidInterstitialId", "iOSInterstitialId", "androidAdmobRewardedVideoId", "androidBannerId", "iOSBannerId" })
        {
            serialize(adManager, id, "test-" + id);
        }
        serialize(adManager, "isMain", true);
        camera(10f);
    }

    public static void game()
    {
        camera(20f).AddComponent<cam_cs>();
        GameObject floor = make("Floor", null, 0f, -0.5f, 0f);
        floor.layer = LayerMask.NameToLayer("Floor");
        floor.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        var water = make("Water", null, 0f, 0f, -20f).AddComponent<BoxCollider>();
        water.isTrigger = true;
        water.size = new Vector3(10f, 2f, 10f);
        creature<dime_cs>("Player", "Player", 0f);

        var gameManager = make("GameManager").AddComponent<GameManager>();
        gameManager.textTimeLeft = make("textTimeLeft", null, 100f, 680f).AddComponent<Text>();
        gameManager.textScore = make("textScore", null, 1100f, 680f).AddComponent<Text>();
        gameManager.bgDinoBtns = make("bgDinoBtns", null, 640f, 60f).transform;
        button(make("Pause", null, 1220f, 680f), gameManager.PauseGame);
        button(make("play", null, 1220f, 680f), gameManager.PauseGame);
        string[] fields = { "btnAnky", "btnBrach", "btnRex", "btnTric" };
        for (int i = 0; i < 4; i++)
        {
            string type = "Dino" + (i + 1);
            serialize(gameManager, fields[i], button(make("btn" + type, null, 440f + 130f * i, 60f), () => gameManager.switchPlayer(type)).transform);
            GameObject selected = make("btn" + type + "Sel", null, 440f + 130f * i, 60f);
            selected.tag = "DinoBtnSel";
            selected.AddComponent<Image>();
            serialize(gameManager, fields[i] + "Sel", selected.transform);
        }

        var enemyManager = make("EnemyManager").AddComponent<EnemyManager>();
        enemyManager.spawnPoints = new[] { make("spawn1", null, 40f, 0f, 40f), make("spawn2", null, -40f, 0f, 40f), make("spawn3", null, 40f, 0f, -40f), make("spawn4", null, -40f, 0f, -40f) }.Select(g => g.transform).ToArray();
        enemyManager.enemies = new[] { creature<dime_cs>("dime", "Dino1", 0f), creature<steg_cs>("steg", "Dino2", 0f), creature<comp_cs>("comp", "Dino3", 0f), creature<ptera_cs>("ptera", "Dino4", 8f) }.Select(Host.Prefab).ToArray();
    }

    static GameObject make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    static Button button(GameObject gameObject, UnityAction onClick)
    {
        gameObject.AddComponent<Image>();
        var button = gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static GameObject camera(float height)
    {
        GameObject camera = make("Main Camera", null, 0f, height, 0f);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 10f;
        return camera;
    }

    static GameObject creature<T>(string name, string tag, float height) where T : dino_cs, new()
    {
        GameObject creature = make(name, null, 0f, height, 0f);
        creature.tag = tag;
        creature.AddComponent<Animator>();
        var box = creature.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 2f, 2f);
        creature.AddComponent<T>().AI = true;
        return creature;
    }

    /// <summary>
    /// Sets a field as the editor's inspector does: public ones and private SerializeField ones.
    /// </summary>
    static void serialize(object target, string field, object value)
    {
        FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (info.IsPublic || info.IsDefined(typeof(SerializeField)))
        {
            info.SetValue(target, value);
        }
    }
}
