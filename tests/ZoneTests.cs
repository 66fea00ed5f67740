/*
 * Tests level zones inside a built GamePlay scene: bus damage, falling stones, parking zones, the
 * bus stop cutscene, multi-parking vehicle switching, passenger pickup and drop, and the stone
 * counter task. Each test calls `Build`, adds or tweaks objects before `Play` loads the scene,
 * then drives triggers with `GamePlayScene.Contact` or `Park` and advances time with
 * `GamePlayScene.Run` or `Engine.Frame`. It checks fill amounts, dialogues, active flags and log
 * counts. The helper methods use `scene`, so they must run after `Build`.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;
using Xunit;

public class ZoneTests : SceneTest
{
    /// <summary>
    /// A person with an Animation and a disabled `AutoMoveAndRotate`, so a test can see the zone
    /// start the walk and enable the mover.
    /// </summary>
    GameObject Walker(string name, GameObject parent)
    {
        GameObject walker = scene.Make(name, parent);
        walker.AddComponent<Collider>();
        walker.AddComponent<Animation>();
        walker.AddComponent<AutoMoveAndRotate>().enabled = false;
        return walker;
    }

    /// <summary>
    /// The cutscene camera starts inactive with its Camera disabled, so a test can see the zone
    /// turn both on.
    /// </summary>
    GameObject Cam()
    {
        GameObject cam = scene.Make("AnimatedCam", scene.root);
        cam.SetActive(false);
        cam.AddComponent<Camera>().enabled = false;
        cam.AddComponent<Animator>();
        return cam;
    }

    [Fact]
    public void Damage_EachTrafficHitCostsHealthAndFailsAtZeroOnEveryHit()
    {
        Build(1);
        // Both values are set before `Play` loads the scene.
        scene.Vehicle(1).GetComponent<BusDamageManager>().Health = 50;
        scene.Vehicle(1).GetComponent<BusDamageManager>().damagePower = 15;
        Play();
        GameObject vehicle = scene.Vehicle(1), car = Thing("Car", "Traffic");
        Image bar = vehicle.GetComponent<BusDamageManager>().fillingImage;
        GamePlayScene.Contact("OnTriggerEnter", vehicle, car);
        GamePlayScene.Contact("OnTriggerEnter", vehicle, Thing("Wall"));
        // Only the Traffic hit counts, so health goes from 50 to 35, and 35 / 50 = 0.7; the wall
        // hit changes nothing.
        Assert.Equal(0.7f, bar.fillAmount, 4);
        // Health falls to 20, 5, -10 and -25; the last two hits are at or below zero, and each one
        // logs a failure, which gives two "  failed" lines.
        for (int hit = 0; hit < 4; hit++)
        {
            GamePlayScene.Contact("OnTriggerEnter", vehicle, car);
        }
        Assert.True(game.LevelFailDialogue.activeSelf);
        Assert.Equal(2, Count("  failed"));
    }

    [Fact]
    public void Damage_TouchedStoneFallsAndIsGoneTwoSecondsLater()
    {
        Build(1);
        Play();
        GameObject stone = Thing("Stone", "Stone");
        Rigidbody body = stone.AddComponent<Rigidbody>();
        body.isKinematic = true;
        GamePlayScene.Contact("OnTriggerEnter", scene.Vehicle(1), stone);
        // Touching the stone turns it from kinematic into a falling body.
        Assert.True(body.useGravity && !body.isKinematic);
        // At 1.9 s the stone is still there; by 2.1 s it is gone.
        GamePlayScene.Run(1.9f);
        Assert.NotNull(GameObject.Find("Stone"));
        GamePlayScene.Run(0.2f);
        Assert.Null(GameObject.Find("Stone"));
    }

    [Fact]
    public void ParkingLevel_FillsInOneStayAndCompletesOnce()
    {
        int parked = 0;
        // `OnObjectParked` is static, so the handler is removed again before the final check.
        ParkingScript.ObjectParked count = () => parked++;
        ParkingScript.OnObjectParked += count;
        Build(1);
        Play();
        GameObject zone = scene.Goal(1), vehicle = scene.Vehicle(1);
        Image bar = zone.GetComponent<ParkingScript>().ParkingImage;
        // Forty-nine stays of 0.02 s each fill the bar to 0.98.
        Park(zone, vehicle, 49);
        // A stay from an object that is not the vehicle adds nothing.
        GamePlayScene.Contact("OnTriggerStay", Thing("Rock"), zone);
        Assert.Equal(0.98f, bar.fillAmount, 4);
        GamePlayScene.Contact("OnTriggerExit", vehicle, zone);
        Assert.Equal(0, bar.fillAmount);
        // Re-entering after ten stays also resets the bar to zero.
        Park(zone, vehicle, 10);
        GamePlayScene.Contact("OnTriggerEnter", vehicle, zone);
        Assert.Equal(0, bar.fillAmount);
        // Fifty-one stays fill the bar, and the vehicle is frozen as kinematic.
        Park(zone, vehicle, 51);
        Assert.True(vehicle.GetComponent<Rigidbody>().isKinematic);
        // The complete dialogue is not up 0.7 s after filling.
        GamePlayScene.Run(0.7f);
        Assert.False(game.LevelCompleteDialogue.activeSelf);
        GamePlayScene.Run(0.2f);
        // Parking again must not raise the event a second time, so `parked` stays 1.
        Park(zone, vehicle, 60);
        Assert.True(game.LevelCompleteDialogue.activeSelf);
        ParkingScript.OnObjectParked -= count;
        Assert.Equal(1, parked);
    }

    [Fact]
    public void BusStop_PlaysTheCutsceneLetsPeopleOutAndHandsControlBack()
    {
        Build(1);
        // A ParkingScript zone named BusStop in level 1 for vehicle 1, which the test gives
        // cutscene parts before `Play`.
        ParkingScript stop = scene.Zone("BusStop", scene.Level(1), scene.Vehicle(1));
        stop.animatedCam = Cam();
        stop.animatedBus = scene.Make("AnimatedBus", scene.root);
        stop.animatedBus.AddComponent<Animation>();
        stop.doorSound = stop.gameObject.AddComponent<AudioSource>();
        stop.NextPoint = scene.Make("NextStop", scene.root);
        stop.people = scene.Make("People", scene.root);
        Animation first = Walker("Person0", stop.people).GetComponent<Animation>(), second = Walker("Person1", stop.people).GetComponent<Animation>();
        stop.rotaionOfBus = new Vector3(0, 90, 0);
        Play();
        GameObject vehicle = scene.Vehicle(1);
        // The starting rotation is kept, so the test can check that it is restored when the stop
        // ends.
        Vector3 rotation = vehicle.transform.eulerAngles;
        Assert.False(stop.NextPoint.activeSelf);
        // Filling the stop starts the cutscene: the camera turns on, `CamAnim` is set and the bus
        // turns to `rotaionOfBus`.
        Park(stop.gameObject, vehicle, 51);
        Animator cam = stop.animatedCam.GetComponent<Animator>();
        Assert.True(stop.animatedCam.activeSelf && cam.GetBool("CamAnim") && stop.animatedCam.GetComponent<Camera>().enabled);
        Assert.Equal(new Vector3(0, 90, 0), vehicle.transform.eulerAngles);
        // After 1.5 s the door sound and `DoorOpen` play.
        GamePlayScene.Run(1.5f);
        Assert.True(stop.doorSound.isPlaying && stop.animatedBus.GetComponent<Animation>().IsPlaying("DoorOpen"));
        // At 3.5 s the camera bool is cleared, and the people have not started yet.
        GamePlayScene.Run(2);
        Assert.False(cam.GetBool("CamAnim"));
        Assert.False(first.IsPlaying("walk"));
        // At 5.5 s the first person walks with its mover enabled, while the second waits one more
        // second.
        GamePlayScene.Run(2);
        Assert.True(first.IsPlaying("walk") && first.gameObject.GetComponent<AutoMoveAndRotate>().enabled);
        Assert.False(second.IsPlaying("walk"));
        GamePlayScene.Run(1);
        Assert.True(second.IsPlaying("walk"));
        Assert.True(vehicle.GetComponent<Rigidbody>().isKinematic);
        // At 9.5 s the door closes, the rotation is restored, the vehicle is free, the camera and
        // the stop are inactive, and the next point shows.
        GamePlayScene.Run(3);
        Assert.True(stop.animatedBus.GetComponent<Animation>().IsPlaying("DoorClose"));
        Assert.Equal(rotation, vehicle.transform.eulerAngles);
        Assert.False(vehicle.GetComponent<Rigidbody>().isKinematic || stop.animatedCam.activeSelf || stop.gameObject.activeSelf);
        Assert.True(stop.NextPoint.activeSelf);
    }

    ParkingScript MultiParking()
    {
        Build(1);
        ParkingScript zone = scene.Zone("MultiParking", scene.Level(1), scene.Vehicle(1));
        zone.isMultiParking = true;
        // `nextCarIndex` 2 picks vehicle 2 as the one switched in.
        zone.nextCarIndex = 2;
        zone.NextPoint = scene.Make("NextZone", scene.root);
        Play();
        return zone;
    }

    [Fact]
    public void MultiParking_ShowsTheNextZoneAndFreezesTheVehicle()
    {
        ParkingScript zone = MultiParking();
        // One stay already freezes the vehicle, but the next zone only shows once the bar is full.
        Park(zone.gameObject, scene.Vehicle(1), 1);
        Assert.True(scene.Vehicle(1).GetComponent<Rigidbody>().isKinematic);
        Assert.False(zone.NextPoint.activeSelf);
        Park(zone.gameObject, scene.Vehicle(1), 51);
        Assert.True(zone.NextPoint.activeSelf);
        Assert.True(scene.Vehicle(2).activeSelf);
    }

    [Fact]
    public void SwitchVehicle_ActivatesOnlyTheNextVehicleAtTheSpawnPoint()
    {
        ParkingScript zone = MultiParking();
        Park(zone.gameObject, scene.Vehicle(1), 51);
        GameObject next = scene.Vehicle(2);
        // Only vehicle 2 is active; vehicles 1 and 3 are not.
        Assert.Equal((false, true, false), (scene.Vehicle(1).activeSelf, next.activeSelf, scene.Vehicle(3).activeSelf));
        // The new vehicle is placed at the first child of `spwanPoints`, and the camera and
        // `currentPlayer` follow it.
        Assert.Equal(game.spwanPoints.transform.GetChild(0).position, next.transform.position);
        Assert.Same(next.transform, game.mainCamera.playerCar);
        Assert.Same(next, game.currentPlayer);
    }

    PassengerManager Passengers(int pickups)
    {
        PassengerManager manager = scene.Make("PassengerManager", scene.root).AddComponent<PassengerManager>();
        // Two dummy seats, both hidden at first.
        manager.DummyPerson = new[] { scene.Make("Dummy0", scene.root), scene.Make("Dummy1", scene.root) };
        foreach (GameObject dummy in manager.DummyPerson)
        {
            dummy.SetActive(false);
        }
        for (int i = 0; i < pickups; i++)
        {
            // Each pickup is a walker under level 1 that has a `DestroyPassenger`.
            Walker("Pickup" + i, scene.Level(1)).AddComponent<DestroyPassenger>();
        }
        return manager;
    }

    void PickUpAll(int pickups)
    {
        for (int i = 0; i < pickups; i++)
        {
            // One stay per pickup, with a physics step between them.
            GamePlayScene.Contact("OnTriggerStay", scene.Vehicle(1), GameObject.Find("Pickup" + i));
            Engine.Frame(0.02f);
        }
    }

    [Fact]
    public void PickUp_StoresAHiddenCopyAndShowsADummyUpToTheSeats()
    {
        Build(1);
        PassengerManager manager = Passengers(3);
        Play();
        PickUpAll(3);
        Assert.Equal(3, manager.passengers.Count);
        Assert.All(manager.passengers, p => Assert.False(p.activeSelf));
        // The `??` chain gives null only if all three pickups are gone.
        Assert.Null(GameObject.Find("Pickup0") ?? GameObject.Find("Pickup1") ?? GameObject.Find("Pickup2"));
        // Three pickups but only two dummies, so both seats show.
        Assert.All(manager.DummyPerson, d => Assert.True(d.activeSelf));
    }

    [Theory]
    [InlineData(3, 2, 2)]
    [InlineData(1, 2, 1)]
    public void Drop_EachPassengerWalksToItsPointThenTheLevelCompletes(int pickups, int points, int walking)
    {
        Build(1);
        PassengerManager manager = Passengers(pickups);
        DropPassengers drop = scene.Make("DropZone", scene.Level(1)).AddComponent<DropPassengers>();
        drop.gameObject.AddComponent<Collider>();
        drop.ParkingImage = scene.Make("DropBar", scene.hud).AddComponent<Image>();
        drop.parkingFBX = scene.Make("DropMarker", drop.gameObject);
        drop.animatedCam = Cam();
        drop.animatedBus = scene.Make("AnimatedBus", scene.root);
        drop.animatedBus.AddComponent<Animation>();
        drop.doorSound = drop.gameObject.AddComponent<AudioSource>();
        drop.player = scene.Vehicle(1);
        drop.gameplay = game;
        drop.passengerManager = manager;
        drop.DestinationPoints = new GameObject[points];
        for (int i = 0; i < points; i++)
        {
            drop.DestinationPoints[i] = scene.Make("Point" + i, scene.root);
            // The points sit at x 100, y 3 and z 100 + i.
            drop.DestinationPoints[i].transform.position = new Vector3(100, 3, 100 + i);
        }
        Play();
        PickUpAll(pickups);
        scene.Vehicle(1).transform.position = new Vector3(100, 5, 0);
        Park(drop.gameObject, scene.Vehicle(1), 51);
        Assert.True(drop.animatedCam.activeSelf && scene.Vehicle(1).GetComponent<Rigidbody>().isKinematic);
        // After 4.5 s the door is open, but the first passenger is still hidden.
        GamePlayScene.Run(4.5f);
        Assert.True(drop.animatedBus.GetComponent<Animation>().IsPlaying("DoorOpen"));
        Assert.False(manager.passengers[0].activeSelf);
        GamePlayScene.Run(1);
        GameObject first = manager.passengers[0];
        Assert.True(first.activeSelf && first.GetComponent<Animation>().IsPlaying("walk"));
        // The passenger takes the point's y of 3, not the vehicle's 5.
        Assert.Equal((100f, 3f), (first.transform.position.x, first.transform.position.y));
        Assert.Same(drop.DestinationPoints[0].transform, first.GetComponent<AutoMoveAndRotate>().target);
        Assert.False(game.LevelCompleteDialogue.activeSelf);
        GamePlayScene.Run(2);
        // At 7.5 s the count of visible passengers equals `walking`, and at 8.5 s the level
        // completes.
        Assert.Equal(walking, manager.passengers.FindAll(p => p.activeSelf).Count);
        GamePlayScene.Run(1);
        Assert.True(game.LevelCompleteDialogue.activeSelf);
    }

    [Fact]
    public void Stones_CounterFollowsTheStonesClearedAndCompletesOnce()
    {
        int raised = 0;
        StonesCounterScript.StoneTaskCompleted count = () => raised++;
        StonesCounterScript.onStoneTaskCompleted += count;
        // Level 3 uses vehicle 2, and its goal holds five stones.
        Build(3);
        Play();
        GameObject stones = scene.Goal(3);
        List<GameObject> all = new List<GameObject>();
        for (int i = 0; i < stones.transform.childCount; i++)
        {
            all.Add(stones.transform.GetChild(i).gameObject);
        }
        Text text = GameObject.Find("StonesCounterText").GetComponent<Text>();
        Assert.Equal("0 / 5", text.text);
        GamePlayScene.Contact("OnTriggerEnter", scene.Vehicle(2), all[0]);
        // The counter is checked after 2.1 s, past the two-second delay the stone test shows for a
        // touched stone; the bar reads 1 / 5 = 0.2.
        GamePlayScene.Run(2.1f);
        Assert.Equal("1 / 5", text.text);
        Assert.Equal(0.2f, GameObject.Find("StoneBar").GetComponent<Image>().fillAmount, 4);
        all.GetRange(1, 4).ForEach(stone => GamePlayScene.Contact("OnTriggerEnter", scene.Vehicle(2), stone));
        GamePlayScene.Run(3);
        // The static handler is removed before the assertions, so a failing check cannot leave it
        // attached.
        StonesCounterScript.onStoneTaskCompleted -= count;
        Assert.Equal("5 / 5", text.text);
        Assert.Equal(1, raised);
        Assert.True(game.LevelCompleteDialogue.activeSelf);
    }
}
