// The host's part: the map's gags, balloon ride, attractions, minigame markers and show/hide objects.
// The heroes walk along x from 0: the gags lie to the left, the minigame entries and the balloon pier to the right.
using DRARITEC.Animation;
using DRARITEC.Bears;
using DRARITEC.Dev.EndlessLandscape.Core;
using UnityEngine;
using AnimationEvent = DRARITEC.Bears.AnimationEvent;

public static partial class Scenes
{
    private static void BuildMapGags(GameObject landscape)
    {
        var heroes = landscape.GetComponentsInChildren<PlayerControl>(true);

        // The playground: standing in it starts the swing; the slide's zone nested in it takes over.
        var playground = Zone(null, "Playground", new Vector3(-20, 0, 0), 4);
        var swing = Gag<MechanimAnimationEvent>("Swing", new Vector3(-21, 0, 0), 6, heroes);
        playground.OnStand.Add(new EventDelegate(swing, "StartAnimationEvent"));
        var swingModel = Child(swing.gameObject, "Model").AddComponent<Animator>();
        EngineHost.SetField(swing, "_sparedAnimations", new[]
        {
            new SparedAnimation { SparedAnimator = swingModel, AnimationCameraPosition = Child(swing.gameObject, "CameraPoint", new Vector3(0, 2, 0)).transform }
        });
        var toySlot = Child(swing.gameObject, "ToySlot", new Vector3(-1, 0, 0)).AddComponent<MapSlot>();
        EngineHost.SetField(toySlot, "_prefab", EngineHost.CreatePrefab("Toy"));
        EngineHost.SetField(swing, "_theObjectInteractWithSlot", toySlot);
        var slide = Gag<InterruptableMechanimAnimationEvent>("Slide", new Vector3(-23, 0, 0), -3, heroes);
        Zone(playground.gameObject, "SlideZone", new Vector3(-23, 0, 0), 1.2f).OnStand.Add(new EventDelegate(slide, "StartAnimationEvent"));

        // The hedgehog answers a tap while a hero is near.
        var hedgehog = new GameObject("Hedgehog");
        hedgehog.transform.position = new Vector3(-6, 0, 0);
        Child(hedgehog, "Body").AddComponent<SphereCollider>();
        var hedgehogAnimator = hedgehog.AddComponent<Animator>();
        hedgehogAnimator.Play("Idle"); // the state graph's default state
        var onClick = hedgehog.AddComponent<AnimationOnClick>();
        EngineHost.SetField(onClick, "_animator", hedgehogAnimator);
        EngineHost.SetField(onClick, "_otherIdleAnimationNames", new[] { "Base Layer.Idle" });
        EngineHost.SetField(onClick, "_radiusActivedZone", 3f);

        // Ducks come out on the pond while a hero stands by it, and go once their hide has played.
        var pond = Zone(null, "Pond", new Vector3(-12, 0, 0), 1.5f);
        var ducks = Child(pond.gameObject, "Ducks");
        var ducksAnimator = Child(ducks, "Model").AddComponent<Animator>();
        EngineHost.AddStateBehaviour<MechanimAnimationEvent>(ducksAnimator, "Hide");
        var ducksObject = ducks.AddComponent<ActivatableObject>();
        ducks.SetActive(false);
        pond.OnEnter.Add(new EventDelegate(ducksObject, "Activate"));
        pond.OnExit.Add(new EventDelegate(ducksObject, "Deactivate"));

        // The clay owl draws the pointer while its sculpture is destroyed.
        var owl = new GameObject("ClayOwl");
        owl.transform.position = new Vector3(-8, 0, 0);
        EngineHost.SetField(owl.AddComponent<ClayAttractiveObject>(), "_clayState", owl.AddComponent<OwlState>());
        Child(GameObject.Find("FollowObject"), "AttractionPointer").AddComponent<AttractionPointer>();

        // The balloon: standing at the pier calls it and rides it home along its path.
        var pier = Zone(null, "BalloonPier", new Vector3(60, 0, 0), 1.5f);
        var path = Child(pier.gameObject, "Path").AddComponent<CurvySpline>();
        foreach (var point in new[] { new Vector3(60, 0, 0), new Vector3(45, 8, 0), new Vector3(15, 8, 0), Vector3.zero })
        {
            Child(path.gameObject, "Point").transform.position = point;
        }
        var positioner = pier.gameObject.AddComponent<AerostatPositioner>();
        EngineHost.SetField(positioner, "_splinePath", path);
        EngineHost.SetField(positioner, "_destinationPosition", new GameObject("BalloonLanding").transform);
        pier.OnEnter.Add(new EventDelegate(positioner, "PlaceAerostatToThisPoint"));
        pier.OnStand.Add(new EventDelegate(landscape.GetComponentInChildren<AerostatEvent>(), "StartAnimationEvent"));

        // The eraser minigames' markers: a finished one hides until the hero walks far from it.
        var markers = new GameObject("MinigameMarkers");
        markers.AddComponent<MinigamesActivator>();
        var x = 12f;
        foreach (var game in new[] { MiniGame.EraserAutumn, MiniGame.EraserSnow, MiniGame.EraserStones })
        {
            var marker = Child(markers, game.ToString(), new Vector3(x, 0, 0));
            var state = marker.AddComponent<MinigameState>();
            state._miniGame = game;
            EngineHost.SetField(state, "_collider", Child(markers, game + "Collider", new Vector3(x, 0, 0)).AddComponent<SphereCollider>());
            EngineHost.SetField(state, "_meshName", game + "Mesh");
            new GameObject(game + "Mesh").transform.position = new Vector3(x, 0, 0);
            x += 15;
        }
    }

    private static InteractiveZone Zone(GameObject parent, string name, Vector3 position, float radius)
    {
        var zone = parent == null ? new GameObject(name) : Child(parent, name);
        zone.transform.position = position;
        var sphere = zone.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        return zone.AddComponent<InteractiveZone>();
    }

    /// <summary>A gag: the hero walks to its enter point, sits on its seat in the state named after it, and
    /// leaves at the exit point, exitX from the gag.</summary>
    private static AnimationEvent Gag<T>(string name, Vector3 position, float exitX, PlayerControl[] heroes) where T : MechanimAnimationEvent, new()
    {
        var gag = new GameObject(name);
        gag.transform.position = position;
        var animationEvent = gag.AddComponent<AnimationEvent>();
        animationEvent.AnimationName = name;
        EngineHost.SetField(animationEvent, "_keshaEnterPoint", Child(gag, "EnterPoint"));
        EngineHost.SetField(animationEvent, "_exitPoint", Child(gag, "ExitPoint", new Vector3(exitX, 0, 0)).transform);
        EngineHost.SetField(animationEvent, "_sparedAnimations", new SparedAnimation[0]);
        EngineHost.SetField(animationEvent, "_keshaPutInSlotActions", new[]
        {
            new PutActiveHeroInSlotAction { AnimationStage = AnimationStages.Enter, Slot = Child(gag, "Seat", new Vector3(0, 1, 0)).transform },
            new PutActiveHeroInSlotAction { AnimationStage = AnimationStages.Exit }
        });
        foreach (var hero in heroes)
        {
            var behaviour = EngineHost.AddStateBehaviour<T>(hero.GetComponentInChildren<Animator>(true), name);
            behaviour.AnimationName = name;
            EngineHost.SetField(behaviour, "_eventTime", 0.5f);
        }
        return animationEvent;
    }
}
