/*
 * Holds the static level state and the per-level tables shared across scenes. Each table is read
 * at currentLevelNumber - 1, so level 3 uses vehicle 2, 330 seconds and the third objective.
 */
using UnityEngine;

public class GameConstants 
{
    /// <summary>
    /// Level numbers are 1-based, as every table lookup subtracts one.
    /// </summary>
    public static int currentLevelNumber = 6;

    public static int currentPlayerNumber = 1;

    public static int currentTextureNumber = 1;
    
    // Total levels are 7
    public static int[] vehicleNumber = { 1, 1, 2, 3, 3, 3, 3};
    /// <summary>
    /// Seconds of countdown per level.
    /// </summary>
    public static float[] timeLevelVise = {100,180,330,100, 120, 120, 120, 120, 120, 120 };
    public static string[] ObjectiveStrings = { 
        "Drive the Driller to destination.",
        "Dig the whole tunnel using driller machinery,  Its a hard nut to crack." ,
        "Clear tunnel from stones using bulldozer.",
        "Drive Scraper to the tunnel." ,
        "Build the road and pour concrete on the road" ,
        "Build the road by compacting using Road Roller" ,
        "Build the railway tracks using road roller ",
        "You are running out of time. Kill the mobs in time. ",
        "Hit the cars destroying innocent people in city. ",
        "Stop the terrorist going to shot in different areas of city. " 
        };
}
