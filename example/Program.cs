using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Does the engine's part: lists the scenes, loads the menu, runs frames and presses the buttons a
/// player would, printing what the player would see after each step.
/// </summary>
public static class Program
{
    public static void Main()
    {
        EngineHost.AddScene(0, "MainMenu", Scenes.mainMenu);
        EngineHost.AddScene(1, "Level1", Scenes.level);

        Application.LoadLevel(0);
        EngineHost.Frame();
        MainMenuScript menu = Scenes.menu;
        Console.WriteLine("Menu: " + menu.currentState + ", privacy notice shown: " + menu.PrivacyPanel.activeSelf + ", cash " + PlayerPrefs.GetInt("Cash"));

        EngineHost.Run(9f);
        Console.WriteLine("After 9 s: ads shown [" + string.Join(", ", Advertisement.shown) + "]");

        menu.playScreenOptions(4);
        Console.WriteLine("Career mode: " + menu.currentState + ", level 1 locked: " + menu.levelObjects[0].activeSelf + ", level 3 locked: " + menu.levelObjects[2].activeSelf);

        menu.selectLevel(1);
        Console.WriteLine("Level 1 selected: " + menu.currentState + ", info shown: " + menu.loadingInfoPanel.transform.GetChild(0).gameObject.activeSelf);
        while (!menu.loadingPlayButton.activeSelf)
        {
            EngineHost.Frame();
        }
        Console.WriteLine("Play button shown with the bar at " + Math.Round(menu.loadingImage.fillAmount * 100f) + "%");

        menu.loadingLevelActivation();
        EngineHost.Frame();
        EngineHost.Frame();
        GameControllerScript game = Scenes.game;
        Console.WriteLine("Scene loaded: level 1, menu gone: " + (UnityEngine.Object.FindObjectOfType<MainMenuScript>() == null) + ", in control: " + game.playerRef.name);

        vehiclesFuntionalityControllerScript vehicles = Scenes.vehicles;
        vehiclesFuntionalityControllerScript.wheelBarrowFunctionality w = vehicles.wheelBarrowFunctionalityObjects;
        Func<int> pilesOnGround = () => Array.FindAll(w.crushPileOnGround, pile => pile.activeSelf).Length;
        vehicles.vehicleInExpectedArea(new[] { 2, 1 });
        Console.WriteLine("Wheelbarrow in the unload zone: empty button shown: " + w.wheelBarrowMakeEmptyButton.activeSelf);

        Scenes.tipButton.rotateUp();
        EngineHost.Run(0.5f);
        Console.WriteLine("Tip held: pile tilted to " + Math.Round(w.wheelBarrowPile.transform.localEulerAngles.x) + " degrees");
        Scenes.tipButton.rotateDown();
        Console.WriteLine("Tip released: pile back to " + Math.Round(w.wheelBarrowPile.transform.localEulerAngles.x) + " degrees");

        vehicles.wheelBarrowStartOperation();
        Console.WriteLine("Empty pressed: player frozen: " + game.playerRef.GetComponent<Rigidbody>().isKinematic + ", controls shown: " + game.controls[7].activeSelf
            + ", piles on the ground: " + pilesOnGround());
        EngineHost.Run(2.1f);
        Console.WriteLine("After 2 s: piles on the ground: " + pilesOnGround());
        while (!w.canCallWheelBarrowEmptyAgain)
        {
            EngineHost.Frame();
        }
        EngineHost.Frame();
        Console.WriteLine("Emptied: piles on the ground: " + pilesOnGround()
            + ", tasks left: " + Array.FindAll(game.infoPanelObjects.gameIncompleteImages, image => image.activeSelf).Length
            + ", info panel shown: " + game.infoPanelObjects.infoPanel.activeSelf);
        Console.WriteLine("In control: " + game.playerRef.name + ", mixer cut scene playing: " + w.mixerCutscene.isPlaying
            + ", wheelbarrow moved to x " + w.wheelBarrowPlayer.transform.position.x + ", ads shown [" + string.Join(", ", Advertisement.shown) + "]");
    }
}
