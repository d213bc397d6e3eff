using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the menu and level scene files hold: the objects, their scripts and the fields wired in the
/// inspector. The latest scene built is reachable through the fields below.
/// </summary>
public static class Scenes
{
    public static AdsManager ads;
    public static MainMenuScript menu;
    public static GameControllerScript game;
    public static vehiclesFuntionalityControllerScript vehicles;
    public static wheelBarrowFinalController tipButton;

    public static GameObject make(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    public static GameObject[] many(string name, int count, Transform parent = null, bool active = true)
    {
        GameObject[] list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = make(name + i, parent, active);
        }
        return list;
    }

    /// <summary>Build index 0: the main menu with its canvases and panels, and the ads manager.</summary>
    public static void mainMenu()
    {
        ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads.rewardVideo = AdsManager.AdCompany.UnityRewardVideo;

        GameObject root = new GameObject("MainMenu");
        root.AddComponent<AudioSource>();
        menu = root.AddComponent<MainMenuScript>();
        menu.click = new AudioClip();
        menu.instagramLink = "https://www.instagram.com/diggergame";
        menu.twitterLink = "https://twitter.com/diggergame";
        menu.moreappslink = "https://play.google.com/store/apps/developer?id=diggergame";
        menu.PrivacyPanel = make("PrivacyPanel", root.transform, false);
        menu.playScreenCanvas = make("PlayScreen", root.transform);
        menu.settingsScreenCanvas = make("SettingsScreen", root.transform, false);
        menu.levelScreenCanvas = make("LevelScreen", root.transform, false);
        menu.loadingScrenCanvas = make("LoadingScreen", root.transform, false);
        menu.soundOnOff = many("Sound", 2, menu.settingsScreenCanvas.transform, false);
        menu.musicOnOff = many("Music", 2, menu.settingsScreenCanvas.transform, false);

        Transform levels = menu.levelScreenCanvas.transform;
        menu.levelObjects = many("LevelLock", 20, levels);
        menu.levelSelectionCross = many("LevelCross", 20, levels);
        menu.selectedTextures = many("LevelSelected", 20, levels, false);
        menu.modeLocks = many("ModeLock", 3, levels);
        menu.modePanels = many("ModePanel", 2, levels, false);
        menu.modePanels[0].SetActive(true);
        menu.starsCanvas = new Transform[15];
        for (int i = 0; i < 15; i++)
        {
            menu.starsCanvas[i] = make("Stars" + i, levels).transform;
            many("Star", 3, menu.starsCanvas[i], false);
        }

        menu.loadingInfoPanel = make("LoadingInfo", menu.loadingScrenCanvas.transform);
        many("Info", 3, menu.loadingInfoPanel.transform, false);
        menu.loadingImage = make("LoadingBar", menu.loadingScrenCanvas.transform).AddComponent<Image>();
        menu.loadingPlayButton = make("LoadingPlay", menu.loadingScrenCanvas.transform, false);
        menu.tutorialLevelNum = 2;
        menu.freeRoamLevelNum = 3;
    }

    public static GameObject vehicle(string name, string tag)
    {
        GameObject go = make(name);
        go.tag = tag;
        go.AddComponent<Rigidbody>();
        go.AddComponent<RCC_CarControllerV3>().COM = make("COM", go.transform).transform;
        return go;
    }

    /// <summary>Build index 1: a level with a wheelbarrow, then a mixer truck, and the level's controller.</summary>
    public static void level()
    {
        game = new GameObject("GameController").AddComponent<GameControllerScript>();
        game.infoPanelObjects.infoPanel = make("InfoPanel", null, false);
        game.infoPanelObjects.gameIncompleteImages = many("TaskIncomplete", 2, game.infoPanelObjects.infoPanel.transform);
        game.controls = many("Controls", 8);

        GameObject wheelBarrow = vehicle("WheelBarrow", "Player");
        game.vehicles = new[] { wheelBarrow, vehicle("MixerTruck", "Untagged") };
        game.playerRef = wheelBarrow;

        vehicles = new GameObject("VehiclesFunctionality").AddComponent<vehiclesFuntionalityControllerScript>();
        vehicles.isAdsToBeUsed = true;
        vehiclesFuntionalityControllerScript.wheelBarrowFunctionality w = vehicles.wheelBarrowFunctionalityObjects;
        w.wheelBarrowPlayer = wheelBarrow;
        w.wheelBarrowChasis = make("Chassis", wheelBarrow.transform);
        w.wheelBarrowChasis.transform.localEulerAngles = new Vector3(7f, 0f, 0f);
        w.wheelBarrowPile = make("Pile", w.wheelBarrowChasis.transform);
        w.wheelBarrowPile.transform.localEulerAngles = new Vector3(-90f, 180f, 0f);
        w.crushPileInWheelBarrow = many("PileInWheelBarrow", 2, w.wheelBarrowPile.transform);
        w.crushPileOnGround = many("PileOnGround", 2, wheelBarrow.transform, false);
        w.wheelBarrowMakeEmptyButton = make("EmptyButton", null, false);
        w.wheelBarrowParticleSystem = make("Dust", wheelBarrow.transform, false);
        w.isAnimationToPlay = true;
        w.mixerCutscene = make("MixerCutScene").AddComponent<CinemaDirector.Cutscene>();
        w.toChangePosition = true;
        w.toChangePositionWith = make("WheelBarrowParking").transform;
        w.toChangePositionWith.position = new Vector3(12f, 0f, 4f);

        tipButton = make("TipButton").AddComponent<wheelBarrowFinalController>();
    }
}
