/*
 * Tests three parts on their own, with no GamePlay scene built: the turn indicators on the car
 * controller, a traffic sensor that pauses a spline mover, and the water displacement keywords
 * with mesh write-back. Each test builds bare GameObjects and drives them through direct calls,
 * `GamePlayScene.Contact` trigger messages and `Engine.Frame` steps, then checks component state.
 */
using SWS;
using UnityEngine;
using UnityStandardAssets.Water;
using Xunit;

public class PartsTests : SceneTest
{
    [Fact]
    public void Indicators_OnFollowsThePressOffTogglesAndTheOtherSideClears()
    {
        GameObject car = new GameObject("Car");
        RCC_CarControllerV3 controller = car.AddComponent<RCC_CarControllerV3>();
        IndicatorScript indicators = car.AddComponent<IndicatorScript>();
        indicators.carController = controller;
        // Both off flags start true, so the first press is measured from an all-off state.
        controller.leftIndicatorOff = controller.rightIndicatorOff = true;
        indicators.LeftIndicator(true);
        Assert.Equal((true, false), (controller.leftIndicatorOn, controller.leftIndicatorOff));
        // A second press with true keeps the on flag set but flips the off flag to true.
        indicators.LeftIndicator(true);
        Assert.Equal((true, true), (controller.leftIndicatorOn, controller.leftIndicatorOff));
        indicators.LeftIndicator(true);
        // Turning on the right side clears the left on flag; the right off flag ends up false.
        indicators.RightIndicator(true);
        Assert.Equal((false, true, false), (controller.leftIndicatorOn, controller.rightIndicatorOn, controller.rightIndicatorOff));
        indicators.LeftIndicator(true);
        Assert.Equal((true, false, false), (controller.leftIndicatorOn, controller.leftIndicatorOff, controller.rightIndicatorOn));
        // Passing false leaves both on flags and the right off flag false.
        indicators.RightIndicator(false);
        Assert.Equal((false, false, false), (controller.leftIndicatorOn, controller.rightIndicatorOn, controller.rightIndicatorOff));
    }

    [Fact]
    public void TrafficSensor_PausesThePathWhilePlayerOrTrafficIsInside()
    {
        GameObject car = new GameObject("TrafficCar"), sensor = new GameObject("Sensor");
        // The car stays inactive until the sensor child and its components exist, so everything is
        // activated together.
        car.SetActive(false);
        car.AddComponent<splineMove>();
        sensor.transform.parent = car.transform;
        sensor.AddComponent<Collider>();
        sensor.AddComponent<TrafficHandlerScript>();
        car.SetActive(true);
        // One frame of the spline mover moves the car forward along z, which gives the baseline
        // for the pauses below.
        Engine.Frame(1);
        float z = car.transform.position.z;
        Assert.True(z > 0);
        // Both the Player tag and the Traffic tag are expected to pause the car.
        foreach (GameObject other in new[] { SceneTest.Thing("Player", "Player"), SceneTest.Thing("Other", "Traffic") })
        {
            GamePlayScene.Contact("OnTriggerEnter", sensor, other);
            // An untagged object entering has to leave the pause unchanged.
            GamePlayScene.Contact("OnTriggerEnter", sensor, SceneTest.Thing("Rock"));
            Engine.Frame(1);
            Assert.Equal(z, car.transform.position.z);
            GamePlayScene.Contact("OnTriggerExit", sensor, other);
            Engine.Frame(1);
            Assert.True(car.transform.position.z > z);
            // The new position becomes the baseline for the next intruder.
            z = car.transform.position.z;
        }
    }

    [Fact]
    public void Water_DisplaceSetsTheGlobalKeywordsAndMeshContainerWritesBack()
    {
        GameObject water = new GameObject("Water");
        water.SetActive(false);
        water.AddComponent<WaterBase>();
        Displace displace = water.AddComponent<GerstnerDisplace>();
        water.SetActive(true);
        // Enabling the displacement turns the global ON keyword on and the OFF keyword off;
        // disabling it swaps them.
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON") && !Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF"));
        displace.enabled = false;
        Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_OFF") && !Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));

        Mesh mesh = new Mesh { vertices = new Vector3[1], normals = new Vector3[1] };
        MeshContainer container = new MeshContainer(mesh);
        container.vertices[0] = new Vector3(1, 2, 3);
        container.normals[0] = new Vector3(0, 1, 0);
        // Writes to the container's arrays do not reach the mesh until `Update` copies them back.
        Assert.Equal(new Vector3(), mesh.vertices[0]);
        container.Update();
        Assert.Equal((new Vector3(1, 2, 3), new Vector3(0, 1, 0)), (mesh.vertices[0], mesh.normals[0]));
    }
}
