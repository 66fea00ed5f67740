// Does Unity's part for one level: loads the GamePlay scene, presses the objective's OK, drives the
// vehicle to the goal with the physics contacts, and runs frames until the level has ended.
using System;
using System.Linq;
using UnityEngine;

if (args.Length > 0)
{
    GameConstants.currentLevelNumber = int.Parse(args[0]);
}
int level = GameConstants.currentLevelNumber;
// The level selection menu offers only unlocked levels: this one is the highest.
PlayerPrefs.SetInt("UnLocked", level);
GamePlayScene scene = new GamePlayScene();
scene.Load();
GamePlayScript game = scene.game;
float sinceReport = 0;
void Step()
{
    GamePlayScene.Run(0.02f);
    sinceReport += Time.deltaTime;
    if (sinceReport >= 1)
    {
        sinceReport -= 1;
        Console.WriteLine($"[{game.TimeText.text}] {game.ObjectiveText.text} | shown: {scene.Shown()}");
    }
}

GamePlayScene.Run(0.5f);
Console.WriteLine($"Level {level}: {game.ObjectiveText.text} | shown: {scene.Shown()}");
game.HideObjective();

// Level 3's goal is each stone in turn; the others park in the level's zone.
GameObject vehicle = game.currentPlayer, goal = scene.Goal(level);
Transform[] targets = level == 3 ? Enumerable.Range(0, goal.transform.childCount).Select(goal.transform.GetChild).ToArray() : new[] { goal.transform };
foreach (Transform target in targets)
{
    while (!vehicle.transform.position.Equals(target.position))
    {
        vehicle.transform.position = Vector3.MoveTowards(vehicle.transform.position, target.position, 20 * 0.02f);
        Step();
    }
    GamePlayScene.Contact("OnTriggerEnter", vehicle, target.gameObject);
}
while (!game.LevelCompleteDialogue.activeSelf && !game.LevelFailDialogue.activeSelf)
{
    if (level != 3 && vehicle.activeInHierarchy)
    {
        GamePlayScene.Contact("OnTriggerStay", vehicle, goal);
    }
    Step();
}
GamePlayScene.Run(0.2f);
Console.WriteLine($"[{game.TimeText.text}] end | shown: {scene.Shown()}");
Console.WriteLine($"TotalCoinsEarned {PlayerPrefs.GetInt("TotalCoinsEarned")}, UnLocked {PlayerPrefs.GetInt("UnLocked")}");
