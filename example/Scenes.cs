// The host's part: the scenes, built in code the way the engine would load them from scene files.
// Only what the game's code looks up is built; art is blank (sprite names only).
using System;
using DarkTonic.MasterAudio;
using DRARITEC;
using DRARITEC.Audio;
using DRARITEC.Bears;
using DRARITEC.Bears.InApp;
using DRARITEC.Config;
using DRARITEC.Crafties.Banner;
using DRARITEC.Crafties.Notifications;
using DRARITEC.Market;
using DRARITEC.NetLog;
using DRARITEC.Statistics;
using DRARITEC.UI;
using QuaroLor;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The UI lives around this point, away from the map's world.</summary>
    public static readonly Vector3 UiOrigin = new Vector3(0, 1000, 0);

    /// <summary>
    /// Scenes are registered by name. Program loads "Start" first.
    /// </summary>
    public static void Register()
    {
        EngineHost.RegisterScene("Start", BuildStart);
        EngineHost.RegisterScene("Map", BuildMap);
        RegisterMinigameScenes();
    }

    /// <summary>The first scene: GameMain and the objects that live across scenes.</summary>
    public static void BuildStart()
    {
        // GameMain and its managers share one object.
        var main = new GameObject("GameMain");
        main.AddComponent<GameMain>();
        var iap = main.AddComponent<InAppPurchaseManager>();
        main.AddComponent<PromocodesContentProvider>();
        main.AddComponent<LocalizationInitializer>();
        var notifications = main.AddComponent<NotificationManager>();
        // A single notification set: condition "Default" with three reminder description keys.
        EngineHost.SetField(notifications, "_notificationInfos", new[]
        {
            new NotificationInfo { Condition = "Default", Descriptions = new[] { "REMINDER_1", "REMINDER_2", "REMINDER_3" } }
        });
        // The banner component sits on a child of GameMain and gets its view prefab from
        // BannerViewPrefab.
        var banner = Child(main, "QuaroLor").AddComponent<QuaroLorMain>();
        EngineHost.SetField(banner, "_bannerViewPrefab", BannerViewPrefab());
        EngineHost.SetField(banner, "_promotedPageUrl", "https://promo.example/page");

        // Built before the UI, which takes it as a dependency when it wakes.
        var market = new GameObject("MarketController").AddComponent<MarketController>();
        // BuildUi runs after the market controller exists.
        var ui = BuildUi();
        // This reads back the ParentControlPopup prefab that BuildUi stored, so it has to come
        // after BuildUi. The IAP manager and the UI then share that one prefab.
        EngineHost.SetField(iap, "_parentControlPrefab", EngineHost.GetField<GameObject>(ui, "_parentControlPopupPrefab"));

        new GameObject("SceneController").AddComponent<SceneController>();
        new GameObject("GAv3_Bears").AddComponent<GoogleAnalyticsV3>();
        // The market button goes under the UI root at (450, 320) and calls ShowMarket on the
        // market controller made above.
        Button(ui.gameObject, "MarketButton", new Vector3(450, 320, 0), market, "ShowMarket");

        // The remote log points at this machine, never at the address the code names.
        var log = new GameObject("NetLogger").AddComponent<NetLogger>();
        // The logger's _host field is overwritten right after the component is added.
        EngineHost.SetField(log, "_host", "127.0.0.1");
    }

    private static UIController BuildUi()
    {
        var root = new GameObject("UIController");
        // At UiOrigin (0, 1000, 0) the UI camera, at local z -10, ends up at world (0, 1000, -10),
        // far from the map at y 0.
        root.transform.position = UiOrigin;
        root.AddComponent<UIRoot>();
        var camera = Child(root, "UICamera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        // Half the screen height gives one world unit per pixel, as in the minigame scenes.
        camera.orthographicSize = EngineHost.ScreenHeight / 2f;

        var fader = Child(root, "Fader").AddComponent<UISprite>();
        // The fader is a black sprite; the controller gets it through _fader.
        fader.color = Color.black;

        var music = Child(root, "Music");
        // The playlist, music and sound controllers share the Music object. MusicController gets
        // the playlist on the same object.
        var playlist = music.AddComponent<PlaylistController>();
        var musicController = music.AddComponent<MusicController>();
        EngineHost.SetField(musicController, "_playlistController", playlist);
        var sound = music.AddComponent<SoundController>();
        var masterAudio = EngineHost.CreatePrefab("MasterAudio");
        masterAudio.AddComponent<MasterAudio>();
        // SoundController receives a MasterAudio prefab, not a live instance.
        EngineHost.SetField(sound, "_soundControllerPrefab", masterAudio);

        // The controller is added after its camera, fader and music children exist, and its fields
        // are filled afterwards.
        var controller = root.AddComponent<UIController>();
        EngineHost.SetField(controller, "_uiCamera", camera);
        EngineHost.SetField(controller, "_fader", fader);
        // With a null target, Button adds no onClick entry. The controller gets the object as
        // _backButton.
        var back = Button(root, "BackButton", new Vector3(-450, 320, 0), null, null);
        back.AddComponent<ButtonStatEvent>();
        EngineHost.SetField(controller, "_backButton", back);
        // Each popup prefab is built new and stored on the controller.
        EngineHost.SetField(controller, "_messagePopupPrefab", MessagePopupPrefab());
        EngineHost.SetField(controller, "_parentControlPopupPrefab", ParentControlPopupPrefab());
        EngineHost.SetField(controller, "_purchasePopupPrefab", PurchasePopupPrefab());
        EngineHost.SetField(controller, "_purchaseFullVersionPopupPrefab", PurchaseFullVersionPopupPrefab());
        return controller;
    }

    private static GameObject MessagePopupPrefab()
    {
        var prefab = EngineHost.CreatePrefab("MessagePopup");
        var popup = prefab.AddComponent<MessagePopup>();
        EngineHost.SetField(popup, "_titleLabel", Child(prefab, "Title").AddComponent<UILabel>());
        EngineHost.SetField(popup, "_textLabel", Child(prefab, "Text").AddComponent<UILabel>());
        // The close button stored here is the GameObject, and its click calls the popup's Close.
        EngineHost.SetField(popup, "_closeButton", Button(prefab, "CloseButton", new Vector3(200, 150, 0), popup, "Close"));
        return prefab;
    }

    private static GameObject ParentControlPopupPrefab()
    {
        var prefab = EngineHost.CreatePrefab("ParentControlPopup");
        var popup = prefab.AddComponent<ParentControlPopup>();
        EngineHost.SetField(popup, "_questionLabel", Child(prefab, "Question").AddComponent<UILabel>());
        // Three answers at x -150, 0 and 150 for i = 0 to 2, each with a Label child. They have no
        // click target, and the array keeps their UIButton components.
        var answers = new UIButton[3];
        for (int i = 0; i < answers.Length; i++)
        {
            var button = Button(prefab, "Answer" + i, new Vector3(-150 + 150 * i, -50, 0), null, null);
            Child(button, "Label").AddComponent<UILabel>();
            answers[i] = button.GetComponent<UIButton>();
        }
        EngineHost.SetField(popup, "_answerButtons", answers);
        Button(prefab, "CloseButton", new Vector3(200, 150, 0), popup, "Close");
        return prefab;
    }

    private static GameObject PurchasePopupPrefab()
    {
        var prefab = PurchasePrefab<PurchasePopup>();
        // PurchasePopup adds an Item sprite to the shared purchase layout.
        // PurchaseFullVersionPopup uses the layout alone.
        EngineHost.SetField(prefab.GetComponent<PurchasePopup>(), "_itemSprite", Child(prefab, "Item").AddComponent<UISprite>());
        return prefab;
    }

    private static GameObject PurchaseFullVersionPopupPrefab()
    {
        return PurchasePrefab<PurchaseFullVersionPopup>();
    }

    /// <summary>A purchase offer: Buy, Restore and Close buttons.</summary>
    private static GameObject PurchasePrefab<T>() where T : Popup
    {
        // The prefab takes the type's name, for example "PurchasePopup".
        var prefab = EngineHost.CreatePrefab(typeof(T).Name);
        var popup = prefab.AddComponent<T>();
        Button(prefab, "BuyButton", new Vector3(0, -100, 0), popup, "Buy");
        Button(prefab, "RestoreButton", new Vector3(150, -100, 0), popup, "Restore");
        Button(prefab, "CloseButton", new Vector3(200, 150, 0), popup, "Close");
        return prefab;
    }

    private static GameObject BannerViewPrefab()
    {
        var prefab = EngineHost.CreatePrefab("BannerView");
        var view = prefab.AddComponent<NGUIBannerView>();
        var back = Child(prefab, "Center");
        back.AddComponent<TweenScale>();
        var backTexture = back.AddComponent<UITexture>();
        // The back texture is 256 x 128. The clickable Texture child's collider is 512 x 256,
        // twice that size on each side.
        backTexture.width = 256;
        backTexture.height = 128;
        var texture = Child(back, "Texture");
        texture.AddComponent<BoxCollider>().size = new Vector3(512, 256, 1);
        EngineHost.SetField(view, "_texture", texture.AddComponent<UITexture>());
        // FitTexture gets the back texture in _back.
        EngineHost.SetField(texture.AddComponent<DRARITEC.Bears.Banner.FitTexture>(), "_back", backTexture);
        texture.AddComponent<UIButton>();
        // The view keeps the close button's UIButton component. No click target is attached here.
        EngineHost.SetField(view, "_closeButton", Button(back, "CloseButton", new Vector3(240, 110, 0), null, null).GetComponent<UIButton>());
        Child(prefab, "Fade").AddComponent<TweenAlpha>();
        return prefab;
    }

    /// <summary>The map: the camera that follows the active hero, the landscape with the three heroes,
    /// and the minigames' entry points.</summary>
    public static void BuildMap()
    {
        var follow = new GameObject("FollowObject");
        follow.AddComponent<FollowObject>();
        // The camera follows by being a child of FollowObject, 10 units back along z. MapGags
        // later finds FollowObject by name.
        var camera = Child(follow, "Main Camera", new Vector3(0, 0, -10)).AddComponent<Camera>();
        camera.tag = "MainCamera";

        var landscape = new GameObject("EndlessLandscape");
        var aerostat = Child(landscape, "Aerostat");
        // BuildMapGags later finds this AerostatEvent through GetComponentInChildren on the
        // landscape.
        aerostat.AddComponent<AerostatEvent>();
        var endless = landscape.AddComponent<EndlessLandscape>();
        EngineHost.SetField(endless, "_aerostat", aerostat);
        // The heroes have to exist before BuildMapGags collects them with GetComponentsInChildren
        // and BuildMapScenery finds them by name.
        Hero(landscape, HeroTypes.Kesha);
        Hero(landscape, HeroTypes.Clod);
        Hero(landscape, HeroTypes.Fox);

        // The five entries land at x 10, 20, 30, 40 and 50.
        var x = 10f;
        foreach (var entry in new[] { "Constructor", "Eraser", "Plastic", "Catch", "Wearing" })
        {
            EnterPoint(entry, new Vector3(x, 0, 0));
            x += 10;
        }

        BuildMapGags(landscape);
        BuildMapScenery(follow);
    }

    public static PlayerControl Hero(GameObject landscape, HeroTypes type)
    {
        // The hero is named from the enum, for example HeroTypes.Fox becomes "Fox".
        // BuildMapScenery's GameObject.Find relies on that name.
        var hero = Child(landscape, type.ToString());
        hero.AddComponent<CharacterController>();
        var control = hero.AddComponent<PlayerControl>();
        EngineHost.SetField(control, "_heroType", type);
        EngineHost.SetField(control, "_hand", Child(hero, "Hand").transform);
        // The Animator sits at Model/Animator. Gag finds it with GetComponentInChildren(true) even
        // while it is inactive.
        Child(Child(hero, "Model"), "Animator").AddComponent<Animator>();
        return control;
    }

    /// <summary>A minigame's entry on the map: the slot's prefab holds the GoToScene behind its button,
    /// the enter check, the lock marker with the zone that shows it, and the attraction.</summary>
    public static MinigameEnterPoint EnterPoint(string minigame, Vector3 position)
    {
        // Each call builds its own entry prefab, for example "EraserEntry", and its own popup
        // prefab.
        var prefab = EngineHost.CreatePrefab(minigame + "Entry");
        var goToScene = prefab.AddComponent<GoToScene>();
        var check = prefab.AddComponent<CheckEnterToMiniGame>();
        // The button calls GotoScene, and GoToScene holds the enter check it uses.
        EngineHost.SetField(goToScene, "_checkEnterToMiniGame", check);
        EngineHost.SetField(check, "_prefabEnterMiniGamePopup", EnterMiniGamePopupPrefab());
        Button(prefab, "Button", Vector3.zero, goToScene, "GotoScene");
        var marker = Child(prefab, "Marker").AddComponent<InappDependentActivatableObject>();
        EngineHost.SetField(marker, "_unlockedMarkerPrefab", EngineHost.CreatePrefab("Unlocked"));
        EngineHost.SetField(marker, "_lockedMarkerPrefab", EngineHost.CreatePrefab("Locked"));
        // The marker shows while a hero stands by the entry.
        var zoneObject = Child(prefab, "Zone");
        var sphere = zoneObject.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        // A trigger sphere with radius 2 around the entry.
        sphere.radius = 2;
        var zone = zoneObject.AddComponent<InteractiveZone>();
        zone.OnEnter.Add(new EventDelegate(marker, "Activate"));
        zone.OnExit.Add(new EventDelegate(marker, "Deactivate"));
        Child(prefab, "Attraction").AddComponent<AttractiveObject>();

        // The slot object on the map carries the minigame's name and position and holds the entry
        // prefab, name and playlist.
        var slot = new GameObject(minigame);
        slot.transform.position = position;
        var point = slot.AddComponent<MinigameEnterPoint>();
        EngineHost.SetField(point, "_prefab", prefab);
        EngineHost.SetField(point, "_minigameName", minigame);
        EngineHost.SetField(point, "_playlist", PlaylistOf(minigame));
        return point;
    }

    private static Playlist PlaylistOf(string minigame)
    {
        // For example, "Catch" gives FishingOrPhoto. A name not listed here gets Default.
        switch (minigame)
        {
            case "Plastic":
            case "Constructor":
                return Playlist.PlasticOrPuzzleOrHidden;
            case "Eraser":
            case "Wearing":
                return Playlist.CleanOrWearing;
            case "Catch":
                return Playlist.FishingOrPhoto;
            default:
                return Playlist.Default;
        }
    }

    private static GameObject EnterMiniGamePopupPrefab()
    {
        var prefab = EngineHost.CreatePrefab("EnterMiniGamePopup");
        var popup = prefab.AddComponent<EnterMiniGamePopup>();
        EngineHost.SetField(popup, "_entrySprite", Child(prefab, "Entry").AddComponent<UISprite>());
        // The Play button also carries a ButtonStatEvent; the Close button does not.
        Button(prefab, "PlayButton", new Vector3(0, -100, 0), popup, "Play").AddComponent<ButtonStatEvent>();
        Button(prefab, "CloseButton", new Vector3(200, 150, 0), popup, "Close");
        return prefab;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
    {
        var child = new GameObject(name);
        // SetParent keeps the world position, but the next line overwrites it. The given position
        // therefore counts from the parent, and a null parent fails at parent.transform.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>An NGUI button with its collider; a click calls target's method.</summary>
    public static GameObject Button(GameObject parent, string name, Vector3 localPosition, MonoBehaviour target, string method)
    {
        var go = Child(parent, name, localPosition);
        // The 100 x 100 box collider gives the button a surface to receive clicks.
        go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
        var button = go.AddComponent<UIButton>();
        // A null target leaves the button with no onClick entry, as with the back button and the
        // answer buttons.
        if (target != null)
        {
            button.onClick.Add(new EventDelegate(target, method));
        }
        return go;
    }
}
