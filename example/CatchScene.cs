// The host's part: the Catch scene (a level loader) and the two catch minigame prefabs it loads from
// Resources: fish in the water (Fishing) and pets to photograph (PhotoHunting), each in three holes.
using DRARITEC.Bears;
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.Events;

public static partial class Scenes
{
    /// <summary>
    /// Builds the Catch scene: one shared result window, the Fishing and PhotoHunting prefabs
    /// registered at their Resources paths, and a LevelLoader pointed at the Catch config.
    /// </summary>
    public static void BuildCatch()
    {
        // One world unit a screen pixel, as under NGUI's UIRoot.
        MinigameCamera().orthographicSize = EngineHost.ScreenHeight / 2f;
        // Both minigames get this same result prefab as their congratulations window.
        var result = CatchResultPrefab();
        EngineHost.RegisterAsset("Minigames/Catch/Fishing", CatchPrefab("Fishing", "Fish", Sound.FishAppear, Sound.FishHide, Sound.FishChew, result));
        EngineHost.RegisterAsset("Minigames/Catch/PhotoHunting", CatchPrefab("PhotoHunting", "Pet", Sound.PetAppear, Sound.PetHide, Sound.PetPhoto, result));

        var level = new GameObject("CatchLevel").AddComponent<LevelLoader>();
        EngineHost.SetField(level, "ConfigFileName", "Config/Generated/Catch.csv");
    }

    private static GameObject CatchPrefab(string name, string creature, Sound show, Sound hide, Sound catched, GameObject result)
    {
        var prefab = EngineHost.CreatePrefab(name);
        var minigame = prefab.AddComponent<CatchMinigame>();
        // The prefab name must be a MiniGame member, or Enum.Parse throws; "Fishing" and
        // "PhotoHunting" therefore double as enum names.
        minigame._miniGame = (MiniGame)System.Enum.Parse(typeof(MiniGame), name);
        EngineHost.SetField(minigame, "_congratulationsPrefab", result);
        var ui = prefab.AddComponent<CatchUi>();
        // Score starts at 0 and is drawn with the creature's icon, for example "FishIcon".
        ui.Score = CatchCounter(prefab, "Score", new Vector3(-450, 330, 0), creature + "Icon", 0);
        // Hp starts at 3 and is drawn as hearts.
        ui.Hp = CatchCounter(prefab, "Hp", new Vector3(250, 330, 0), "Heart", 3);

        var game = Child(prefab, "Catch");
        game.AddComponent<Catch>();
        for (int i = 0; i < 3; i++)
        {
            // The x position is 300 * i - 300, so the three holes sit at -300, 0 and 300, all at y
            // = -100.
            var hole = Child(game, "Hole" + i, new Vector3(300 * i - 300, -100, 0)).AddComponent<Hole>();
            // A caught one splashes in its hole.
            var splash = Child(hole.gameObject, "Splash").AddComponent<TweenScale>();
            // The splash grows from zero scale, and stays disabled until the hole's caught actions
            // play it forward.
            splash.from = Vector3.zero;
            splash.enabled = false;
            EngineHost.SetField(hole, "_onCathcedActions", new[] { new EventDelegate(splash, "PlayForward") });

            var mole = Child(hole.gameObject, creature);
            mole.AddComponent<CircleCollider2D>().radius = 60;
            // Each hole shows its own sprite, the creature's name plus the hole index, for example
            // "Pet0" to "Pet2".
            Child(mole, "Sprite").AddComponent<UISprite>().spriteName = creature + i;
            var animator = mole.AddComponent<Animator>();
            // Mechanim events are attached to the animator's "miss" and "idle" states, each under
            // the same animation name.
            EngineHost.AddStateBehaviour<MechanimAnimationEvent>(animator, "miss").AnimationName = "miss";
            EngineHost.AddStateBehaviour<MechanimAnimationEvent>(animator, "idle").AnimationName = "idle";
            var moleObject = mole.AddComponent<MoleObject>();
            // Every mole gets the same period of 1.5.
            moleObject.Period = 1.5f;
            EngineHost.SetField(moleObject, "_cathchedSuffix", "_catched");
            EngineHost.SetField(moleObject, "_missedSuffix", "_missed");
            EngineHost.SetField(moleObject, "_catchedEvents", new UnityEvent());
            EngineHost.SetField(moleObject, "SoundShow", show);
            EngineHost.SetField(moleObject, "SoundHide", hide);
            EngineHost.SetField(moleObject, "SoundCathced", catched);
        }
        return prefab;
    }

    /// <summary>A count shown as a row of sprites (the first one placed, hidden) or, past the maximum, a label.</summary>
    private static CatchScore CatchCounter(GameObject parent, string name, Vector3 position, string sprite, int initial)
    {
        var go = Child(parent, name, position);
        // The grid lays the counter's sprites out in 60-unit cells.
        var grid = go.AddComponent<UIGrid>();
        grid.cellWidth = 60;
        var icon = Child(go, "Icon").AddComponent<UISprite>();
        icon.spriteName = sprite;
        // The icon is only a template, kept inactive and never shown itself.
        icon.gameObject.SetActive(false);
        var score = go.AddComponent<CatchScore>();
        score.InitialValue = initial;
        EngineHost.SetField(score, "_sprite", icon);
        // The count label is a separate prefab rather than a child of the counter.
        var label = EngineHost.CreatePrefab("Count").AddComponent<UILabel>();
        EngineHost.SetField(score, "_labelPrefab", label);
        return score;
    }

    /// <summary>The result window: the score and a button to the next catch minigame.</summary>
    private static GameObject CatchResultPrefab()
    {
        var prefab = EngineHost.CreatePrefab("CatchResult");
        EngineHost.SetField(prefab.AddComponent<ScorePopup>(), "_scoreLabel", Child(prefab, "Score").AddComponent<UILabel>());
        // The next button calls FinishLevel on the ResultWnd added to this same prefab.
        Button(prefab, "NextButton", new Vector3(0, -150, 0), prefab.AddComponent<ResultWnd>(), "FinishLevel");
        return prefab;
    }
}
