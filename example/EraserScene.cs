// The host's part: the Eraser scene (the level loader with its 3D camera and the three hero erasers)
// and the eraser minigame prefabs it loads from Resources.
using System;
using System.Linq;
using DRARITEC.Animation;
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;

public static partial class Scenes
{
    public static void BuildEraser()
    {
        // One world unit a screen pixel, as under NGUI's UIRoot.
        MinigameCamera().orthographicSize = EngineHost.ScreenHeight / 2f;
        var result = EraserResultPrefab();
        foreach (var name in new[] { "EraserAutumn", "EraserSnow", "EraserStones" })
        {
            EngineHost.RegisterAsset("Minigames/Eraser/" + name, EraserPrefab(name, result));
        }

        var root = new GameObject("EraserLevel");
        var camera3d = Child(root, "Camera3d", new Vector3(0, 0, -10)).AddComponent<Camera>();
        var level = root.AddComponent<EraserLevel>();
        EngineHost.SetField(level, "ConfigFileName", "Config/Generated/Eraser.csv");
        EngineHost.SetField(level, "_3dCamera", camera3d);
        level.KeshaEraser = HeroEraser(root, "KeshaEraser");
        level.ClodEraser = HeroEraser(root, "ClodEraser");
        level.FoxEraser = HeroEraser(root, "FoxEraser");
    }

    private static GameObject HeroEraser(GameObject parent, string name)
    {
        var hero = Child(parent, name);
        hero.AddComponent<BaseAnimationController>();
        Child(hero, "Model").AddComponent<Animator>();
        return hero;
    }

    /// <summary>A 600 x 600 dust picture in a 3 x 3 grid, wiped with a 100 x 100 eraser sprite.</summary>
    private static GameObject EraserPrefab(string name, GameObject result)
    {
        var prefab = EngineHost.CreatePrefab(name);
        var eraser = prefab.AddComponent<Eraser>();
        eraser._miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), name);
        eraser.Grid = Enumerable.Repeat(true, 9).ToArray();
        var dust = Child(prefab, "Dust").AddComponent<UISprite>();
        dust.width = dust.height = 600;
        EngineHost.SetField(eraser, "_dustSprite", dust);
        EngineHost.SetField(eraser, "_skipAreas", new UISprite[0]);
        EngineHost.SetField(eraser, "_eraserPrefab", EngineHost.CreatePrefab("EraserSprite").AddComponent<UISprite>());
        var effect = EngineHost.CreatePrefab("EraseEffect");
        effect.AddComponent<ParticleSystem>().playOnAwake = false;
        EngineHost.SetField(eraser, "_eraseEffectPrefab", effect);
        var fade = dust.gameObject.AddComponent<TweenAlpha>();
        fade.to = 0;
        fade.enabled = false;
        EngineHost.SetField(eraser, "_drawAreaAlpha", fade);
        EngineHost.SetField(eraser, "_congratulationsPrefab", result);
        return prefab;
    }

    /// <summary>The result window: the hero with the finished picture and a button back to the map.</summary>
    private static GameObject EraserResultPrefab()
    {
        var prefab = EngineHost.CreatePrefab("EraserResultWnd");
        var wnd = prefab.AddComponent<EraserResultWnd>();
        EngineHost.SetField(wnd, "_autumnAtlas", EngineHost.CreatePrefab("AutumnAtlas").AddComponent<UIAtlas>());
        EngineHost.SetField(wnd, "_snowAtlas", EngineHost.CreatePrefab("SnowAtlas").AddComponent<UIAtlas>());
        EngineHost.SetField(wnd, "_heroSprite", Child(prefab, "Hero").AddComponent<UISprite>());
        // Back to the map, as the back button goes.
        Button(prefab, "MapButton", new Vector3(0, -250, 0), UnityEngine.Object.FindObjectOfType<UIController>(), "GoBack");
        return prefab;
    }
}
