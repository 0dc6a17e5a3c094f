// The game's scene, built in code as the engine loads it, every inspector field set; art is
// blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
    /// <summary>
    /// Each border is a circle of this radius placed so its inner edge meets the edge of the
    /// camera's view.
    /// </summary>
    const float BorderRadius = 100f;

    /// <summary>
    /// Unloads what was loaded and builds the scene; it starts on the next frame.
    /// </summary>
    public static void Load() {
        // Destroys everything a previous Load made and clears tweens, coroutines, contacts and
        // Java listeners, so Load can run again.
        Engine.Reset();
        Transform prefabs = Make("Prefabs").transform;
        // Objects under this inactive parent are not active in the hierarchy, so the engine's
        // frame gives them no messages, movement or collisions; they serve only as templates.
        prefabs.gameObject.SetActive(false);

        // Tagged MainCamera, the tag Camera.main looks up, which the host's pixel positions rely
        // on.
        GameObject camera = Make("Main Camera", null, "MainCamera");
        Camera view = camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        // The borders are children of the camera; their local z of 10 puts them at world z 0,
        // level with the scene, since the camera sits at z -10.
        Transform borders = Make("Borders", camera.transform).transform;
        // Half the view's width is orthographicSize times pixel width over height, plus the
        // radius; with size 5 on a 1920×1080 view that is 5 × 1920 / 1080 ≈ 8.89, plus 100 ≈
        // 108.89. The float size is multiplied first, so no integer division occurs.
        float width = view.orthographicSize * view.pixelWidth / view.pixelHeight + BorderRadius;
        float height = view.orthographicSize + BorderRadius;
        Border(borders, new Vector3(-width, 0, 10));
        Border(borders, new Vector3(width, 0, 10));
        Border(borders, new Vector3(0, -height, 10));
        Border(borders, new Vector3(0, height, 10));

        GameController game = Make("GameController").AddComponent<GameController>();
        game._map = Make("Map");
        // Enemy types 0, 1 and 2 take 1, 2 and 3 hits and attack at rates 3, 4 and 5.
        game._enemyPrefabs = new[] { Enemy(prefabs, 0, 1, 3f), Enemy(prefabs, 1, 2, 4f), Enemy(prefabs, 2, 3, 5f) };
        // One spinner prefab for each SpinnerType numbered 0 to 3, with max velocities 5, 6, 7 and
        // 8.
        game._spinnerPrefabs = Enumerable.Range(0, 4).Select(i => Spinner(prefabs, (SpinnerType)i, 5f + i)).ToArray();

        GUI(prefabs);

        // The Parse stub reads the config from a JSON file named after this object id.
        Make("ParseController").AddComponent<ParseController>()._configObjectId = "Xq3Lp9Tz2A";
        AdmobLibrary admob = Make("AdmobLibrary").AddComponent<AdmobLibrary>();
        admob.testMode = true;
        admob.admobTestDevicesId = new[] { "test-device" };
        // Every ad unit id here is non-empty, so the ad stubs' loads succeed; they fail only for
        // an empty id.
        admob.admobBannerIdPelravio = "admob-banner-pelravio";
        admob.admobBannerIdTelsanex = "admob-banner-telsanex";
        admob.admobBannerIdJose = "admob-banner-jose";
        admob.admobInterstitialIdPelravio = "admob-interstitial-pelravio";
        admob.admobInterstitialIdTelsanex = "admob-interstitial-telsanex";
        admob.admobInterstitialIdJose = "admob-interstitial-jose";
        FacebookAudienceNetworkController fan = Make("FacebookAudienceNetworkController").AddComponent<FacebookAudienceNetworkController>();
        fan.fanTestDevices = new[] { "test-device" };
        fan.fanBannerIdPelravio = "fan-banner-pelravio";
        fan.fanBannerIdTelsanex = "fan-banner-telsanex";
        fan.fanBannerIdJose = "fan-banner-jose";
        fan.fanInterstitialIdPelravio = "fan-interstitial-pelravio";
        fan.fanInterstitialIdTelsanex = "fan-interstitial-telsanex";
        fan.fanInterstitialIdJose = "fan-interstitial-jose";
        Make("FiveStarLibrary").AddComponent<FiveStarLibrary>();
        Make("FlurryLibrary").AddComponent<FlurryLibrary>().apiKey = "placeholder-api-key";
    }

    static void GUI(Transform prefabs) {
        GUIController gui = Make("GUIController").AddComponent<GUIController>();
        gui._canvas = Make("Canvas");
        Transform canvas = gui._canvas.transform;
        gui._firstDialog = Make("FirstDialog", canvas);
        gui._shopDialog = Make("ShopDialog", canvas);
        gui._buySpinnerDialog = Make("BuySpinnerDialog", canvas);
        gui._noCoinsDialog = Make("NoCoinsDialog", canvas);
        gui._tryAgainDialog = Make("TryAgainDialog", canvas);
        gui._crossDialog = Make("CrossDialog", canvas);
        // The only dialog made inactive at load; the others start active.
        gui._crossDialog.SetActive(false);
        gui._blackOverlay = Add<Image>("BlackOverlay", canvas).gameObject;
        // The game-over pieces sit under the inactive prefab parent, so they stay dormant until
        // copied.
        gui._gameOverUpPrefab = Make("GameOverUp", prefabs);
        gui._gameOverDownPrefab = Make("GameOverDown", prefabs);

        Transform buy = gui._buySpinnerDialog.transform;
        gui._buySpinnerDialogSpinner = Add<Image>("Spinner", buy);
        gui._buySpinnerDialogRSlider = Add<Scrollbar>("R", buy);
        gui._buySpinnerDialogGSlider = Add<Scrollbar>("G", buy);
        gui._buySpinnerDialogBSlider = Add<Scrollbar>("B", buy);
        // All three colour bars start at 1, their top value.
        gui._buySpinnerDialogRSlider.value = gui._buySpinnerDialogGSlider.value = gui._buySpinnerDialogBSlider.value = 1;
        // These sprites carry only a name and no image.
        gui._basicSpinner = new Sprite { name = "Basic" };
        gui._doubleSpinner = new Sprite { name = "Double" };
        gui._pointedSpinner = new Sprite { name = "Pointed" };
        gui._longSpinner = new Sprite { name = "Long" };

        gui._coins = Add<Text>("Coins", canvas);
        gui._coins.text = "0";
        gui._1pointPrefab = Add<SpriteRenderer>("1Point", prefabs).gameObject;
        gui._3pointPrefab = Add<SpriteRenderer>("3Point", prefabs).gameObject;
        gui._lifeUpPrefab = Add<SpriteRenderer>("LifeUp", prefabs).gameObject;
        gui._hpSlider = Add<Scrollbar>("HP", canvas);
        // A size of 1 is a full HP bar.
        gui._hpSlider.size = 1;
        gui._hpHandle = Add<Image>("Handle", gui._hpSlider.transform);
        gui._hpHandle.color = Color.green;
        gui._hpText = Add<Text>("Text", gui._hpSlider.transform);
        gui._tryAgainCoinsText = Add<Text>("Coins", gui._tryAgainDialog.transform);
        gui._tryAgainEnemiesText = Add<Text>("Enemies", gui._tryAgainDialog.transform);
        gui._nicknameInput = Add<InputField>("Nickname", gui._firstDialog.transform);
        gui._crossText = Add<Text>("Text", gui._crossDialog.transform);
        // Five rows named Row1 to Row5, placed directly under the canvas; the state report joins
        // their texts with " | ".
        gui._leaderboardNicknames = Enumerable.Range(1, 5).Select(i => Add<Text>("Row" + i, canvas)).ToArray();
    }

    static GameObject Enemy(Transform prefabs, int type, int hits, float attackRate) {
        // Tagged Enemy so that spawned copies are found by tag; named Enemy0 to Enemy2 by type.
        GameObject prefab = Make("Enemy" + type, prefabs, "Enemy");
        Enemy enemy = prefab.AddComponent<Enemy>();
        enemy.Type = type;
        enemy.Hits = hits;
        enemy.AttackRate = attackRate;
        enemy._laserHead = Add<SpriteRenderer>("LaserHead", prefab.transform);
        enemy._laserBeam = Add<SpriteRenderer>("LaserBeam", prefab.transform);
        enemy._enemySprite = Add<SpriteRenderer>("Body", prefab.transform);
        prefab.AddComponent<Rigidbody2D>();
        // The body makes this collider count in the engine's contact test, which needs a body on
        // at least one side and centres closer than the sum of the radii.
        prefab.AddComponent<Collider2D>().radius = 0.4f;
        return prefab;
    }

    static GameObject Spinner(Transform prefabs, SpinnerType type, float maxVelocity) {
        // Named after the SpinnerType value and tagged Player; the state report strips "(Clone)"
        // from copies to show this name.
        GameObject prefab = Make(type.ToString(), prefabs, "Player");
        prefab.AddComponent<Spinner>()._maxVelocity = maxVelocity;
        prefab.AddComponent<SpriteRenderer>();
        prefab.AddComponent<Rigidbody2D>();
        // The collider keeps its default radius, unlike the enemies' 0.4.
        prefab.AddComponent<Collider2D>();
        return prefab;
    }

    static void Border(Transform borders, Vector3 localPosition) {
        // Borders get a collider but no body, so two borders never register contact with each
        // other, only with bodies.
        GameObject border = Make("Border", borders, "Border");
        border.AddComponent<Collider2D>().radius = BorderRadius;
        border.transform.localPosition = localPosition;
    }

    static GameObject Make(string name, Transform parent = null, string tag = "Untagged") {
        // Untagged by default; a null parent leaves the object at the scene root.
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        return o;
    }

    /// <summary>
    /// Makes a named child holding one new component of type T and returns that component.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();
}
