/*
 * Keeps a single persistent AppManager that loads the saved App model, creates the social and
 * leaderboard services and opens the first scene. Other code saves progress through SaveAppModel,
 * which writes under the same key LoadAppModel reads. It also caches the screen diagonal in
 * inches.
 */
using Taps.Models;
using Taps.Services;
using UnityEngine;

namespace Taps.Managers {
    public class AppManager : MonoBehaviour {

        public static AppManager Instance;
        public PlatformOverride platformOverride;
        public App App;
        public bool resetSavedData;
        public SocialService socialService;
        public LeaderboardService leaderboardService;
        static bool hasOne;
        static float deviceDiagonalSizeInInches;

        /// <summary>
        /// The first instance becomes Instance and survives scene loads; any later one destroys its
        /// own GameObject, so Init runs once.
        /// </summary>
        void Start() {
            if (!hasOne) {
                Instance = this;
                DontDestroyOnLoad(this.transform.gameObject);
                hasOne = true;
                Init();
            } else {
                Destroy(this.transform.gameObject);
            }
        }

        void Update() {
        }

        /// <summary>
        /// The model is loaded before the services are built and the first scene is requested.
        /// </summary>
        void Init() {
            LoadAppModel();
            socialService = new SocialService(GetAppLink());
            leaderboardService = new LeaderboardService(platformOverride);
            GameObject.Find("NavigationManager").GetComponent<NavigationManager>().LoadFirstScene();

        }

        public void SaveAppModel() {
            var storage = new StorageService();
            storage.Save(App, "appModel5");
        }

        /// <summary>
        /// The diagonal comes from pixel size over dpi: 1080 by 1920 at 480 dpi gives 2.25 by 4
        /// inches, about 4.59 inches diagonally.
        /// </summary>
        private static void LoadDeviceDiagonalSizeInInches() {
            //https://forum.unity3d.com/threads/check-device-screen-size-in-inches.470427/
            float screenWidth = Screen.width / Screen.dpi;
            float screenHeight = Screen.height / Screen.dpi;
            float diagonalInches = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
            Debug.Log("Getting device inches: " + diagonalInches);
            deviceDiagonalSizeInInches = diagonalInches;
        }

        public static float GetDeviceDiagonalSizeInInches() {
            // Zero means not yet computed, so the value is worked out on the first request and
            // cached.
            if (deviceDiagonalSizeInInches == 0) {
                LoadDeviceDiagonalSizeInInches();
            }
            return deviceDiagonalSizeInInches;
        }

        public string GetAppLink() {
            return Settings.AppLinkGooglePlay;
        }

        void LoadAppModel() {
            // Resetting happens only in debug builds, and the flag is cleared so the data resets
            // just once.
            var isResettingData = resetSavedData && Debug.isDebugBuild;
            var storage = new StorageService();
            if (isResettingData) {
                resetSavedData = false;
                NewAppModel();
            } else {
                App = storage.Load<App>("appModel5");
                // With no saved model, a new one is built.
                if (App == null) { NewAppModel(); }
            }
        }

        /// <summary>
        /// Builds a fresh model for the platform override and has the LevelManager on this object
        /// set up the level groups.
        /// </summary>
        void NewAppModel() {
            App = new App();
            App.Build(platformOverride);
            this.GetComponent<LevelManager>().InitLevelGroups();
        }

    }
}
