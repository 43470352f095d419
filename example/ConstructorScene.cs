// The host's part: the Constructor scene. Its level loader shows the assembly puzzles listed in
// Config/Generated/Constructor.csv; the puzzles are Resources prefabs at the paths listed there.
using DRARITEC.Bears;
using DRARITEC.Statistics;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    public static void BuildConstructor()
    {
        MinigameCamera();
        var result = ConstructorResultPrefab();
        foreach (var device in new[] { "Car", "Plane", "Ship" })
        {
            EngineHost.RegisterAsset("Minigames/Constructor/Constructor" + device, ConstructorPrefab(device, result));
        }

        var root = new GameObject("ConstructorLevelLoader");
        var loader = root.AddComponent<ConstructorLevelLoader>();
        EngineHost.SetField(loader, "ConfigFileName", "Config/Generated/Constructor.csv");
        // The option button slides in from below the screen when the loader shows it.
        var option = Button(root, "SelectButton", new Vector3(450, -500, 0), loader, "ShowSelectMinigameWnd");
        var optionTween = ConstructorTween<TweenPosition>(option);
        optionTween.from = option.transform.localPosition;
        optionTween.to = new Vector3(450, -320, 0);
        EngineHost.SetField(loader, "_uiOptionButton", optionTween);
        EngineHost.SetField(loader, "_selectMiniGameWnd", ConstructorSelectWnd(root, optionTween));
    }

    /// <summary>The selection window: a panel sliding in over a fader, with a grid of one item a minigame
    /// cloned from an inactive template.</summary>
    private static SelectMinigameWnd ConstructorSelectWnd(GameObject loader, UITweener selectButton)
    {
        var go = Child(loader, "SelectMinigameWnd");
        var wnd = go.AddComponent<SelectConstructorMinigameWnd>();
        var fader = Child(go, "Fader").AddComponent<UISprite>();
        fader.alpha = 0;
        var faderTween = ConstructorTween<TweenAlpha>(fader.gameObject);
        faderTween.to = 0.6f;
        var panel = Child(go, "Panel", new Vector3(0, -1000, 0));
        var panelTween = ConstructorTween<TweenPosition>(panel);
        panelTween.from = panel.transform.localPosition;
        Button(panel, "CloseButton", new Vector3(450, 300, 0), wnd, "Close");
        var scroll = Child(panel, "ScrollView");
        scroll.AddComponent<UIScrollView>();
        var grid = Child(scroll, "Grid").AddComponent<UIGrid>();

        SelectItem(scroll, wnd).AddComponent<ButtonStatEvent>();

        EngineHost.SetField(wnd, "_uiGrid", grid);
        EngineHost.SetField(wnd, "_uiTweenPanelPosition", panelTween);
        EngineHost.SetField(wnd, "_uiTweenFaderAlpha", faderTween);
        EngineHost.SetField(wnd, "_uiTweenSelectLevel", selectButton);
        return wnd;
    }

    /// <summary>A selection window's inactive item template: a button whose click selects the item by its
    /// name, with an opened and a locked look.</summary>
    public static GameObject SelectItem(GameObject parent, SelectMinigameWnd wnd)
    {
        var item = Button(parent, "Item", Vector3.zero, wnd, "Select");
        var select = item.GetComponent<UIButton>().onClick[0].parameters[0];
        select.obj = item;
        select.field = "name";
        foreach (var state in new[] { "Opened", "Locked" })
        {
            var child = Child(item, state);
            Child(child, "Sprite").AddComponent<UISprite>();
            Child(child, "Shadow").AddComponent<UISprite>();
        }
        item.SetActive(false);
        EngineHost.SetField(wnd, "_scrollViewItem", item.AddComponent<UIDragScrollView>());
        return item;
    }

    private static T ConstructorTween<T>(GameObject go) where T : UITweener
    {
        var tween = go.AddComponent<T>();
        tween.duration = 0.3f;
        tween.enabled = false;
        return tween;
    }

    /// <summary>A puzzle: three pieces under "Pieces" and their outlines under "PlaceHolders", one piece
    /// placed at the start, and the tutorial that shows how a piece goes in.</summary>
    private static GameObject ConstructorPrefab(string device, GameObject result)
    {
        var prefab = EngineHost.CreatePrefab("Constructor" + device);
        var constructor = prefab.AddComponent<Constructor>();
        constructor._miniGame = MiniGame.Constructor;
        constructor.PlaceRandomObjectsToSlots = true;
        EngineHost.SetField(constructor, "_preinstalledItemsAmount", 1);
        EngineHost.SetField(constructor, "_timeToHighlight", 5f);
        EngineHost.SetField(constructor, "_numberOfMistakesToHighlight", 3f);
        EngineHost.SetField(constructor, "_onDoneAction", new UnityEvent());
        EngineHost.SetField(constructor, "_completeTextureName", "Constructor_" + device);
        EngineHost.SetField(constructor, "_congratulationsPrefab", result);
        prefab.AddComponent<ConstructorTutorial>();

        var holders = Child(prefab, "PlaceHolders");
        var pieces = Child(prefab, "Pieces");
        for (int id = 0; id < 3; id++)
        {
            var slot = Child(holders, "PlaceHolder" + id, new Vector3(-200 + 200 * id, 150, 0));
            var outline = slot.AddComponent<UISprite>();
            outline.spriteName = device + "_Outline" + id;
            outline.width = outline.height = 150;
            slot.AddComponent<BoxCollider>().size = new Vector3(150, 150, 1);
            slot.AddComponent<PlaceHolder>().Id = id;

            var piece = Child(pieces, "Piece" + id, new Vector3(-200 + 200 * id, -200, 0));
            piece.AddComponent<UISprite>().spriteName = device + "_Piece" + id;
            piece.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
            piece.AddComponent<PlacableObject>().Id = id;
        }
        return prefab;
    }

    /// <summary>The congratulations window: the finished device, its shadow and the next button.</summary>
    private static GameObject ConstructorResultPrefab()
    {
        var prefab = EngineHost.CreatePrefab("ConstructorResult");
        var wnd = prefab.AddComponent<ConstructorResultWnd>();
        EngineHost.SetField(wnd, "_uiSpiteDevice", Child(prefab, "Device").AddComponent<UISprite>());
        EngineHost.SetField(wnd, "_uiSpiteShadow", Child(prefab, "Shadow").AddComponent<UISprite>());
        EngineHost.SetField(wnd, "_miniGame", MiniGame.Constructor);
        Button(prefab, "NextButton", new Vector3(0, -250, 0), wnd, "FinishLevel");
        return prefab;
    }
}
