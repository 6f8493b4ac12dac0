/*
 * Tests the truck scene: Play saves a layout number and opens GamePlay, and Park sets the static
 * isParked flag and runs 0.2 s so the scene hands control on. Layouts differ in what is driven
 * first, the truck or a spawned car, and in how many cars wait on the decks, so each test parks
 * repeatedly and checks who is driven and which parking zone is shown. The static flags
 * levelCompleted and levelFailed drive the win and fail panels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TruckTests : SceneTest
{
    static GamePlay Play(int layout)
    {
        PlayerPrefs.SetInt("CurrentLevel", layout);
        Open("GamePlay");
        return Find<GamePlay>();
    }

    static void Park()
    {
        GamePlay.isParked = true;
        Engine.Run(0.2f);
    }

    /// <summary>
    /// Position of a named child of a layout, with layouts counted from 1.
    /// </summary>
    static Vector3 Spot(GamePlay play, int layout, string name) => play.Levels[layout - 1].transform.FindChild(name).position;
    static bool Shown(GamePlay play, int layout, string zone) => play.Levels[layout - 1].transform.FindChild(zone).gameObject.activeSelf;
    static int[] ShownIndexes(GameObject[] objects) => Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();

    /// <summary>
    /// A car counts as driven when the camera and minimap follow it, its controller is on and its
    /// body is not kinematic.
    /// </summary>
    static void AssertDriven(GamePlay play, RCC_CarControllerV3 car)
    {
        Assert.Equal(car.transform, play.cam.playerCar);
        Assert.Equal(car.gameObject, Find<bl_MiniMap>().m_Target);
        Assert.True(car.enabled);
        Assert.False(car.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void LayoutSetupPlacesTruckCarsCameraAndDeck()
    {
        GamePlay play = Play(1);
        Assert.Equal(new[] { 0 }, ShownIndexes(play.Levels));
        Assert.Equal(Spot(play, 1, "PTruck"), play.truck.position);
        // Layout 1 spawns two cars as clones at the layout's spots, drives the first one and keeps
        // the truck frozen.
        Assert.Equal("Car0(Clone)", play.car1.name);
        Assert.Equal(Spot(play, 1, "Car1"), play.car1.transform.position);
        Assert.Equal("Car1(Clone)", play.car2.name);
        Assert.Equal(Spot(play, 1, "Car2"), play.car2.transform.position);
        AssertDriven(play, play.car1);
        Assert.Empty(ShownIndexes(play.loadedCars));
        Assert.Equal(new[] { 0 }, ShownIndexes(play.truckColliders));
        Assert.Equal(RigidbodyConstraints.FreezeAll, play.truck.GetComponent<Rigidbody>().constraints);

        // Layout 3 drives the truck itself with all four deck cars shown and spawns no clones.
        play = Play(3);
        Assert.Equal(new[] { 2 }, ShownIndexes(play.Levels));
        // Layout 3 takes the truck's spot from layout 2, as the code reads it.
        Assert.Equal(Spot(play, 2, "PTruck"), play.truck.position);
        Assert.Equal(play.truck, play.cam.playerCar);
        Assert.True(play.truck.GetComponent<RCC_CarControllerV3>().enabled);
        Assert.Equal(new[] { 0, 1, 2, 3 }, ShownIndexes(play.loadedCars));
        Assert.Empty(ShownIndexes(play.truckColliders));
        Assert.DoesNotContain(Engine.Objects, g => g.name.EndsWith("(Clone)"));

        // A layout past the range is replaced by one from 5 to 11, and that one is the layout
        // shown.
        play = Play(15);
        Assert.InRange(play.curLevel, 5, 11);
        Assert.Equal(new[] { play.curLevel - 1 }, ShownIndexes(play.Levels));

        // With no saved layout nothing is shown and the camera follows nothing.
        PlayerPrefs.DeleteAll();
        Open("GamePlay");
        Assert.Empty(ShownIndexes(Find<GamePlay>().Levels));
        Assert.Null(Find<RCC_Camera>().playerCar);
    }

    [Fact]
    public void LayoutOneHandsOverToTheSecondCar()
    {
        GamePlay play = Play(1);
        Park();
        Assert.Equal(new[] { 0 }, ShownIndexes(play.loadedCars));
        // The next parking zone checked sits under layout 6 even though layout 1 is playing.
        Assert.True(Shown(play, 6, "parking1"));
        AssertDriven(play, play.car2);
        Assert.Contains(1, ShownIndexes(play.truckColliders));
        // With the camera parented to the truck and isCameraChanged set, the second park loads
        // car2 and detaches the camera.
        play.cam.transform.parent = play.truck;
        GamePlay.isCameraChanged = true;
        Park();
        Assert.Equal(new[] { 0, 1 }, ShownIndexes(play.loadedCars));
        Assert.Null(play.cam.transform.parent);
    }

    [Fact]
    public void LayoutSevenSpawnsDeckCarsAfterTheTruckParks()
    {
        GamePlay play = Play(7);
        Assert.Equal(play.truck, play.cam.playerCar);
        Assert.Equal(RigidbodyConstraints.None, play.truck.GetComponent<Rigidbody>().constraints);
        // Once the truck parks, car1 is a Car3 clone at deck slot 3 and car2 sits disabled on the
        // top floor.
        Park();
        Assert.Equal("Car3(Clone)", play.car1.name);
        Assert.Equal(play.loadedCars[3].transform.position, play.car1.transform.position);
        Assert.Equal(play.floorTop, play.car2.transform.parent);
        Assert.False(play.car2.enabled);
        Assert.Equal(new[] { 0, 1 }, ShownIndexes(play.loadedCars));
        Assert.True(Shown(play, 7, "parking1") && !Shown(play, 7, "parking"));
        AssertDriven(play, play.car1);
        // The second park hands over to car2, taking it off the deck and unfreezing it.
        Park();
        AssertDriven(play, play.car2);
        Assert.Null(play.car2.transform.parent);
        Assert.Equal(RigidbodyConstraints.None, play.car2.GetComponent<Rigidbody>().constraints);
        Assert.True(Shown(play, 7, "parking2") && !Shown(play, 7, "parking1"));
    }

    [Fact]
    public void LayoutTenHandsOverThreeCarsAndTheDecks()
    {
        GamePlay play = Play(10);
        AssertDriven(play, play.car1);
        Assert.Equal(play.floorMiddle, play.car2.transform.parent);
        // StopAnimation here shows the middle deck's animation.
        play.StopAnimation();
        Assert.True(play.animMiddle.activeSelf);
        Park();
        AssertDriven(play, play.car2);
        Assert.Null(play.car2.transform.parent);
        Assert.True(Shown(play, 10, "Parking2") && !Shown(play, 10, "Parking1"));
        Park();
        AssertDriven(play, play.car3);
        Assert.True(Shown(play, 10, "Parking3") && !Shown(play, 10, "Parking2"));
        // The animator is switched off first so the third park is seen to switch it back on.
        play.animTop.GetComponent<Animator>().enabled = false;
        Park();
        Assert.Null(play.car4.transform.parent);
        Assert.True(play.animTop.GetComponent<Animator>().enabled);
        // Now StopAnimation hides the top animation and keeps the middle one shown.
        play.StopAnimation();
        Assert.False(play.animTop.activeSelf);
        Assert.True(play.animMiddle.activeSelf);
    }

    [Fact]
    public void WinAndFailPanelsShowTwoScaledSecondsLater()
    {
        GamePlay play = Play(3);
        // At time scale 0.5 a 2 s scaled delay takes 4 real seconds, so each panel is hidden at
        // 3.8 s and shown by 4.2 s.
        Time.timeScale = 0.5f;
        GamePlay.levelCompleted = true;
        Engine.Run(3.8f);
        Assert.False(play.success.activeSelf);
        Engine.Run(0.4f);
        Assert.True(play.success.activeSelf);
        GamePlay.levelFailed = true;
        Engine.Run(3.8f);
        Assert.False(play.fail.activeSelf);
        Engine.Run(0.4f);
        Assert.True(play.fail.activeSelf);
    }

    [Fact]
    public void InLevelButtonsAndSteeringFlag()
    {
        GamePlay play = Play(3);
        // Layout 3 sets the steering flag for all cars; layout 1 clears it.
        Assert.True(GamePlay.ApplySteeringToAll);
        play.Pause();
        Assert.True(play.pause.activeSelf);
        play.Resume();
        Assert.False(play.pause.activeSelf);
        play.Rate();
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.cargogame", Application.openedURL);
        // Restart reloads GamePlay within 0.2 s; the old component is destroyed and so tests
        // false, and the new one keeps layout 3.
        play.Restart();
        Engine.Run(0.2f);
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.False(play);
        play = Find<GamePlay>();
        Assert.Equal(3, play.curLevel);

        play = Play(1);
        Assert.False(GamePlay.ApplySteeringToAll);
        play.Home();
        Engine.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
