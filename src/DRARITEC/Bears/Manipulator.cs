/*
 * Provides the moving parts of the plastic minigame. Manipulator follows one touch and, while
 * dragging, pushes circle colliders by the touch's movement between frames. Mass lays copies of a
 * sprite element out in a square grid. MassMeshNoJoint arranges elements on a linked ring and
 * rebuilds a mesh from their positions every frame. MinigameResultWnd moves on to a random
 * minigame after two seconds, and PlasticLevelLoader extends LevelLoader with saving a camera
 * render to the gallery.
 */
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.UserInput;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears
{
    public class Manipulator : SceneObject
    {
        [Dependency]
        public IInputController InputController { get; set; }

        private bool _isDragMode;
        /// <summary>
        /// Radius, in world units, of the circle around the touch point that is used to find
        /// colliders.
        /// </summary>
        public float R;
        private Camera _camera;

        public int Index;

        public void Start()
        {
            _camera = GetComponentInParent<Camera>();
        }
        public void Update()
        {
            // With fewer than Index + 1 touches, the manipulator and drag mode stay as they are
            // this frame.
            if (InputController.Touches.Count() <= Index)
            {
                return;
            }
            var touch = InputController.Touches.ElementAt(Index);
            // Adds 10 along z because ScreenToWorldPoint takes z as the distance from the camera,
            // so the point lies 10 units in front of it.
            Vector3 touchWorldPosition = _camera.ScreenToWorldPoint((Vector3)touch.Position + Vector3.forward * 10);

            // transform.position still holds last frame's touch point, so delta is the touch
            // movement since then. For example, a move from (1, 0) to (1.5, 0) gives (0.5, 0).
            Vector3 delta = touchWorldPosition - transform.position;


            Collider2D[] colliders = Physics2D.OverlapCircleAll(touchWorldPosition, R);

            if (touch.TouchFirstFrame)
            {
                // Drag mode is decided only when a touch begins, by whether any collider lies
                // within R of the touch, and it holds until the next touch begins.
                _isDragMode = colliders.Length > 0;
                delta = Vector3.zero;
            }

            GetComponent<Collider2D>().enabled = !_isDragMode;

            if (_isDragMode)
            {
                foreach (Collider2D col in colliders)
                {
                    // Only circle colliders are moved; other collider types found by the overlap
                    // stay where they are.
                    if (col is CircleCollider2D)
                    {
                        col.transform.position += delta;
                    }
                }
                Sound.PlastMove.PlayAfterStop();
            }

            transform.position = touchWorldPosition;
        }
    }

    /// <summary>
    /// Fills itself with a square grid of copies of its first child. That child must have a
    /// UISprite and a child of its own with a UISprite.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public class Mass : MonoBehaviour
    {
        public Material Material;
        private MeshFilter _meshFilter;
        private Mesh _mesh;
        private Vector2 _stuffElementSize;
        private PlasticMinigame _plasticMinigame;

        public int ElementsAmount;

        private GameObject _element;

        public void Awake()
        {
            _plasticMinigame = GetComponentInParent<PlasticMinigame>();
            _meshFilter = GetComponent<MeshFilter>();
            _element = transform.GetChild(0).gameObject;
            UISprite sprite = _element.GetComponent<UISprite>();
            UISprite pictureSprite = _element.transform.GetChild(0).GetComponent<UISprite>();

            // Puts the element TexturesCount depth levels above the picture sprite beneath it.
            sprite.depth = pictureSprite.depth + _plasticMinigame.TexturesCount;
            _stuffElementSize = sprite.localSize;
        }

        public System.Collections.Generic.List<GameObject> _stuff = new System.Collections.Generic.List<GameObject>();

        public void Start()
        {
            // The layer is set on the template before cloning, so every copy inherits layer 10.
            _element.layer = 10;
            Profiler.maxNumberOfSamplesPerFrame = 10;
            int i = 0;
            int count = (int)Mathf.Sqrt(ElementsAmount);
            int deep = _element.GetComponent<UISprite>().width / 2;
            float gridSide = Mathf.Sqrt(ElementsAmount);

            bool isFirst = true;

            // The side length is sqrt(ElementsAmount), and x and y step by 1 from -side/2. An
            // amount of 16 gives 4 x 4 = 16 elements. An amount of 10 gives a side of about 3.16
            // and the values -1.58, -0.58, 0.42 and 1.42, so it also makes 16 elements.
            for (float x = - gridSide / 2; x < gridSide / 2; x++)
            {
                for (float y = - gridSide / 2; y < gridSide / 2; y++)
                {
                    GameObject element = isFirst ? _element : Instantiate(_element);
                    isFirst = false;
                    element.transform.SetParent(transform);
                    element.transform.localScale = Vector3.one;
                    // Cells sit half an element size apart, so neighbouring sprites overlap by
                    // half.
                    element.transform.localPosition = new Vector3(x * _stuffElementSize.x / 2, y * _stuffElementSize.y / 2, -1);
                    _stuff.Add(element);
                }
            }
        }
    }

    public class Triangle
    {
        public Vector3 P1;
        public Vector3 P2;
        public Vector3 P3;

        public int Index;
    }

    /// <summary>
    /// Builds a closed ring of StuffElement objects around this transform and keeps a mesh filled
    /// from their current positions.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    public class MassMeshNoJoint : MonoBehaviour
    {
        private MeshFilter _meshFilter;
        private Mesh _mesh;

        public int ElementsAmount;

        public float R = 100;
        public float Distance = 0.1f;
        float _dependent = 0.2f;

        StuffElement[] _stuff;

        StuffElement _firstElement;

        int[] _triangles;

        private GameObject _element;

        public void Awake()
        {
            _meshFilter = GetComponent<MeshFilter>();
            _element = transform.GetChild(0).gameObject;
        }

        public void Start()
        {
            var element = _element;
            _firstElement = element.GetComponent<StuffElement>();
            GameObject previousElement = element;

            // Example: ElementsAmount 4 and R 100 place elements near (100, 0), (0, 100), (-100,
            // 0) and (0, -100). The template takes angle 0, and the ElementsAmount - 1 clones take
            // the remaining angles.
            float elementAngleSize = 2 * Mathf.PI / ElementsAmount;
            float angle = elementAngleSize;

            _element.transform.localPosition = new Vector3(R, 0);

            for (int i = 0; i < ElementsAmount - 1; ++i)
            {
                GameObject vertex = Instantiate(_element);
                vertex.transform.SetParent(transform);
                vertex.transform.localScale = Vector3.one;

                float x = R * Mathf.Cos(angle);
                float y = R * Mathf.Sin(angle);

                vertex.transform.localPosition = new Vector3(x, y);
                angle += elementAngleSize;

                // Each clone points to, and is jointed to, the element made just before it, which
                // forms a chain.
                vertex.GetComponent<StuffElement>().Neigbour = previousElement.GetComponent<StuffElement>();
                var joint = vertex.GetComponent<Joint2D>();
                if (joint != null)
                {
                    joint.connectedBody = previousElement.GetComponent<Rigidbody2D>();
                }
                previousElement = vertex;

                // The template's Vertexes list collects the clones in ring order, and GenerateMesh
                // reads it.
                element.GetComponent<StuffElement>().Vertexes.Add(vertex.GetComponent<StuffElement>());
            }

            _mesh = new Mesh();

            // Linking the template to the last clone closes the chain into a ring.
            _firstElement.Neigbour = previousElement.GetComponent<StuffElement>();
            var joint2D = _firstElement.GetComponent<Joint2D>();
            if (joint2D != null)
            {
                joint2D.connectedBody = previousElement.GetComponent<Rigidbody2D>();
            }

            _stuff = GetComponentsInChildren<StuffElement>();

            for (int i = 0; i < _stuff.Length; ++i)
            {
                _stuff[i].Index = i;
            }

            _meshFilter.mesh = _mesh;
        }

        void GenerateMesh(StuffElement firstElement)
        {
            var vertexes = new System.Collections.Generic.List<Vector3>();
            var triangs = new System.Collections.Generic.List<int>();

            // The mesh's vertices are the elements' positions in this object's space.
            vertexes.Add(transform.InverseTransformPoint(firstElement.transform.position));
            vertexes.AddRange(firstElement.Vertexes.Select(n => transform.InverseTransformPoint(n.transform.position)));

            for (int i = 1; i < firstElement.Vertexes.Count; ++i)
            {
                triangs.Add(0);
                triangs.Add(i + 1);
                triangs.Add(i);
            }

            _mesh.vertices = vertexes.ToArray();
            // Triangulates in 2D from local x,y, so the ring must stay a simple polygon.
            Triangulator triag = new Triangulator(vertexes.Select(v=>(Vector2)v).ToArray());
            _mesh.triangles = triag.Triangulate();
        }

        void Update()
        {
            // The mesh is rebuilt every frame so that it follows the elements as they move.
            GenerateMesh(_firstElement);
        }
    }

    /// <summary>
    /// After two seconds, moves on to a random minigame through the PlasticLevelLoader above this
    /// window in the hierarchy.
    /// </summary>
    public class MinigameResultWnd : DRARITEC.UI.ResultWnd
    {
        private PlasticLevelLoader _plasticLevelLoader;
        
         public override void Start(){
            base.Start();
            _plasticLevelLoader = GetComponentInParent<PlasticLevelLoader>();
            StartCoroutine(RandomLevel());
        }

        private System.Collections.IEnumerator RandomLevel(){
            yield return new WaitForSeconds(2);
            _plasticLevelLoader.ShowRandomMinigame();
        }

        public void SavePhoto()
        {
            _plasticLevelLoader.SaveToGallery();
        }
    }

    public class PlasticLevelLoader : LevelLoader
    {
        [SerializeField]
        private RenderTexture _renderTexture;

        public void SaveToGallery()
        {
            StartCoroutine(SaveCoroutine());
            // The statistic is sent at once with the current item's name, while the capture itself
            // happens at the end of the frame.
            StatsCollector.SavePhoto(MinigameItems[CurrentMinigameIndex].Name);
        }
        private System.Collections.IEnumerator SaveCoroutine()
        {
            yield return new WaitForEndOfFrame();
            var cam = GetComponentInParent<Camera>();
            RenderTexture renderTexture = _renderTexture;
            cam.targetTexture = renderTexture;
            cam.Render();
            RenderTexture activeRenderTextureBackup = RenderTexture.active;
            // ReadPixels copies from RenderTexture.active, so the render texture is made active
            // for the read and the previous one is restored afterwards.
            RenderTexture.active = renderTexture;
            Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();
            TextureUtils.SaveToGallery(texture);
            RenderTexture.active = activeRenderTextureBackup;
            cam.targetTexture = null;
        }
    }
}
