// The host's part: the Wearing scene. Under the UI root, the dressing of Clod: the hero with a place for
// trousers and one for shoes, a panel of clothes for each place, and the fastening windows the clothes
// open (jeans a zipper, overalls buttons, boots laces and a velcro strap together; sandals none).
using DRARITEC.Bears;
using UnityEngine;

public static partial class Scenes
{
    public static void BuildWearing()
    {
        // One world unit a screen pixel, as under NGUI's UIRoot.
        MinigameCamera().orthographicSize = EngineHost.ScreenHeight / 2f;
        var root = new GameObject("UI Root");
        root.AddComponent<UIRoot>();
        // The minigame is an instance of its prefab, as MinigameBase.Start needs its "(Clone)" name.
        NGUITools.AddChild(root, WearingPrefab());
    }

    private static GameObject WearingPrefab()
    {
        var prefab = EngineHost.CreatePrefab("Clod");
        var minigame = prefab.AddComponent<WearingMinigame>();
        minigame._miniGame = MiniGame.Wearing;
        var tutorial = prefab.AddComponent<WearTutorial>();

        var hero = Child(prefab, "Hero");
        hero.AddComponent<UISprite>().spriteName = "Clod";
        WearPlace(hero, "Legs", 0, new Vector3(0, -100, 0));
        WearPlace(hero, "Feet", 1, new Vector3(0, -300, 0));

        var trousers = WearPanel(prefab, "Trousers",
            WearPiece("Jeans", 0, ZipperWndPrefab(), new Color(0.2f, 0.3f, 0.8f)),
            WearPiece("Overalls", 0, ButtonsWndPrefab(), new Color(0.8f, 0.2f, 0.2f)));
        var shoes = WearPanel(prefab, "Shoes",
            WearPiece("Boots", 1, ComboWndPrefab(), new Color(0.5f, 0.3f, 0.1f), Color.white),
            WearPiece("Sandals", 1, null));
        EngineHost.SetField(minigame, "_panels", new[] { trousers, shoes });
        EngineHost.SetField(tutorial, "PantsContainer", trousers.gameObject);
        return prefab;
    }

    /// <summary>A panel of clothes for one place, hidden until its turn; it slides in from the left.</summary>
    private static WearingObjectsPanel WearPanel(GameObject parent, string name, params PlacableObject[] pieces)
    {
        var panel = Child(parent, name, new Vector3(-400, 0, 0));
        var slide = panel.AddComponent<TweenPosition>();
        slide.from = new Vector3(-700, 0, 0);
        slide.to = panel.transform.localPosition;
        var clothes = panel.AddComponent<WearingObjectsPanel>();
        var slots = new GameObject[pieces.Length];
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = Child(panel, "Slot" + i, new Vector3(0, 150 - 300 * i, 0));
        }
        EngineHost.SetField(clothes, "_slots", slots);
        EngineHost.SetField(clothes, "_prefabs", pieces);
        panel.SetActive(false);
        return clothes;
    }

    private static void WearPlace(GameObject hero, string name, int id, Vector3 position)
    {
        var go = Child(hero, name, position);
        go.AddComponent<UISprite>().spriteName = name + "_Shadow";
        go.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
        go.AddComponent<PlaceHolder>().Id = id;
    }

    /// <summary>A piece of clothes: drawn and dragged as its sprite, with its complete look hidden under it.</summary>
    private static PlacableObject WearPiece(string name, int id, GameObject window, params Color[] colors)
    {
        var prefab = EngineHost.CreatePrefab(name);
        prefab.AddComponent<UISprite>().spriteName = name;
        prefab.AddComponent<BoxCollider>().size = new Vector3(150, 150, 1);
        var piece = prefab.AddComponent<PlacableObject>();
        piece.Id = id;
        EngineHost.SetField(piece, "_correctSpriteName", name + "_On");
        var wear = prefab.AddComponent<WearObject>();
        var complete = Child(prefab, "Complete");
        complete.AddComponent<UISprite>().spriteName = name + "_Fastened";
        complete.SetActive(false);
        EngineHost.SetField(wear, "_complete", complete);
        EngineHost.SetField(wear, "_subMinigameWindowPrefab", window != null ? window.GetComponent<WearSubMinigame>() : null);
        EngineHost.SetField(wear, "_colors", colors);
        return piece;
    }

    /// <summary>A fastening window: a prefab that scales in and out, or a part of another window.</summary>
    private static T WearWindow<T>(GameObject parent, string name, int colorGroups = 0) where T : WearSubMinigame
    {
        GameObject go;
        if (parent == null)
        {
            go = EngineHost.CreatePrefab(name);
            go.AddComponent<UIPanel>();
            go.AddComponent<TweenScale>().from = Vector3.zero;
            go.AddComponent<TweenAlpha>().from = 0;
        }
        else
        {
            go = Child(parent, name);
        }
        var window = go.AddComponent<T>();
        var groups = new WearSubMinigame.SpritesArray[colorGroups];
        for (int i = 0; i < colorGroups; i++)
        {
            var fabric = Child(go, "Fabric" + i).AddComponent<UISprite>();
            fabric.spriteName = name + "_Fabric" + i;
            groups[i] = new WearSubMinigame.SpritesArray { Sprites = new[] { fabric } };
        }
        EngineHost.SetField(window, "_coloringSprites", groups);
        return window;
    }

    /// <summary>A slider of a window whose changes go to the window's named methods, the slider passed.</summary>
    private static UISlider WearSlider(WearSubMinigame window, string name, Vector3 position, params string[] methods)
    {
        var slider = Child(window.gameObject, name, position).AddComponent<UISlider>();
        slider.value = 0;
        var thumb = Child(slider.gameObject, "Thumb");
        thumb.AddComponent<UISprite>().spriteName = name + "_Thumb";
        thumb.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
        slider.thumb = thumb.transform;
        foreach (var method in methods)
        {
            var call = new EventDelegate(window, method);
            call.parameters[0].obj = slider;
            slider.onChange.Add(call);
        }
        return slider;
    }

    /// <summary>A hand that shows the first move, until the player makes it.</summary>
    private static void WearHand(WearSubMinigame window)
    {
        var hand = Child(window.gameObject, "Hand");
        hand.AddComponent<UISprite>().spriteName = "Hand";
        EngineHost.SetField(window, "_tutorialObject", hand);
    }

    private static void WearEffect(WearSubMinigame window)
    {
        var stars = EngineHost.CreatePrefab("FastenedStars");
        stars.AddComponent<ParticleSystem>();
        EngineHost.SetField(window, "_completeEffectPrefab", stars);
    }

    private static GameObject ZipperWndPrefab()
    {
        var zipper = WearWindow<ZipperWnd>(null, "ZipperWnd", 1);
        WearSlider(zipper, "Zipper", Vector3.zero, "SliderValueChanged");
        EngineHost.SetField(zipper, "_minSliderValue", 0.1f);
        EngineHost.SetField(zipper, "_maxSliderValue", 0.9f);
        WearHand(zipper);
        WearEffect(zipper);
        return zipper.gameObject;
    }

    /// <summary>The overalls' window: three buttons, one under the other.</summary>
    private static GameObject ButtonsWndPrefab()
    {
        var buttons = WearWindow<ButtonsWnd>(null, "ButtonsWnd", 1);
        var holes = new System.Collections.Generic.List<UISlider>();
        for (int i = 0; i < 3; i++)
        {
            holes.Add(WearSlider(buttons, "Button" + i, new Vector3(0, 150 - 150 * i, 0), "SliderValueChanged", "Fix"));
        }
        EngineHost.SetField(buttons, "_holes", holes);
        WearHand(buttons);
        WearEffect(buttons);
        return buttons.gameObject;
    }

    /// <summary>The boots' window: their laces, and a velcro strap across two hooks.</summary>
    private static GameObject ComboWndPrefab()
    {
        var combo = WearWindow<ComboWnd>(null, "ComboWnd", 2);
        WearEffect(combo);

        var lacing = WearWindow<LacingWnd>(combo.gameObject, "LacingWnd");
        var lacers = new System.Collections.Generic.List<UISlider>();
        for (int i = 0; i < 3; i++)
        {
            lacers.Add(WearSlider(lacing, "Lacer" + i, new Vector3(-200, 100 * i, 0), "SliderValueChanged"));
            lacers[i].gameObject.SetActive(i == 0);
        }
        EngineHost.SetField(lacing, "_lacers", lacers);
        WearHand(lacing);
        var end = Child(lacing.gameObject, "LaceEnd");
        end.AddComponent<UISprite>().spriteName = "LaceBow";
        end.SetActive(false);
        EngineHost.SetField(lacing, "_laceEnd", end);

        var velcro = WearWindow<ButtonsWnd>(combo.gameObject, "VelcroWnd");
        velcro._typeFasten = ButtonsWnd.TypeFasten.VelcroFasten;
        EngineHost.SetField(velcro, "_isHorizontal", true);
        EngineHost.SetField(velcro, "_holes", new System.Collections.Generic.List<UISlider>
        {
            WearSlider(velcro, "Hook0", new Vector3(200, 0, 0), "SliderValueChanged", "Fix"),
            WearSlider(velcro, "Hook1", new Vector3(300, 0, 0), "SliderValueChanged", "Fix"),
        });
        return combo.gameObject;
    }
}
