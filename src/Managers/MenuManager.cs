/*
 * Drives the menu scene. Start hides every object tagged UIPanel or UIDialog. InitMenu then opens
 * the panel named in the static NavigationManager.options left by the scene that loaded the menu,
 * and clears those options. Panels switch through ShowPanel, which records the previous and
 * current panel and cross-fades them. Dialogs go through DialogController with this object as
 * host. Escape steps back to the root panel and, from the root, asks before quitting.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using Taps.Controllers;
using Taps.Models;
using Taps.Panels;

namespace Taps.Managers
{
    public class MenuManager : MonoBehaviour, IDialogHost
    {

        public Text HeaderSubtitleText;

        public GameObject RootPanel;
        public GameObject CampaignPanel;
        public GameObject CustomGamePanel;
        public GameObject SettingsPanel;
        public GameObject SmallDialog;
        public GameObject MediumDialog;
        /// <summary>
        /// CurrentMenu and LastMenu are written only by ShowPanel.
        /// </summary>
        public GameObject CurrentMenu;
        public GameObject LastMenu;

        AppManager appManager;

        void Awake()
        {
            // Requires an AppManager object in the scene; Find returns null otherwise and
            // GetComponent then throws.
            appManager = GameObject.Find("AppManager").GetComponent<AppManager>();
        }

        void Start()
        {
            DeactivateAllUI();
            InitMenu();
        }
        
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // When no tagged panel is active the name is empty, which also counts as not root
                // and leads to GoToRoot.
                var activePanel = GetActiveMenu();
                if (activePanel != "RootPanel")
                    GoToRoot();
                else
                {
                    ShowSmallDialog("Leave Taps?", "Are you sure you wish to leave the game?\r\nAny progress you have made will be saved",
                        DialogType.YesNo, true, new List<string> { "Yes", "No" }, (controller, result) =>
                        {
                            // Left is the result that quits; any result then closes all dialogs.
                            if (result == DialogResult.Left)
                            {
                                Application.Quit();
                            }
                            DeactivateAllUIDialogs();
                        });
                }
            }
        }

        string GetActiveMenu()
        {
            // FindGameObjectsWithTag returns only active objects, and the activeInHierarchy test
            // also drops those under an inactive parent. If several are active, the first one
            // found wins.
            var panels = GameObject.FindGameObjectsWithTag("UIPanel");
            foreach (var panel in panels)
            {
                if (panel.activeInHierarchy)
                {
                    return panel.name;
                }
            }
            return string.Empty;
        }

        public void InitMenu()
        {
            // Until App.IsBuilt() reports true the menu stays blank, because Start has already
            // hidden every panel.
            if (!appManager.App.IsBuilt())
                return;

            UpdateHeader();
            MenuNavigationOptions options = null;
            if (NavigationManager.options != null)
            {
                // The cast throws if some other INavigationOptions type was handed to the menu
                // scene.
                options = (MenuNavigationOptions)NavigationManager.options;
            }


            if (options == null || string.IsNullOrEmpty(options.targetPanel))
                GoToRoot();
            else switch (options.targetPanel)
                {
                    case "StandardCampaign":
                        GoToStandardCampaign();
                        break;
                    case "AdvancedCampaign":
                        GoToAdvancedCampaign();
                        break;
                    case "CustomGame":
                        GoToCustomGame();
                        break;
                    // Root and any unknown target open the root panel with the options, so it can
                    // show the trial-expired or rating messages.
                    case "Root":
                    default:
                        GoToRoot(options);
                        break;
                }
            // Clearing the options keeps a later InitMenu call from replaying the same target or
            // message.
            NavigationManager.options = null;
        }

        public void UpdateHeader()
        {
            switch (appManager.App.mode)
            {
                case AppMode.Trial:
                    var remainingGames = appManager.App.GetTrialGamesRemaining();
                    // For example, a trial with 3 games left shows "Trial Edition - 3 Games Left";
                    // Paid falls to the default and clears the subtitle.
                    HeaderSubtitleText.text = "Trial Edition - " + remainingGames + " Games Left";
                    break;
                case AppMode.Ads:
                    HeaderSubtitleText.text = "Free Edition";
                    break;
                default:
                    HeaderSubtitleText.text = string.Empty;
                    break;
            }
        }

        string GetSubTitleText()
        {
            // Uses the same mode mapping as UpdateHeader, without the trial games count.
            switch (appManager.App.mode)
            {
                case AppMode.Trial:
                    return "Trial Edition";
                case AppMode.Ads:
                    return "Free Edition";
                default:
                    return string.Empty;
            }
        }
        public void GoToStandardCampaign()
        {
            ShowPanel(CampaignPanel);
            CampaignPanel.GetComponent<CampaignGamePanelScript>().Init(GameMode.Standard);
        }

        public void GoToAdvancedCampaign()
        {
            ShowPanel(CampaignPanel);
            CampaignPanel.GetComponent<CampaignGamePanelScript>().Init(GameMode.Advanced);
        }

        public void GoToRoot() {
            GoToRoot(null);
        }

        public void GoToRoot(MenuNavigationOptions options)
        {
            ShowPanel(RootPanel);
            RootPanel.GetComponent<RootPanelScript>().Init(options);
        }

        public void GoToCustomGame()
        {
            ShowPanel(CustomGamePanel);
            CustomGamePanel.GetComponent<CustomGamePanelScript>().Init();
        }

        public void GoToSettings()
        {
            ShowPanel(SettingsPanel);
            SettingsPanel.GetComponent<SettingsPanelScript>().Init();
        }

        public void ShowSmallDialog(string header, string body, DialogType type, bool canCancel, List<string> buttonText, DialogCallback callback)
        {
            SmallDialog.GetComponent<DialogController>().ShowAndUpdate(this, header, body, type, canCancel, buttonText, callback);
        }

        public void ShowMediumDialog(string header, string body, DialogType type, bool canCancel, List<string> buttonText, DialogCallback callback)
        {
            MediumDialog.GetComponent<DialogController>().ShowAndUpdate(this, header, body, type, canCancel, buttonText, callback);
        }

        void ShowPanel(GameObject gameObject)
        {
            LastMenu = CurrentMenu;
            CurrentMenu = gameObject;
            
            if (LastMenu != null)
            {
                var lastFade = LastMenu.GetComponent<FadeOverlayContainer>();
                // Component.name is the GameObject's name, so the panel named RootPanel is skipped
                // by both fades.
                if (lastFade != null && lastFade.name != "RootPanel")
                    lastFade.BeginFadeOut();
            }

            // Zeroed offsets stretch the panel to its anchors before it is activated.
            gameObject.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            gameObject.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            gameObject.SetActive(true);

            // There is no previous panel on the first ShowPanel call, so the opening panel appears
            // without a fade-in.
            if (LastMenu != null)
            {
                var currentFade = CurrentMenu.GetComponent<FadeOverlayContainer>();
                if (currentFade != null && currentFade.name != "RootPanel")
                    currentFade.BeginFadeIn();
            }
        }

        void DeactivateAllUI()
        {
            DeactivateAllUIPanels();
            DeactivateAllUIDialogs();
        }

        void DeactivateAllUIPanels()
        {
            var panels = GameObject.FindGameObjectsWithTag("UIPanel");
            foreach (var obj in panels)
                obj.SetActive(false);
        }

        public void DeactivateAllUIDialogs()
        {
            // Like the panel search, this reaches only dialogs that are already active; inactive
            // ones stay as they are.
            var panels = GameObject.FindGameObjectsWithTag("UIDialog");
            foreach (var obj in panels)
                obj.SetActive(false);
        }

    }
}
