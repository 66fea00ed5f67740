using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GamePlayTests : SceneTest
{
    const string Ad = "AdManager:";

    [Fact]
    public void StartLevel_PlacesTheLevelsVehicleAndShowsTheObjective()
    {
        Build(4);
        scene.Load();
        GameObject vehicle = scene.Vehicle(3);
        Transform spawn = game.spwanPoints.transform.GetChild(3);
        Assert.True(vehicle.activeSelf);
        Assert.False(scene.Vehicle(1).activeSelf || scene.Vehicle(2).activeSelf);
        Assert.Equal(spawn.position, vehicle.transform.position);
        Assert.Equal(spawn.eulerAngles, vehicle.transform.eulerAngles);
        Assert.True(scene.Level(4).activeSelf);
        Assert.Equal(GameConstants.ObjectiveStrings[3], game.ObjectiveText.text);
        Assert.Null(GameObject.Find("RoadToBuild") ?? GameObject.Find("RoadToConstruct") ?? GameObject.Find("TrainPath"));
        GamePlayScene.Run(0.3f);
        Assert.False(game.ObjectiveDialogue.activeSelf);
        GamePlayScene.Run(0.2f);
        Assert.True(game.ObjectiveDialogue.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Theory]
    [InlineData(5, "RoadToBuild")]
    [InlineData(6, "RoadToConstruct")]
    [InlineData(7, "TrainPath")]
    public void StartLevel_KeepsOnlyTheLevelsProp(int level, string kept)
    {
        Build(level);
        scene.Load();
        foreach (string prop in new[] { "RoadToBuild", "RoadToConstruct", "TrainPath" })
        {
            Assert.Equal(prop == kept, GameObject.Find(prop) != null);
        }
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(3, true)]
    public void HideObjective_RunsTimeAndHidesTheStoneCounterButOnLevel3(int level, bool counterShown)
    {
        Build(level);
        Play();
        Assert.Equal(1, Time.timeScale);
        Assert.False(game.ObjectiveDialogue.activeSelf);
        Assert.True(game.GamePlayControls.activeSelf);
        Assert.Equal(counterShown, GameObject.Find("StoneBar").GetComponent<Image>().enabled);
        Assert.Equal(counterShown, GameObject.Find("StonesCounterText").GetComponent<Text>().enabled);
    }

    [Fact]
    public void Countdown_ShowsEachSecondAndFailsAtZero()
    {
        Build(3);
        Play();
        GamePlayScene.Run(0.7f);
        Assert.Equal("05 : 30 ", game.TimeText.text);
        GamePlayScene.Run(1);
        Assert.Equal("05 : 29 ", game.TimeText.text);
        for (int i = 0; i < 330; i++)
        {
            Engine.Frame(1);
        }
        Assert.Equal("00 : 00 ", game.TimeText.text);
        Assert.True(game.LevelFailDialogue.activeSelf);
    }

    [Fact]
    public void Countdown_HaltsWhileTimeIsFrozen()
    {
        Build(1);
        scene.Load();
        GamePlayScene.Run(5);
        Assert.Equal("", game.TimeText.text);
        game.HideObjective();
        GamePlayScene.Run(0.7f);
        game.pause();
        GamePlayScene.Run(5);
        Assert.Equal("01 : 40 ", game.TimeText.text);
    }

    [Fact]
    public void Fail_HidesControlsShowsDialogueAndOneAdThenFreezes()
    {
        Build(1);
        scene.Vehicle(1).GetComponent<BusDamageManager>().damagePower = 100;
        Play();
        GamePlayScene.Contact("OnTriggerEnter", scene.Vehicle(1), Thing("Car", "Traffic"));
        Assert.False(game.GamePlayControls.activeSelf);
        Assert.True(game.LevelFailDialogue.activeSelf);
        GamePlayScene.Run(0.06f);
        Assert.Equal((0, 1f), (Count(Ad), Time.timeScale));
        GamePlayScene.Run(0.1f);
        Assert.Equal((1, 0f), (Count(Ad), Time.timeScale));
    }

    [Theory]
    [InlineData(2, 2, 3)]
    [InlineData(2, 5, 5)]
    [InlineData(7, 7, 7)]
    public void Complete_PaysCoinsUnlocksFromTheHighestLevelAndShowsTheDialogue(int level, int unlocked, int unlockedAfter)
    {
        PlayerPrefs.SetInt("TotalCoinsEarned", 100);
        PlayerPrefs.SetInt("UnLocked", unlocked);
        PlayerPrefs.SetInt("Rate", 0);
        Build(level);
        Play();
        game.LevelCompleted();
        GamePlayScene.Run(level == 7 ? 19 : 0.2f);
        Assert.True(game.currentPlayer.GetComponent<Rigidbody>().isKinematic);
        Assert.False(game.GamePlayControls.activeSelf);
        Assert.Equal(600, PlayerPrefs.GetInt("TotalCoinsEarned"));
        Assert.Equal(unlockedAfter, PlayerPrefs.GetInt("UnLocked"));
        Assert.True(game.RateUs.activeSelf && game.LevelCompleteDialogue.activeSelf);
        Assert.Equal(1, Count(Ad));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LevelEnd_AdsAndFreezesOnceWhicheverEndComesFirst(bool failFirst)
    {
        Build(1);
        scene.Vehicle(1).GetComponent<BusDamageManager>().damagePower = 100;
        Play();
        if (!failFirst)
        {
            game.LevelCompleted();
            GamePlayScene.Run(0.2f);
        }
        GamePlayScene.Contact("OnTriggerEnter", scene.Vehicle(1), Thing("Car", "Traffic"));
        GamePlayScene.Run(0.2f);
        Time.timeScale = 1;
        game.LevelCompleted();
        GamePlayScene.Run(0.2f);
        Assert.Equal(1, Count(Ad));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LevelSevenEnding_ShowsTheTrainFadesAndCompletesLater()
    {
        Build(7);
        Play();
        // 10 s left on the clock: the countdown must not fail the level during the cutscene.
        GamePlayScene.Run(110);
        game.LevelCompleted();
        Assert.True(game.train.activeSelf && game.traincamera.activeSelf && game.tunnel.activeSelf);
        foreach (string hidden in new[] { "Players", "RCC_Car Camera", "camera", "horn", "Info", "Gas", "Brake", "Left", "Right" })
        {
            Assert.Null(GameObject.Find(hidden));
        }
        GamePlayScene.Run(0.1f);
        Assert.Equal(0, scene.fade.color.a);
        GamePlayScene.Run(5.5f);
        Assert.InRange(scene.fade.color.a, 0.4f, 0.6f);
        GamePlayScene.Run(3);
        Assert.Equal(1, scene.fade.color.a);
        GamePlayScene.Run(9.7f);
        Assert.False(game.LevelCompleteDialogue.activeSelf);
        GamePlayScene.Run(0.4f);
        Assert.True(game.LevelCompleteDialogue.activeSelf);
        Assert.False(game.LevelFailDialogue.activeSelf);
    }

    [Fact]
    public void PauseAndSettings_SwapDialoguesAndStopTime()
    {
        Build(1);
        Play();
        game.pause();
        Assert.Equal((true, false, 0f, 1), (game.PauseDialogue.activeSelf, game.GamePlayControls.activeSelf, Time.timeScale, Count(Ad)));
        game.resume();
        Assert.Equal((false, true, 1f), (game.PauseDialogue.activeSelf, game.GamePlayControls.activeSelf, Time.timeScale));
        game.showSetting();
        Assert.Equal((true, false, 0f), (game.SettingDialogue.activeSelf, game.GamePlayControls.activeSelf, Time.timeScale));
        game.hideSetting();
        Assert.Equal((false, true, 1f), (game.SettingDialogue.activeSelf, game.GamePlayControls.activeSelf, Time.timeScale));
    }

    [Fact]
    public void RateUs_NoOnlyHidesAndYesOpensTheStoreAndStopsAsking()
    {
        PlayerPrefs.SetInt("Rate", 0);
        Build(1);
        Play();
        game.LevelCompleted();
        GamePlayScene.Run(0.2f);
        game.NoRate();
        Assert.Equal((false, 0), (game.RateUs.activeSelf, PlayerPrefs.GetInt("Rate")));
        game.LevelCompleted();
        GamePlayScene.Run(0.2f);
        Assert.True(game.RateUs.activeSelf);
        game.YesRate();
        Assert.Equal((false, 1), (game.RateUs.activeSelf, PlayerPrefs.GetInt("Rate")));
        Assert.Equal(1, Count("OpenURL https://play.google.com/store/apps/details?id="));
        game.LevelCompleted();
        GamePlayScene.Run(0.2f);
        Assert.False(game.RateUs.activeSelf);
    }

    [Fact]
    public void LeaveLevel_LoadsTheScene()
    {
        Build(1);
        Play();
        Time.timeScale = 0;
        game.Restart();
        Assert.Equal((1f, 1), (Time.timeScale, Count("LoadSceneAsync GamePlay")));
        game.Next();
        Assert.Equal(1, Count("LoadSceneAsync LevelSelection"));
        game.Home();
        Assert.Equal((1, 1), (Count("LoadSceneAsync MainMenuScene"), Count(Ad)));
    }

    [Fact]
    public void Horn_PlaysTheHornSound()
    {
        Build(1);
        Play();
        game.hornPressed();
        Assert.True(scene.horn.isPlaying);
    }
}
