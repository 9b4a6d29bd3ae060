/*
 * Registers one builder per scene name with the engine and builds each scene's object tree from a
 * few helpers. Make creates a named object, optionally tagged and parented. Label adds a Text
 * child, and Button adds a Button child with an optional listener and label. Grid, CycleButton,
 * Panel and the dialog builders combine these. Scripts are added as components, their fields are
 * set directly to the objects and labels they use, and their methods become button listeners. The
 * engine calls a builder when its scene loads and holds Awake back until the builder returns, so
 * fields set after AddComponent are in place before any script runs.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Taps.Controllers;
using Taps.FX;
using Taps.Managers;
using Taps.Models;
using Taps.Panels;
using Taps.Services;

namespace Taps.Example
{
    /// <summary>
    /// Builds the four scenes that the scripts load, with only the objects, names, tags, components
    /// and field values that the scripts look up or are given. Art and sound are blank placeholders.
    /// Buttons are named after the method they call.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The two in-game scenes share one builder and differ only in the ad banner container; the
        /// host calls this after Engine.Reset, which empties the table.
        /// </summary>
        public static void Register()
        {
            Engine.AddScene("Menu", BuildMenu);
            Engine.AddScene("Tutorial", BuildTutorial);
            Engine.AddScene("InGameScene", () => BuildInGame(false));
            Engine.AddScene("InGameSceneAds", () => BuildInGame(true));
        }

        // Made in the order their Start must run: the menu waits for the app model, which
        // AppManager loads, and leaderboard sign-in needs GooglePlayService.
        static void BuildMenu()
        {
            Make("GooglePlayService").AddComponent<GooglePlayService>();
            var header = Make("Header");
            // The title text is fixed here, while the subtitle label below starts empty and is
            // handed to the menu.
            Label(header, "Title", "Taps");
            var menuObject = Make("MenuManager");
            var menu = menuObject.AddComponent<MenuManager>();
            menu.HeaderSubtitleText = Label(header, "Subtitle");
            menu.SmallDialog = Dialog("SmallDialog");
            menu.MediumDialog = Dialog("MediumDialog");
            // Built before the panels so the settings panel can be given it.
            var promoCodeDialog = PromoCodeDialog();
            // Declared ahead so the Extend Trial lambda on the settings panel captures this
            // variable and reads it on click, after it is assigned on the root panel. Passing
            // root.ShowExtendTrial there directly would dereference null at build time.
            RootPanelScript root = null;

            menu.CampaignPanel = Panel("CampaignPanel");
            var campaign = menu.CampaignPanel.AddComponent<CampaignGamePanelScript>();
            // These labels start empty; the panel script holds the only reference to each.
            campaign.Mode = Label(menu.CampaignPanel, "Mode");
            campaign.IsCompletePanel = Make("IsCompletePanel", menu.CampaignPanel);
            Label(campaign.IsCompletePanel, "Text", "Campaign complete");
            campaign.IsNotCompletePanel = Make("IsNotCompletePanel", menu.CampaignPanel);
            campaign.CurrentLevelDifficulty = Label(menu.CampaignPanel, "CurrentLevelDifficulty");
            campaign.CurrentLevelGames = Label(menu.CampaignPanel, "CurrentLevelGames");
            campaign.CurrentLevelTimes = Label(menu.CampaignPanel, "CurrentLevelTimes");
            campaign.PreviousLevelDifficulty = Label(menu.CampaignPanel, "PreviousLevelDifficulty");
            campaign.PreviousLevelGames = Label(menu.CampaignPanel, "PreviousLevelGames");
            campaign.PreviousLevelTimes = Label(menu.CampaignPanel, "PreviousLevelTimes");
            campaign.OverallPercentage = Label(menu.CampaignPanel, "OverallPercentage");
            campaign.OverallGames = Label(menu.CampaignPanel, "OverallGames");
            campaign.OverallTime = Label(menu.CampaignPanel, "OverallTime");
            Button(menu.CampaignPanel, "ShowCurrentLevelLeaderboard", campaign.ShowCurrentLevelLeaderboard, "Current Board");
            Button(menu.CampaignPanel, "ShowPreviousLevelLeaderboard", campaign.ShowPreviousLevelLeaderboard, "Previous Board");
            Button(menu.CampaignPanel, "ShowCampaignLeaderboard", campaign.ShowCampaignLeaderboard, "Campaign Board");
            // The start and back buttons are also kept in fields, besides being wired, so the
            // script can reach them.
            campaign.StartButton = Button(menu.CampaignPanel, "StartGame", campaign.StartGame, "Start");
            // Both back buttons are named GoToRoot, so when both are active "tap GoToRoot" hits
            // the left one, which was made first.
            campaign.BackButtonLeft = Button(menu.CampaignPanel, "GoToRoot", menu.GoToRoot, "Back");
            campaign.BackButtonCenter = Button(menu.CampaignPanel, "GoToRoot", menu.GoToRoot, "Back");

            menu.CustomGamePanel = Panel("CustomGamePanel");
            var custom = menu.CustomGamePanel.AddComponent<CustomGamePanelScript>();
            // Each setting is a cycle control, reached by path such as "tap
            // SettingDifficulty/Next".
            custom.SettingDifficulty = CycleButton(menu.CustomGamePanel, "SettingDifficulty");
            custom.SettingMode = CycleButton(menu.CustomGamePanel, "SettingMode");
            // With no tap handler, the sample grid's tiles are buttons that do nothing when
            // tapped.
            custom.SampleGrid = Grid(menu.CustomGamePanel, "SampleGrid", GridType.Aim, null);
            // Shares its name with the campaign's start button; "CustomGamePanel/StartGame" tells
            // them apart, as does which panel is active.
            Button(menu.CustomGamePanel, "StartGame", custom.StartGame, "Start");
            Button(menu.CustomGamePanel, "GoToRoot", menu.GoToRoot, "Back");

            menu.SettingsPanel = Panel("SettingsPanel");
            var settings = menu.SettingsPanel.AddComponent<SettingsPanelScript>();
            settings.settingLeaderboard = CycleButton(menu.SettingsPanel, "Leaderboards");
            settings.settingSound = CycleButton(menu.SettingsPanel, "Sound");
            settings.settingMusic = CycleButton(menu.SettingsPanel, "Music");
            // The button label and name match the root panel's own Extend Trial action, reached
            // through the captured root variable.
            settings.extendTrialButton = Button(menu.SettingsPanel, "ShowExtendTrial", () => root.ShowExtendTrial(), "Extend Trial");
            settings.promoCodeButton = Button(menu.SettingsPanel, "ShowPromoCode", settings.ShowPromoCode, "Promo Code");
            settings.promoCodeDialog = promoCodeDialog;
            Button(menu.SettingsPanel, "GoToRoot", menu.GoToRoot, "Back");

            // Made after the other panels, which lie over it and are found first when Escape is pressed.
            menu.RootPanel = Make("RootPanel", null, "UIPanel");
            root = menu.RootPanel.AddComponent<RootPanelScript>();
            root.subTitle = Label(menu.RootPanel, "SubTitle", "Match the target grid");
            root.gamesPlayed = Label(menu.RootPanel, "GamesPlayed");
            root.completed = Label(menu.RootPanel, "Completed");
            root.timePlayed = Label(menu.RootPanel, "TimePlayed");
            // The dialog is a separate root object, made before AppManager, with its buttons bound
            // to this root script.
            root.trialExpiredDialog = TrialExpiredDialog(root);
            Button(menu.RootPanel, "GoToStandardCampaign", menu.GoToStandardCampaign, "Standard Campaign");
            Button(menu.RootPanel, "GoToAdvancedCampaign", menu.GoToAdvancedCampaign, "Advanced Campaign");
            Button(menu.RootPanel, "GoToCustomGame", menu.GoToCustomGame, "Custom Game");
            Button(menu.RootPanel, "GoToSettings", menu.GoToSettings, "Settings");
            Button(menu.RootPanel, "ShowAbout", root.ShowAbout, "About");
            root.purchaseButton = Button(menu.RootPanel, "ShowBuyGame", root.ShowBuyGame, "Buy Full Game");
            // A plain group object, so the three leaderboard buttons can be shown or hidden
            // together through one field.
            root.statsButton = Make("Stats", menu.RootPanel);
            Button(root.statsButton, "ShowAllLeaderboards", root.ShowAllLeaderboards, "Leaderboards");
            Button(root.statsButton, "ShowGamesPlayedLeaderboard", root.ShowGamesPlayedLeaderboard, "Games Played");
            Button(root.statsButton, "ShowTimePlayedLeaderboard", root.ShowTimePlayedLeaderboard, "Time Played");
            // The empty Text keeps the host screen from listing this button as [button], yet "tap
            // Do" still finds it. The Button is added before the controller whose Do it calls,
            // because the receiver expression is evaluated before the argument.
            var easterEgg = Make("Do", menu.RootPanel);
            easterEgg.AddComponent<Text>();
            easterEgg.AddComponent<Button>().onClick.AddListener(easterEgg.AddComponent<EasterEggController>().Do);

            var app = Make("AppManager");
            // The engine gives a serialized field an empty model until AppManager loads the save.
            app.AddComponent<AppManager>().App = new App();
            app.AddComponent<LevelManager>();
            app.AddComponent<SolutionGenerator>();
            app.AddComponent<AudioSource>();
            // Two named placeholder clips.
            app.AddComponent<MusicManager>().audioClips = new[] { new AudioClip("Track1", 90), new AudioClip("Track2", 120) };
            var fading = app.AddComponent<Fading>();
            // Opaque black.
            fading.fadeColor = new Color(0, 0, 0, 1);
            fading.texture = new Texture2D(1, 1);
            // As a child of AppManager it is kept or removed on a scene load together with it,
            // because the engine decides that by the root object.
            Make("NavigationManager", app).AddComponent<NavigationManager>();
        }

        static void BuildTutorial()
        {
            var tutorialObject = Make("Tutorial");
            var tutorial = tutorialObject.AddComponent<TutorialManager>();
            // Both grids send tapped tiles to the same handler, which receives the tile object.
            tutorial.aimGrid = Grid(tutorialObject, "TargetGrid", GridType.Aim, tutorial.OnTapTile);
            tutorial.playerGrid = Grid(tutorialObject, "PlayerGrid", GridType.Player, tutorial.OnTapTile);
            tutorial.tutorialText = Label(tutorialObject, "TutorialText");
            // The button object itself has no Text, so GetComponentInChildren returns its Label
            // child.
            tutorial.nextButtonText = Button(tutorialObject, "NextStage", tutorial.NextStage, "Next").GetComponentInChildren<Text>();
            // Labelled Skip on screen but tapped by its name, GoBackToMenuScreens.
            Button(tutorialObject, "GoBackToMenuScreens", tutorial.GoBackToMenuScreens, "Skip");
        }

        static void BuildInGame(bool ads)
        {
            var canvas = Make("Game");
            // Added before the game-over panels are built, since each reads this Canvas from the
            // canvas object.
            canvas.AddComponent<Canvas>();
            var game = canvas.AddComponent<GameManager>();
            canvas.AddComponent<AudioSource>().clip = new AudioClip("Tap", 0.2f);
            // Both grids hold tiles named Tile0 to Tile24, so "tap Tile7" hits the target grid,
            // made first, and "PlayerGrid/Tile7" is needed for the player's grid.
            game.aimGrid = Grid(canvas, "TargetGrid", GridType.Aim, game.OnTapTile);
            game.playerGrid = Grid(canvas, "PlayerGrid", GridType.Player, game.OnTapTile);
            game.timeText = Label(canvas, "Time");
            Button(canvas, "ShowMenu", game.ShowMenu, "Menu");

            game.menuPanel = Make("MenuPanel", canvas);
            game.menuPanel.AddComponent<Animator>();
            game.menuPanelGameModeText = Label(game.menuPanel, "GameMode");
            game.menuPanelDifficultyText = Label(game.menuPanel, "Difficulty");
            Button(game.menuPanel, "HideDialogs", game.HideDialogs, "Resume");
            Button(game.menuPanel, "ResetPlayer", game.ResetPlayer, "Reset");
            Button(game.menuPanel, "QuitGame", game.QuitGame, "Quit");

            // The campaign panel gets TotalTime and Games labels, while the custom one gets
            // AverageTime and leaves nextDifficultyGamesText unassigned.
            game.gameOverPanel = GameOverPanel(canvas, "GameOverPanel", true);
            game.customGameOverPanel = GameOverPanel(canvas, "CustomGameOverPanel", false);
            if (ads)
                Make("AdBannerContainer", canvas).AddComponent<Image>().rectTransform.rect = new Rect(0, 0, 960, 150);
        }

        /// <summary>
        /// Builds one game-over panel under the canvas, with animator, sound, time labels, a best
        /// badge and a Next Game button bound to its controller.
        /// </summary>
        static GameObject GameOverPanel(GameObject canvas, string name, bool isCampaign)
        {
            var panel = Make(name, canvas);
            var gameOver = panel.AddComponent<GameOverController>();
            panel.AddComponent<Animator>();
            panel.AddComponent<AudioSource>().clip = new AudioClip("GameOver", 1);
            gameOver.canvas = canvas.GetComponent<Canvas>();
            gameOver.headerText = Label(panel, "Header");
            gameOver.timeText = Label(panel, "Time");
            gameOver.avgTimeText = Label(panel, isCampaign ? "TotalTime" : "AverageTime");
            if (isCampaign)
                gameOver.nextDifficultyGamesText = Label(panel, "Games");
            gameOver.bestBadge = Make("BestBadge", panel);
            gameOver.bestBadge.AddComponent<Animator>();
            Label(gameOver.bestBadge, "Text", "Best!");
            // The button's only Text is its Label child, which becomes the changeable caption.
            gameOver.nextGameButtonText = Button(panel, "NextGame", gameOver.NextGame, "Next Game").GetComponentInChildren<Text>();
            return panel;
        }

        // A 5 by 5 grid; each tile's button hands the tile to onTap.
        static GameObject Grid(GameObject parent, string name, GridType gridType, Action<GameObject> onTap)
        {
            var grid = Make(name, parent);
            // The type is set right after AddComponent, before any script on the grid runs.
            grid.AddComponent<GridController>().gridType = gridType;
            var layout = grid.AddComponent<AutoGridLayout>();
            layout.spacing = new Vector2(20, 20);
            layout.padding = new RectOffset(20, 20, 20, 20);
            // Tiles are named by index, Tile0 to Tile24, in the order they are made.
            for (int i = 0; i < 25; i++)
            {
                var tile = Make("Tile" + i, grid);
                tile.AddComponent<Image>();
                tile.AddComponent<Animator>();
                var button = tile.AddComponent<Button>();
                if (onTap != null)
                    button.onClick.AddListener(() => onTap(tile));
                var controller = tile.AddComponent<TileController>();
                controller.offColor = new Color(0.9f, 0.9f, 0.9f, 1);
                controller.onPlusColor = new Color(0.2f, 0.6f, 0.9f, 1);
                controller.onMinusColor = new Color(0.9f, 0.4f, 0.3f, 1);
                controller.correctColor = new Color(0.19f, 0.72f, 0.63f, 1);
                controller.textPressedColor = new Color(1, 1, 1, 1);
                controller.textNotPressedColor = new Color(0.2f, 0.2f, 0.2f, 1);
                // Each tile starts showing 0.
                Label(tile, "Number", "0");
            }
            return grid;
        }

        /// <summary>
        /// Builds a setting with a value label and previous and next buttons, bound to the cycle
        /// controller's Previous and Next.
        /// </summary>
        static GameObject CycleButton(GameObject parent, string name)
        {
            var setting = Make(name, parent);
            var cycle = setting.AddComponent<CycleButtonController>();
            cycle.doShowButtons = true;
            cycle.value = Label(setting, "Value");
            cycle.previousButton = Button(setting, "Previous", cycle.Previous, "<");
            cycle.nextButton = Button(setting, "Next", cycle.Next, ">");
            return setting;
        }

        /// <summary>
        /// A top-level panel tagged UIPanel, with a CanvasGroup and a fade container that takes 0.2
        /// seconds.
        /// </summary>
        static GameObject Panel(string name)
        {
            var panel = Make(name, null, "UIPanel");
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<FadeOverlayContainer>().fadeTime = 0.2f;
            return panel;
        }

        /// <summary>
        /// A top-level UIDialog whose controller is given no fields; only the named children below
        /// make up its layout.
        /// </summary>
        static GameObject Dialog(string name)
        {
            var dialog = Make(name, null, "UIDialog");
            dialog.AddComponent<DialogController>();
            var scaler = dialog.AddComponent<IpadScaler>();
            scaler.scaleMode = ScaleMode.Max;
            scaler.scaleAmount = 0.8f;
            // No listener and no label, so while the dialog is active the host screen prints it as
            // [button].
            Button(dialog, "Cancel", null);
            var container = Make("Container", dialog);
            Label(container, "Header");
            Label(container, "Text");
            var options = Make("Options", container);
            // The three option buttons get an empty label, so they print nothing until some text
            // is set.
            Button(options, "LeftButton", null, "");
            Button(options, "RightButton", null, "");
            Button(options, "MiddleButton", null, "");
            return dialog;
        }

        static GameObject PromoCodeDialog()
        {
            var dialog = Make("PromoCodeDialog", null, "UIDialog");
            dialog.AddComponent<PromoCodeController>();
            Button(dialog, "Cancel", null);
            var container = Make("Container", dialog);
            Label(container, "Header", "Promo Code");
            // Typed into with "type InputField CODE", which sets this field's text.
            Make("InputField", container).AddComponent<InputField>();
            var options = Make("Options", container);
            Button(options, "OKButton", null, "OK");
            Button(options, "CancelButton", null, "Cancel");
            return dialog;
        }

        /// <summary>
        /// Has no controller; its two buttons call the root panel directly.
        /// </summary>
        static GameObject TrialExpiredDialog(RootPanelScript root)
        {
            var dialog = Make("TrialExpiredDialog", null, "UIDialog");
            var container = Make("Container", dialog);
            Label(container, "Header", "Trial Expired");
            Label(container, "Text", "Your trial games are used up");
            var options = Make("Options", container);
            Button(options, "ExtendTrial", root.ShowExtendTrial, "Extend Trial");
            Button(options, "CancelFacebook", root.CancelFacebook, "Close");
            return dialog;
        }

        static GameObject Make(string name, GameObject parent = null, string tag = null)
        {
            // A null tag leaves the object untagged.
            var gameObject = new GameObject(name) { tag = tag };
            if (parent != null)
                gameObject.transform.SetParent(parent.transform);
            return gameObject;
        }

        static Text Label(GameObject parent, string name, string text = "")
        {
            // Defaults to empty text, which the host screen does not print.
            var label = Make(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        // Buttons that the scripts wire themselves get no call here.
        static GameObject Button(GameObject parent, string name, UnityAction onClick, string label = null)
        {
            var button = Make(name, parent);
            var component = button.AddComponent<Button>();
            if (onClick != null)
                component.onClick.AddListener(onClick);
            if (label != null)
                Label(button, "Label", label);
            return button;
        }
    }
}
