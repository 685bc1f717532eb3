/*
 * Drives the menu scene from outside, as a player would. Each test starts it with Start or Play,
 * clicks objects found by name and advances time with Host.Run. It then checks positions, active
 * flags, clip names, the Screen() label and the Log text. The Host.Run waits let animations, fades
 * and moves finish, and the asserts that follow depend on them. Several flows end by checking that
 * GeneralSettings.IsBlockInput is false, so input is freed once the transition is over.
 */
using System.Linq;
using UnityEngine;

public class MenuTests : MenuTest
{
    [Fact]
    public void StartPicksTheSceneRestoresCoinsPlaysTheStartMusicAndCreatesTheAdsManager()
    {
        // The coin count saved in PlayerPrefs before Activate is what ShopManager restores: 12
        // must show both as CurrentCoins and as the text "12".
        PlayerPrefs.SetInt("Coins", 12);
        var menu = new MenuScene();
        // LoadSceneIndex is set before Activate, which uses it to choose CurrentScene; index 2 is
        // expected to give the Sunflower scene.
        menu.SceneHolder.LoadSceneIndex = 2;
        menu.Activate();

        Assert.Equal(ShopItemType.Sunflower, menu.SceneHolder.CurrentScene.Type);
        Assert.Equal(12, menu.ShopManager.CurrentCoins);
        Assert.Equal("12", menu.ShopManager.MainSceneCoinsText.text);
        Assert.False(menu.ShopManager.gameObject.activeSelf);
        Assert.Equal("StartScene", menu.SoundManager.BackgroundAudio.clip.name);
        Assert.True(menu.SoundManager.BackgroundAudio.isPlaying);
        Assert.NotNull(GameObject.Find("YManager"));
        Assert.Equal("start screen", menu.Screen());

        // AddCoins(5) on top of the restored 12 is kept across Restart, so the new MenuScene reads
        // 17.
        menu.ShopManager.AddCoins(5);
        Restart();
        menu = new MenuScene();
        // With IsRandomScene the index is picked during Activate, so the test only checks that
        // CurrentScene is the entry at whatever LoadSceneIndex became.
        menu.SceneHolder.IsRandomScene = true;
        menu.Activate();
        Assert.Equal(17, menu.ShopManager.CurrentCoins);
        Assert.Same(menu.SceneHolder.Scenes[menu.SceneHolder.LoadSceneIndex], menu.SceneHolder.CurrentScene);
    }

    [Fact]
    public void PlayAnimatesTheButtonsFadesAndWalksTheCharacterInWithItsCloud()
    {
        var menu = Start();
        var character = menu.SceneHolder.CurrentScene.Character;
        // The click plays EnterButton on source 0 and blocks input at once, before the transition
        // has run.
        Click("PlayButton");

        Assert.Equal("EnterButton", Source(0).clip.name);
        Assert.True(GeneralSettings.IsBlockInput);
        // After 2.3 s the play button is at its Target and the fade's raycast blocker is up, while
        // the character is still inactive.
        Host.Run(2.3f);
        Assert.Equal(menu.SceneHolder.PlayButton.Target, menu.SceneHolder.PlayButton.transform.position);
        Assert.True(menu.SceneHolder.Fade.RaycastBlock.activeSelf);
        Assert.False(character.gameObject.activeSelf);

        // After 3.7 s more, 6 s in all and the same wait Play uses, the character stands at
        // StartLevelPosition with its cloud shown, the shop button is back at Origin and
        // GameChooseMenu is playing.
        Host.Run(3.7f);
        Assert.Equal("menu", menu.Screen());
        Assert.Equal(character.StartLevelPosition, character.transform.position);
        Assert.True(character.Cloud.activeSelf);
        Assert.Equal(menu.SceneHolder.ShopButton.Origin, menu.SceneHolder.ShopButton.transform.position);
        Assert.Equal("GameChooseMenu", menu.SoundManager.BackgroundAudio.clip.name);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void TheCloudOpensTheSceneWithItsCameraARandomBackgroundClipAndAnInterstitial()
    {
        var menu = Play();
        // CarrotCharacterCloud is the cloud of the first scene's character; clicking it opens
        // scene 0.
        Click("CarrotCharacterCloud");
        Host.Run(3f);

        var scene = menu.SceneHolder.Scenes[0].Scene;
        Assert.True(scene.activeSelf);
        Assert.False(menu.SceneHolder.MainScene.activeSelf);
        Assert.True(menu.SceneHolder.ReturnButton.activeSelf);
        Assert.Equal(MenuScene.SceneCameraPosition, menu.Camera.transform.position);
        Assert.StartsWith("FarmMusic", menu.SoundManager.BackgroundAudio.clip.name);
        // The interstitial request is only visible as a YManager.InterstitialShow line in the Log.
        Assert.Contains("YManager.InterstitialShow", Log.ToString());
        Assert.Equal("Carrot", menu.Screen());
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void ReturnHidesTheSceneAndWalksTheNextScenesCharacterIn()
    {
        var menu = Play();
        Click("CarrotCharacterCloud");
        Host.Run(3f);
        Click("ReturnButton");
        Host.Run(4f);

        Assert.False(menu.SceneHolder.Scenes[0].Scene.activeSelf);
        Assert.Equal("menu", menu.Screen());
        // Returning moves CurrentScene on from Carrot to Apple, so the character checked here
        // belongs to the new scene.
        Assert.Equal(ShopItemType.Apple, menu.SceneHolder.CurrentScene.Type);
        var character = menu.SceneHolder.CurrentScene.Character;
        Assert.Equal(character.StartLevelPosition, character.transform.position);
        Assert.True(character.Cloud.activeSelf);
        Assert.Equal("BackButton", Source(0).clip.name);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void ReturnToStartBringsTheStartScreenBack()
    {
        var menu = Play();
        // This reverses Play: after 5 s the play button is back at Origin, this button has moved
        // to its Target and StartScene is playing again.
        Click("ReturnToStartButton");
        Host.Run(5f);

        Assert.Equal("start screen", menu.Screen());
        Assert.Equal(menu.SceneHolder.PlayButton.Origin, menu.SceneHolder.PlayButton.transform.position);
        Assert.Equal(menu.SceneHolder.ReturnToStartButton.Target, menu.SceneHolder.ReturnToStartButton.transform.position);
        Assert.Equal("StartScene", menu.SoundManager.BackgroundAudio.clip.name);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void LevelDoneBringsTheBasketAndCoinsThenTheNextScene()
    {
        var menu = Play();
        Click("CarrotCharacterCloud");
        Host.Run(3f);
        var character = menu.SceneHolder.CurrentScene.Character;

        // LevelDone is called directly instead of being reached through a mini-game's last stage.
        menu.SceneHolder.LevelDone();
        Host.Run(4.4f);
        Assert.Equal("menu", menu.Screen());
        Assert.True(menu.SceneHolder.Basket.gameObject.activeSelf);
        // The basket becomes a child of the finished scene's character. Only the finished game's
        // item is found as an active object: CarrotInBasket is found, AppleInBasket is not.
        Assert.Same(character.transform, menu.SceneHolder.Basket.transform.parent);
        Assert.True(GameObject.Find("CarrotInBasket").activeSelf);
        Assert.Null(GameObject.Find("AppleInBasket"));
        Assert.NotNull(GameObject.Find("Coin(Clone)"));

        Host.Run(1.5f);
        // The coin reward lands between 5 and 10 and is saved to PlayerPrefs at once, but input
        // stays blocked while the character is still to leave.
        Assert.InRange(menu.ShopManager.CurrentCoins, 5, 10);
        Assert.Equal(menu.ShopManager.CurrentCoins, PlayerPrefs.GetInt("Coins"));
        Assert.True(GeneralSettings.IsBlockInput);

        // The character then reaches EndPosition, and Apple, the next scene, becomes current.
        Host.Run(6f);
        Assert.Equal(character.EndPosition, character.transform.position);
        Assert.Equal(ShopItemType.Apple, menu.SceneHolder.CurrentScene.Type);
        Assert.False(GeneralSettings.IsBlockInput);
    }

    [Fact]
    public void SoundsPlayByTypeNameAndSourceAndAMissingNamePlaysNothing()
    {
        var menu = Start();
        var game = menu.GameManager;

        // PlayFarmSound puts the named clip on the audio source with the given index.
        game.PlayFarmSound("MoleJoin", 2);
        Assert.Equal("MoleJoin", Source(2).clip.name);
        game.PlayRepeatSound("BugFly");
        Assert.Equal("BugFly", menu.SoundManager.RepeatAudioSource.clip.name);
        game.StopRepeatSound();
        Assert.Null(menu.SoundManager.RepeatAudioSource.clip);
        Assert.False(menu.SoundManager.RepeatAudioSource.isPlaying);
        // With index -1, PlaySound followed by StopSound must not leave RepeatAudioSource playing.
        game.PlaySound(SoundType.UI, "OpenMenuSound", -1);
        game.StopSound(SoundType.UI, -1);
        Assert.False(menu.SoundManager.RepeatAudioSource.isPlaying);
        // SoundType.Random ignores the empty name and sets a background clip whose name starts
        // with FarmMusic.
        game.PlaySound(SoundType.Random, string.Empty);
        Assert.StartsWith("FarmMusic", menu.SoundManager.BackgroundAudio.clip.name);

        // An unknown name only logs a not-found message, and source 2 keeps its MoleJoin clip.
        game.PlayFarmSound("Moo", 2);
        Assert.Contains("Clip with name \" Moo \" not found", Log.ToString());
        Assert.Equal("MoleJoin", Source(2).clip.name);

        // A delayed or repeated sound plays on the source it is given, and cuts no other.
        game.PlaySoundWithDelay(SoundType.Farm, "FlowingMilk", 0, 0.35f);
        game.PlaySoundWithDelay(SoundType.Farm, "CloseTopBottleMetal", 1, 0.5f);
        // Within the 0.6 s run, CowEat must be logged exactly twice as played on Audio4.
        game.PlayAndRepeatSound(SoundType.Farm, "CowEat", 4, 0.2f, 1);
        Host.Run(0.6f);
        Assert.Equal("FlowingMilk", Source(0).clip.name);
        Assert.Equal("CloseTopBottleMetal", Source(1).clip.name);
        Assert.Equal("CowEat", Source(4).clip.name);
        Assert.Equal(2, Log.ToString().Split('\n').Count(l => l.Contains("Audio4 plays CowEat")));
    }

    [Fact]
    public void ExitRateAndSitePlayTheirSoundAndReachTheAdsManager()
    {
        Start();
        // Each button sets its own clip on source 0 straight away. The YManager calls are checked
        // together in the Log after 0.2 s.
        Click("ExitButton");
        Assert.Equal("ExitButton", Source(0).clip.name);
        Click("RateButton");
        Assert.Equal("RateButton", Source(0).clip.name);
        Click("SiteButton");
        Assert.Equal("WebSiteButton", Source(0).clip.name);
        Host.Run(0.2f);

        var log = Log.ToString();
        Assert.Contains("YManager.AppTryExit", log);
        Assert.Contains("YManager.RateApp", log);
        Assert.Contains("YManager.OpenSite", log);
        // After 0.2 s the site button's scale is back at Vector3.one.
        Assert.Equal(Vector3.one, GameObject.Find("SiteButton").transform.localScale);
    }
}
