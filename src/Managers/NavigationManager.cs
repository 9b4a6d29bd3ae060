/*
 * Switches scenes and passes MenuNavigationOptions to the next scene through a static field, which
 * outlives the scene load. The receiving MenuManager reads the field and clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Taps.Models;

namespace Taps.Managers
{
    public class MenuNavigationOptions : INavigationOptions
    {
        public bool showTrialExpired = false;
        public bool showAskForRating = false;
        public string targetPanel = "Root";
    }

    public class NavigationManager : MonoBehaviour
    {
        /// <summary>
        /// Overwritten on every LoadScene call, with null when no options are given.
        /// </summary>
        public static INavigationOptions options;

        AppManager appManager;

        void Awake()
        {
            appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
        }

        public void LoadFirstScene()
        {
            if (appManager.App.hasDoneTutorial)
            {
                // When the menu scene is already active, the menu is reinitialised in place
                // instead of being reloaded.
                if (SceneManager.GetActiveScene().name != "Menu")
                    GoToMenu();
                else GameObject.Find("MenuManager").GetComponent<MenuManager>().InitMenu();
            }
                
            else
            {
                // The tutorial flag is saved before the tutorial loads, so the tutorial is only
                // shown on the first run.
                appManager.App.hasDoneTutorial = true;
                appManager.SaveAppModel();
                GoToTutorial();
            }
        }

        public void GoToInGame()
        {
            // Any mode other than Paid loads the scene variant with ads.
            if (appManager.App.mode == AppMode.Paid) LoadScene("InGameScene");
            else LoadScene("InGameSceneAds");
        }

        public void GoToMenu(INavigationOptions options = null)
        {
            LoadScene("Menu", options);
        }

        public void GoToTutorial()
        {
            LoadScene("Tutorial");
        }

        void LoadScene(string name, INavigationOptions options = null)
        {
            NavigationManager.options = options;
            SceneManager.LoadScene(name);
        }
    }
}
