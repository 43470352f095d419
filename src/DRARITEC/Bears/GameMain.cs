using DRARITEC.Audio;
using DRARITEC.Bears.InApp;
using DRARITEC.State;
using DRARITEC.UI;
using DRARITEC.UserInput;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using DRARITEC.Statistics;
using DRARITEC.Unity.DebugUtils;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using DRARITEC.Market;

namespace DRARITEC.Bears
{
    public class GameMain : MonoBehaviour
    {
        private const string FirstRunKey = "first_run";
        private SceneObjectBuilder _container;


        private IInputController _inputController;


        public static HeroTypes CurrentHero;

        public static string Version;

        public static bool IsFree = true;

        private StatsCollector _statsCollector;

        public static bool IsSoftlauch;

        public static bool FirstRun { get; private set; }

        public void Awake()
        {
            FirstRun = !PlayerPrefs.HasKey(FirstRunKey);

            PlayerPrefs.SetInt(FirstRunKey, 1);
            PlayerPrefs.Save();

            SetupContainer();

            _inputController = _container.Resolve<IInputController>();
            _inputController.IsEnabled = false;

            _statsCollector = _container.Resolve<StatsCollector>();
        }

        public void Start()
        {
            _container.Resolve<StatsCollector>().Init();

            _container.Resolve<InAppPurchaseManager>().Init();

            _container.Resolve<Banner.QuaroLorWrapper>().Init();

            TextAsset versionText = Resources.Load<TextAsset>("Version");

            if (versionText != null)
            {
                Version = versionText.text;
            }

            DebugDraw.Instance.SetRendererType(DebugDraw.RendererType.DEBUG);
            DebugDraw.Instance.DepthTest = true;
            DebugDraw.Instance.Duration = 3f;

            DontDestroyOnLoad(gameObject);
        }

        public void Update()
        {
            _inputController.Update();
        }


        private void SetupContainer()
        {
            _container = new SceneObjectBuilder();

            _container.RegisterSingleton<IInputController, InputController>();

            _container.RegisterSingleton<AudioSettings>();

            _container.RegisterSceneObject<Camera>("Main Camera");

            _container.RegisterSceneObject<UIController>("UIController");

            _container.RegisterSceneObject<SceneController>("SceneController");

            _container.RegisterSceneObject<IStateSerializer>("SceneController");

            _container.RegisterSingleton<StatsCollector>();
            _container.RegisterType<IStatSender, GaStatSender>("GoogleAnalytics");

            _container.RegisterSceneObject<GoogleAnalyticsV3>("GAv3_Bears");

            _container.RegisterSceneObject<FollowObject>("FollowObject");

            _container.RegisterSceneObject<InAppPurchaseManager>("GameMain");

            _container.RegisterSingleton<Banner.QuaroLorWrapper>();

            _container.RegisterSceneObject<PromocodesContentProvider>("GameMain");


            _container.RegisterSceneObject<MarketController>("MarketController");


#if UNITY_EDITOR
            Debug.Log("Using Mouse touches");
            _container.RegisterSingleton<ITouchProvider, MouseTouchProvider>();
#elif MIGRATION
			_container.RegisterSingleton<ITouchProvider, MigrationTouchProvider>();
#else
            Debug.Log("Using native touches");
            _container.RegisterSingleton<ITouchProvider, UnityTouchProvider>();
#endif
        }

        public void OnLevelWasLoaded(int i)
        {
            if (_inputController != null)
            {
                _inputController.IsEnabled = true;
            }

            if (_statsCollector != null)
            {
                _statsCollector.SceneStart(SceneManager.GetActiveScene().name);
            }

            if (SceneManager.GetActiveScene().name == "Map")
            {
                _container.Resolve<Banner.QuaroLorWrapper>().ShowBannerIfPossible();
            }
        }
    }
}
