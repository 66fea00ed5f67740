using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The GamePlay scene as the scene file holds it, built in code. Everything stays under an
/// inactive root until Load, so each script wakes with its fields set.
/// </summary>
public class GamePlayScene
{
    public GameObject root = new GameObject("GamePlay");
    public GameObject hud;
    public GamePlayScript game;
    public AudioSource horn;
    public Image fade;

    public GamePlayScene()
    {
        root.SetActive(false);
        hud = Make("Canvas", root);
        game = Make("GamePlayManager", root).AddComponent<GamePlayScript>();
        game.players = Make("Players", root);
        Image health = Make("HealthBar", hud).AddComponent<Image>();
        for (int i = 1; i <= 3; i++)
        {
            GameObject vehicle = Make("Vehicle" + i, game.players);
            vehicle.SetActive(false);
            vehicle.tag = "Player";
            vehicle.AddComponent<Rigidbody>();
            vehicle.AddComponent<Collider>();
            vehicle.AddComponent<RCC_CarControllerV3>();
            vehicle.AddComponent<BusDamageManager>().fillingImage = health;
        }
        game.mainCamera = Make("RCC_Car Camera", root).AddComponent<RCC_Camera>();
        game.TimeText = Make("TimeText", hud).AddComponent<Text>();
        game.ObjectiveText = Make("ObjectiveText", hud).AddComponent<Text>();
        game.TotalCoinsText = Make("TotalCoinsText", hud).AddComponent<Text>();
        game.ObjectiveDialogue = Make("ObjectiveDialogue", hud);
        game.GamePlayControls = Make("GamePlayControls", hud);
        game.LevelFailDialogue = Make("LevelFailDialogue", hud);
        game.LevelCompleteDialogue = Make("LevelCompleteDialogue", hud);
        game.RateUs = Make("RateUs", hud);
        game.PauseDialogue = Make("PauseDialogue", hud);
        game.SettingDialogue = Make("SettingDialogue", hud);
        game.train = Make("Train", root);
        game.traincamera = Make("TrainCamera", root);
        game.tunnel = Make("Tunnel", root);
        foreach (GameObject shown in new[] { game.ObjectiveDialogue, game.LevelFailDialogue, game.LevelCompleteDialogue, game.RateUs, game.PauseDialogue, game.SettingDialogue, game.train, game.traincamera, game.tunnel })
        {
            shown.SetActive(false);
        }
        foreach (string name in new[] { "RoadToBuild", "RoadToConstruct", "TrainPath", "camera", "horn", "Info", "Gas", "Brake", "Left", "Right" })
        {
            Make(name, name.StartsWith("Road") || name == "TrainPath" ? root : hud);
        }
        Image stoneBar = Make("StoneBar", hud).AddComponent<Image>();
        Text stonesText = Make("StonesCounterText", hud).AddComponent<Text>();
        fade = Make("Fader", hud).AddComponent<Image>();
        fade.gameObject.AddComponent<Fader>().fadeImage = fade;
        horn = Make("HornSound", root).AddComponent<AudioSource>();
        Make("SoundManager", root).AddComponent<SoundManager>().sounds = new[] { horn };

        // Spawn points and level roots in level order; each level holds its goal as first child.
        game.spwanPoints = Make("SpawnPoints", root);
        game.levels = Make("Levels", root);
        for (int level = 1; level <= 7; level++)
        {
            Transform spawn = Make("Spawn" + level, game.spwanPoints).transform;
            spawn.position = new Vector3(level * 100, 0, 0);
            spawn.eulerAngles = new Vector3(0, level * 10, 0);
            GameObject levelRoot = Make("Level" + level, game.levels);
            levelRoot.SetActive(false);
            if (level == 3)
            {
                GameObject stones = Make("Stones", levelRoot);
                for (int i = 0; i < 5; i++)
                {
                    GameObject stone = Make("Stone" + i, stones);
                    stone.tag = "Stone";
                    stone.transform.position = spawn.position + new Vector3(i * 3, 0, 20);
                    stone.AddComponent<Rigidbody>().isKinematic = true;
                    stone.AddComponent<Collider>();
                }
                StonesCounterScript counter = stones.AddComponent<StonesCounterScript>();
                counter.stones = stones;
                counter.StoneBar = stoneBar;
                counter.StonesCounterText = stonesText;
            }
            else
            {
                ParkingScript zone = Zone("ParkingZone", levelRoot, Vehicle(GameConstants.vehicleNumber[level - 1]));
                zone.transform.position = spawn.position + new Vector3(0, 0, 50);
                zone.isParkingLevel = true;
            }
        }
    }

    public void Load()
    {
        root.SetActive(true);
    }

    public GameObject Make(string name, GameObject parent)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent.transform;
        return made;
    }

    public GameObject Vehicle(int number) => game.players.transform.GetChild(number - 1).gameObject;
    public GameObject Level(int number) => game.levels.transform.GetChild(number - 1).gameObject;
    public GameObject Goal(int level) => Level(level).transform.GetChild(0).gameObject;

    /// <summary>
    /// A parking zone for player with its bar and marker; the caller sets its mode.
    /// </summary>
    public ParkingScript Zone(string name, GameObject parent, GameObject player)
    {
        ParkingScript zone = Make(name, parent).AddComponent<ParkingScript>();
        zone.gameObject.AddComponent<Collider>();
        zone.ParkingImage = Make("ParkingBar", hud).AddComponent<Image>();
        zone.parkingFBX = Make("ParkingMarker", zone.gameObject);
        zone.player = player;
        zone.hideObjects = new GameObject[0];
        zone.showObjects = new GameObject[0];
        return zone;
    }

    /// <summary>
    /// A physics contact as the physics engine reports it: the message goes to both objects.
    /// </summary>
    public static void Contact(string message, GameObject a, GameObject b)
    {
        a.SendMessage(message, b.GetComponent<Collider>());
        b.SendMessage(message, a.GetComponent<Collider>());
    }

    /// <summary>
    /// Runs frames of one 0.02 s physics step each.
    /// </summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }

    public string Shown() => string.Join(", ", new[] { game.ObjectiveDialogue, game.GamePlayControls, game.PauseDialogue, game.SettingDialogue, game.LevelFailDialogue, game.LevelCompleteDialogue, game.RateUs }.Where(d => d.activeInHierarchy).Select(d => d.name));
}
