// The host's part: the Plastic scene (the level loader under the camera that renders its photo, the
// selection window and the select button) and the clay minigame prefabs it loads from Resources.
using DRARITEC.Bears;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Registers the three clay prefabs, then builds the loader under the camera, its select button
    /// and the selection window. The same select tween is handed to both the loader and the window.
    /// </summary>
    public static void BuildPlastic()
    {
        // One world unit a screen pixel, as under NGUI's UIRoot.
        var camera = MinigameCamera();
        // An orthographic size is half the view height in world units. With a ScreenHeight of 768
        // it is 384, so one unit covers one pixel.
        camera.orthographicSize = EngineHost.ScreenHeight / 2f;
        // One result window prefab is built and shared by all three clay prefabs.
        var result = PlasticResultPrefab();
        foreach (var name in new[] { "PlasticOwl", "PlasticHorse", "PlasticRocket" })
        {
            // For example, "PlasticOwl" is registered as "Minigames/Plastic/PlasticOwl".
            EngineHost.RegisterAsset("Minigames/Plastic/" + name, PlasticPrefab(name, result));
        }

        // The camera sits at world z -10, so the loader at local z 10 lands at world z 0 and moves
        // with the camera.
        var root = Child(camera.gameObject, "PlasticLevel", new Vector3(0, 0, 10));
        var level = root.AddComponent<PlasticLevelLoader>();
        EngineHost.SetField(level, "ConfigFileName", "Config/Generated/Plastic.csv");
        // A 64 x 64 render texture with a 24-bit depth buffer.
        EngineHost.SetField(level, "_renderTexture", new RenderTexture(64, 64, 24));

        // The button starts at y -500. Its tween reads that position as from and raises it 170
        // units to y -330.
        var select = Button(root, "SelectButton", new Vector3(450, -500, 0), level, "ShowSelectMinigameWnd").AddComponent<TweenPosition>();
        select.from = select.transform.localPosition;
        select.to = new Vector3(450, -330, 0);
        // An NGUI tweener runs while it is enabled. Disabling it here keeps the button still until
        // it is played.
        select.enabled = false;
        // The same tween is also given to the window as _uiTweenSelectLevel further down, so both
        // objects drive one button.
        EngineHost.SetField(level, "_uiOptionButton", select);

        // The window starts 800 units down at z -5. The panel tween below brings it to (0, 0, -5),
        // so only y changes.
        var wndGo = Child(root, "SelectMinigameWnd", new Vector3(0, -800, -5));
        var wnd = wndGo.AddComponent<SelectPlasticMinigameWnd>();
        EngineHost.SetField(level, "_selectMiniGameWnd", wnd);
        // The window reads the same config file as the loader.
        EngineHost.SetField(wnd, "ConfigFileName", "Config/Generated/Plastic.csv");
        // ScrollView is a child of the window, and Grid is a child of ScrollView. The Grid's
        // UIGrid fills the window's _uiGrid field.
        EngineHost.SetField(wnd, "_uiGrid", Child(Child(wndGo, "ScrollView").AddComponent<UIScrollView>().gameObject, "Grid").AddComponent<UIGrid>());
        // SelectItem puts the inactive item template directly under the window, not under the
        // scroll view, and sets the window's _scrollViewItem.
        SelectItem(wndGo, wnd);
        // The position tween sits on the window's own object, so it moves the whole window with
        // its fader and close button.
        var panel = wndGo.AddComponent<TweenPosition>();
        panel.from = wndGo.transform.localPosition;
        panel.to = new Vector3(0, 0, -5);
        panel.enabled = false;
        EngineHost.SetField(wnd, "_uiTweenPanelPosition", panel);
        // The fader starts fully transparent. Its tween sets only from (0); to keeps TweenAlpha's
        // own value.
        var fader = Child(wndGo, "Fader").AddComponent<UISprite>();
        fader.alpha = 0;
        var fade = fader.gameObject.AddComponent<TweenAlpha>();
        fade.from = 0;
        fade.enabled = false;
        EngineHost.SetField(wnd, "_uiTweenFaderAlpha", fade);
        EngineHost.SetField(wnd, "_uiTweenSelectLevel", select);
        Button(wndGo, "CloseButton", new Vector3(450, 330, 0), wnd, "Close");
    }

    /// <summary>
    /// Six textures with their shadows; a 2 x 2 mass of clay at the left, two manipulators (fingers
    /// 0 and 1), the required shape at the right, a ring of clay elements, and two details in a box
    /// that slides in, with their slots.
    /// </summary>
    private static GameObject PlasticPrefab(string name, GameObject result)
    {
        var prefab = EngineHost.CreatePrefab(name);
        var minigame = prefab.AddComponent<PlasticMinigame>();
        // Every clay prefab is tagged MiniGame.Plastic, whatever its name.
        minigame._miniGame = MiniGame.Plastic;
        EngineHost.SetField(minigame, "_congratulationsPrefab", result);
        var textures = new UITexture[6];
        var shadows = new UITexture[6];
        // The textures and shadows are paired by index, so Texture3 goes with Shadow3. Each gets a
        // blank 1 x 1 texture.
        for (int i = 0; i < textures.Length; i++)
        {
            textures[i] = Child(prefab, "Texture" + i).AddComponent<UITexture>();
            textures[i].mainTexture = new Texture2D(1, 1);
            shadows[i] = Child(prefab, "Shadow" + i).AddComponent<UITexture>();
            shadows[i].mainTexture = new Texture2D(1, 1);
        }
        EngineHost.SetField(minigame, "_textures", textures);
        EngineHost.SetField(minigame, "_textureShadows", shadows);

        var mass = Child(prefab, "Mass", new Vector3(-250, 0, 0));
        mass.AddComponent<MeshFilter>();
        // ElementsAmount 4 is the 2 x 2 mass of the summary. The mass at x -250 has a single
        // Element child.
        mass.AddComponent<Mass>().ElementsAmount = 4;
        var element = Child(mass, "Element");
        element.AddComponent<UISprite>();
        // The element's trigger circle has a radius of 50 units.
        var circle = element.AddComponent<CircleCollider2D>();
        circle.radius = 50;
        circle.isTrigger = true;
        element.AddComponent<StuffElement>();
        Child(element, "Picture").AddComponent<UISprite>();

        var ring = Child(prefab, "Ring", new Vector3(0, 250, 0));
        ring.AddComponent<MeshFilter>();
        // The ring at y 250 asks for eight elements and has one Vertex child.
        ring.AddComponent<MassMeshNoJoint>().ElementsAmount = 8;
        Child(ring, "Vertex").AddComponent<StuffElement>();

        for (int i = 0; i < 2; i++)
        {
            // Both manipulators start at (0, -300). They differ only by Index 0 and 1, and each
            // has R 60.
            var manipulator = Child(prefab, "Manipulator" + i, new Vector3(0, -300, 0));
            manipulator.AddComponent<BoxCollider2D>();
            var m = manipulator.AddComponent<Manipulator>();
            m.Index = i;
            m.R = 60;
        }

        var shape = Child(prefab, "RequiredShape", new Vector3(250, 0, 0));
        // A 300 x 300 collider at x 250. Its _masses array holds the one Mass built above.
        shape.AddComponent<BoxCollider2D>().size = new Vector2(300, 300);
        EngineHost.SetField(shape.AddComponent<RequiredShape>(), "_masses", new[] { mass.GetComponent<Mass>() });

        // The complete form shares the shape's local position (250, 0, 0) and starts invisible.
        var form = Child(prefab, "CompleteForm", shape.transform.localPosition).AddComponent<UITexture>();
        form.alpha = 0;
        var appear = form.gameObject.AddComponent<TweenAlpha>();
        appear.from = 0;
        appear.enabled = false;
        // A new list replaces the field with one delegate, so finishing the shape plays the form's
        // fade forward.
        EngineHost.SetField(minigame, "OnShapeComplete", new System.Collections.Generic.List<EventDelegate> { new EventDelegate(appear, "PlayForward") });
        EngineHost.SetField(minigame, "_completeFormShadow", form);

        var slots = new PlaceHolder[2];
        // Slots sit at 100 * i - 50, which is -50 and 50 inside PlaceHolders, giving x 200 and 300
        // in the prefab. Details sit at -100 and 100 inside the box at (0, -250).
        var holders = Child(prefab, "PlaceHolders", shape.transform.localPosition);
        var box = Child(prefab, "PlacableObjects", new Vector3(0, -250, 0));
        // The box slides up from y -500 to its own y -250. Unlike the other tweens here, it is
        // left enabled.
        var slide = box.AddComponent<TweenPosition>();
        slide.from = new Vector3(0, -500, 0);
        slide.to = box.transform.localPosition;
        for (int i = 0; i < slots.Length; i++)
        {
            var slot = Child(holders, "Slot" + i, new Vector3(100 * i - 50, 0, 0));
            // The slot sprite is disabled, so the slot shows nothing while it still has its
            // collider.
            slot.AddComponent<UISprite>().enabled = false;
            slot.AddComponent<BoxCollider>();
            slots[i] = slot.AddComponent<PlaceHolder>();
            // Slot i and detail i share Id i.
            slots[i].Id = i;
            var detail = Child(box, "Detail" + i, new Vector3(200 * i - 100, 0, 0));
            detail.AddComponent<UISprite>();
            detail.AddComponent<BoxCollider>();
            detail.AddComponent<PlacableObject>().Id = i;
        }
        EngineHost.SetField(minigame, "_detailSlots", slots);
        EngineHost.SetField(minigame, "_boxWithDetailsPanel", box);
        return prefab;
    }

    private static GameObject PlasticResultPrefab()
    {
        var prefab = EngineHost.CreatePrefab("PlasticResultWnd");
        // The result window needs only its SavePhoto button here.
        var wnd = prefab.AddComponent<MinigameResultWnd>();
        Button(prefab, "SavePhotoButton", new Vector3(0, -200, 0), wnd, "SavePhoto");
        return prefab;
    }
}
