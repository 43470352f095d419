// The host's part: the map's scenery: the endless background behind the camera, a bush that fades when the
// camera comes near, and the heroes' animation events (run sound and trail effect) with their XML settings.
using DRARITEC.Animation;
using DRARITEC.Bears;
using DRARITEC.Unity;
using UnityEngine;

public static partial class Scenes
{
    // What SavedSettings/CharControllers/<hero>.xml holds in the game's Resources.
    private const string HeroAnimationSettings =
        "<CharacterAnimationControllerXmlProxy Name=\"{0}\"><AudioEvents>" +
        "<AudioEvent AnimationName=\"Run\" TimeToPlay=\"0.1\" TimeToStop=\"0.9\" Sound=\"{1}\" /></AudioEvents>" +
        "<CompositeFXEvents><CompositeFX AnimationName=\"Run\" TimeToPlay=\"0.5\" TimeToStop=\"-1\" " +
        "FXName=\"RunTrail\" MountPoints=\"Hand Foot\" /></CompositeFXEvents></CharacterAnimationControllerXmlProxy>";

    /// <summary>
    /// Builds the scrolling background, one bush and each hero's run sound and trail.
    /// GameObject.Find looks the heroes up by name, so BuildMap has to create them first, and it
    /// does.
    /// </summary>
    private static void BuildMapScenery(GameObject follow)
    {
        // The same two material instances go both to the tile prefab's renderers and to
        // MapBackground's fields, so all of them refer to one sky material and one landscape
        // material.
        var sky = new Material(Shader.Find("Unlit/Color")) { name = "Sky" };
        var land = new Material(Shader.Find("Unlit/Texture")) { name = "Background" };
        var tile = EngineHost.CreatePrefab("BackgroundTile");
        var backgroundTile = tile.AddComponent<BackgroundTile>();
        EngineHost.SetField(backgroundTile, "_sky", TileRenderer(tile, "Sky", sky));
        EngineHost.SetField(backgroundTile, "_background", TileRenderer(tile, "Background", land));
        // The background hangs under the follow object at local z 20. The camera sits under the
        // same parent at local z -10, so the background moves with the camera and stays 30 units
        // further along z.
        var background = Child(follow, "MapBackground", new Vector3(0, 0, 20)).AddComponent<MapBackground>();
        EngineHost.SetField(background, "_tilePrefab", tile);
        EngineHost.SetField(background, "_skyMaterial", sky);
        EngineHost.SetField(background, "_bgMaterial", land);
        background.offsetLength = -5f;

        // At z -9 the bush lies one unit along z from the camera when the follow object is at its
        // origin.
        Bush("Bush", new Vector3(5, 0, -9), new Material(Shader.Find("Transparent/Diffuse")) { name = "BushTransparent" });

        // One trail prefab is shared by all three heroes' FX containers, under the entry name the
        // XML's FXName refers to.
        var trail = TrailPrefab();
        foreach (var hero in new[] { "Kesha", "Clod", "Fox" })
        {
            // GameObject.Find returns only active objects with this exact name. A hero that is
            // missing gives null, and Child then fails on parent.transform.
            var go = GameObject.Find(hero);
            // Foot, one unit below the hero, and Hand, made by Hero, are the two names in the
            // settings' MountPoints.
            Child(go, "Foot", new Vector3(0, -1, 0));
            var fx = Child(go, "FX").AddComponent<FXContainer>();
            EngineHost.SetField(fx, "_containerEntries", new System.Collections.Generic.List<FXContainerEntry>
            {
                new FXContainerEntry { EntryName = "RunTrail", PrefabFX = trail }
            });
            // Clod gets TuchaRun and Fox gets FoxRun. Any other name falls to KeshaRun.
            var sound = hero == "Clod" ? Sound.TuchaRun : hero == "Fox" ? Sound.FoxRun : Sound.KeshaRun;
            // The XML is formatted with the hero's name and the sound value's text and registered
            // under the same path it is read from. For example, Fox gets Name="Fox" and the FoxRun
            // sound.
            EngineHost.RegisterAsset("SavedSettings/CharControllers/" + hero,
                new TextAsset(string.Format(HeroAnimationSettings, hero, sound)));
            // The controller is added only after its settings asset is registered and its FX
            // container and Foot point exist.
            go.AddComponent<BaseAnimationController>();
        }
    }

    /// <summary>A bush that fades to its transparent material while the camera is near.</summary>
    public static GameObject Bush(string name, Vector3 position, Material transparent)
    {
        var bush = new GameObject(name);
        bush.transform.position = position;
        // The mesh has no vertices. Only its bounds give the bush a 2 x 2 x 2 extent around its
        // position.
        bush.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 2)) };
        // The renderer starts with this opaque material. The transparent one goes only into
        // FadableObject's field.
        bush.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Bush" };
        EngineHost.SetField(bush.AddComponent<FadableObject>(), "_transparentMaterial", transparent);
        return bush;
    }

    private static MeshRenderer TileRenderer(GameObject tile, string name, Material material)
    {
        // Assigning sharedMaterial keeps one material for every tile renderer instead of making a
        // copy for each renderer.
        var renderer = Child(tile, name).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    /// <summary>A trail stretched between a hero's two mount points.</summary>
    private static PrefabFX TrailPrefab()
    {
        var prefab = EngineHost.CreatePrefab("RunTrail");
        // The stretch ends lie half a unit to either side of the prefab's origin.
        var stretch = prefab.AddComponent<StretchFX>();
        stretch.PointBgn = new Vector3(-0.5f, 0, 0);
        stretch.PointEnd = new Vector3(0.5f, 0, 0);
        // With playOnAwake off, the particles stay idle until something plays them.
        Child(prefab, "Particles").AddComponent<ParticleSystem>().playOnAwake = false;
        // The PrefabFX component is returned, not the GameObject, because
        // FXContainerEntry.PrefabFX takes that type.
        return prefab.AddComponent<PrefabFX>();
    }
}
