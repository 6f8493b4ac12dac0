/*
 * Tests the bus scene by saving prefs, opening the scene, then advancing time with Engine.Run or
 * Engine.Frame and firing trigger contacts with Program.Trigger, checking controller fields after
 * each step. Every test calls Play first, because that is what fills game and bus from the freshly
 * opened scene. Timed checks come in pairs: one just before the moment an event is due and one
 * just after, so each delay is pinned to a window of a few tenths of a second.
 */
using System;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class BusTests : SceneTest
{
    GameController game;
    BsController bus;

    /// <summary>
    /// The level and a total score of 300 are saved before opening so the scene reads them at
    /// start; that 300 is what the menu and fail texts later show.
    /// </summary>
    void Play(int level)
    {
        PlayerPrefs.SetInt("CurrentLevelNumber", level);
        PlayerPrefs.SetInt("TotalScore", 300);
        Open("Bus");
        game = Find<GameController>();
        bus = Find<BsController>();
    }

    /// <summary>
    /// Returns the indexes of the active objects in order, so a one-element result means exactly
    /// one is shown; if only the second of three is active the result is [1].
    /// </summary>
    static int[] ShownIndexes(GameObject[] objects) => Enumerable.Range(0, objects.Length).Where(i => objects[i].activeSelf).ToArray();

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    public void LevelStartSetsUpThatLevel(int level)
    {
        Play(level);
        // Levels are counted from 1 while the arrays start at 0, hence level - 1.
        Assert.Equal(bus._busPos[level - 1].transform.position, bus.transform.position);
        Assert.Equal(new[] { level - 1 }, ShownIndexes(game._Levels));
        Assert.Equal(new[] { level - 1 }, ShownIndexes(game._Child_Celebrating));
        Assert.Equal(TimeSpan.FromSeconds(game.mytime[level - 1]).ToString(@"mm\:ss"), game.timeText.text);
        Assert.Equal("300", game.scoreMenu.text);
        // Exactly one of the 13 texts is enabled, and it is picked by the level itself rather than
        // level - 1.
        Assert.Equal(new[] { level }, Enumerable.Range(0, 13).Where(i => game.AlignText[i].enabled));
        string hint = "Level " + level + ": pick them up";
        // Right after start only the first letter of the hint is typed; the full text is in place
        // by 6.8 seconds.
        Assert.Equal(hint.Substring(0, 1), game.AlignText[level].text);
        // The hint window is up at 6.8 s and gone by 7.2 s.
        Engine.Run(6.8f);
        Assert.Equal(hint, game.AlignText[level].text);
        Assert.True(game.HintWindow.activeSelf);
        Engine.Run(0.4f);
        Assert.False(game.HintWindow.activeSelf);
        // The time hint stays off until 9.8 s, is checked at 10.2 s, and is off again by 13.2 s.
        Engine.Run(2.6f);
        Assert.False(game.TimeHint.activeSelf);
        Engine.Run(0.4f);
        // Shown only on odd levels: for level 3, 3 % 2 is 1, so it is on; for level 2 it stays
        // hidden.
        Assert.Equal(level % 2 != 0, game.TimeHint.activeSelf);
        Engine.Run(3f);
        Assert.False(game.TimeHint.activeSelf);
    }

    [Fact]
    public void CountdownFormatsAndFailsWhenTimeRunsOut()
    {
        Play(1);
        game.interval = 10;
        // 3725 s is 1 h 2 min 5 s and so prints with hours, while 125 s is under an hour and
        // prints as minutes and seconds only.
        Assert.Equal("01:02:05", game.convertToHHMMSS(3725));
        Assert.Equal("02:05", game.convertToHHMMSS(125));
        // No frame runs between these lines, yet interval is expected to have fallen from 10 to
        // 9.8 across the two format calls.
        Assert.Equal(9.8f, game.interval, 3);
        // With 0.15 s left, the fail canvas is still hidden after 1 s and shown by 1.3 s, carrying
        // the saved score.
        game.interval = 0.15f;
        Engine.Run(1f);
        Assert.False(game.LevelFailCanvas.gameObject.activeSelf);
        Engine.Run(0.3f);
        Assert.True(game.LevelFailCanvas.gameObject.activeSelf);
        Assert.Equal("300", game.levelFailScore.text);
    }

    [Fact]
    public void PickupBoardsEachPassengerIntoTheNextSeat()
    {
        Play(1);
        Assert.All(game._Civillians, p => Assert.False(p.GetComponent<MineBotAI>().enabled));
        // Reaching the parking zone freezes the bus, switches to the front camera, opens the door,
        // wakes every civilian's bot and hides the zone.
        Program.Trigger(bus.gameObject, Named("ParkingZone"));
        Engine.Frame();
        Assert.Equal(RigidbodyConstraints.FreezeAll, bus.GetComponent<Rigidbody>().constraints);
        Assert.True(bus.frontCam.enabled && !bus.rccCam.enabled);
        Assert.Equal("Open", Find<door>().GetComponent<Animator>().state);
        Assert.All(game._Civillians, p => Assert.True(p.GetComponent<MineBotAI>().enabled));
        Assert.True(bus._pickAstar[0].activeSelf);
        Assert.Equal(new Vector3(1, 0, 1), Named("OutsideTarget").transform.localScale);
        Assert.False(Named("ParkingZone").activeSelf);

        GameObject inside = Named("InsideTarget");
        // Each of the three passengers walks from the outside target to the inside target;
        // arriving inside hides the walker and shows the next seat.
        for (int i = 0; i < 3; i++)
        {
            GameObject passenger = game._Civillians[i];
            Program.Trigger(passenger, Named("OutsideTarget"));
            NavMeshAgent agent = passenger.GetComponent<NavMeshAgent>();
            Assert.True(agent.enabled);
            Assert.Equal(inside.transform.position, agent.destination);
            Assert.Equal("Walk", passenger.GetComponent<Animator>().state);
            Program.Trigger(passenger, inside);
            Engine.Frame();
            Assert.False(passenger.activeSelf);
            // Seats fill in order: after passenger i boards, exactly seats 0 to i are shown, so
            // for i = 1 the result is [0, 1].
            Assert.Equal(Enumerable.Range(0, i + 1), ShownIndexes(game._sitCivillians));
            // Only the third boarding switches back to the driving camera.
            Assert.Equal(i == 2, bus.rccCam.enabled);
        }
        Assert.False(bus.frontCam.enabled);
        Assert.Equal(RigidbodyConstraints.None, bus.GetComponent<Rigidbody>().constraints);
        // Compared with == because a destroyed Unity object equals null through the engine's
        // overloaded operator.
        Assert.True(bus._pickAstar[0] == null);
    }

    [Theory]
    [InlineData(3, false)]
    [InlineData(4, true)]
    public void FourWallHitsByTheEndOfBoardingFail(int hits, bool failed)
    {
        Play(1);
        for (int i = 0; i < hits; i++)
            Program.Trigger(bus.gameObject, Named("Wall"));
        // The third civilian reaching the inside target is what ends boarding and runs the hit
        // check.
        Program.Trigger(game._Civillians[2], Named("InsideTarget"));
        Engine.Frame();
        Assert.Equal(failed, game.LevelFailCanvas.gameObject.activeSelf);
        // A time scale near zero means the game has been paused by the failure.
        Assert.Equal(failed, Time.timeScale < 0.001f);
    }

    [Fact]
    public void DropOffShowsPassengersThatWalkToTheDropTarget()
    {
        Play(2);
        DropChrecterController drops = Find<DropChrecterController>();
        Program.Trigger(bus.gameObject, Named("DropZone"));
        Engine.Frame();
        // Level 2 uses the second drop pathfinder, index level - 1.
        Assert.True(bus._dropAstar[1].activeSelf && bus._dropAstar[1].GetComponent<AstarPath>().enabled);
        Assert.Equal(RigidbodyConstraints.FreezeAll, bus.GetComponent<Rigidbody>().constraints);
        Assert.Equal("Open", Find<door>().GetComponent<Animator>().state);
        Assert.All(drops.dropChrecters, p => Assert.False(p.activeSelf));
        // The drop passengers stay hidden until about 2 s, then appear with their bots on.
        Engine.Run(2f);
        Assert.All(drops.dropChrecters, p => Assert.True(p.activeSelf && p.GetComponent<MineBotAI>().enabled));
        Engine.Run(1f);
        Assert.Equal(new Vector3(4, 1, 4), drops.firstTarget.transform.localScale);

        // After the drop flag's window, when no WaitToDrop is left to switch the bots back on.
        Engine.Run(5f);
        // The first arrival moves the target to the second drop spot and leaves the bots running.
        Program.Trigger(drops.dropChrecters[0], drops.firstTarget);
        Engine.Frame();
        Assert.Equal(drops.dropTargts[1].transform.position, drops.firstTarget.transform.position);
        Assert.True(drops.dropChrecters[0].GetComponent<MineBotAI>().enabled);
        // The second arrival ends the drop: all bots off, each animator back on the Civilian
        // controller, and the target hidden.
        Program.Trigger(drops.dropChrecters[0], drops.firstTarget);
        Engine.Frame();
        Assert.All(drops.dropChrecters, p => Assert.False(p.GetComponent<MineBotAI>().enabled));
        Assert.All(drops.dropChrecters, p => Assert.Equal("Civilian", p.GetComponent<Animator>().runtimeAnimatorController.name));
        Assert.False(drops.firstTarget.activeSelf);
    }

    [Fact]
    public void LevelUpTurnsTheCameraThenSavesTheScore()
    {
        Play(1);
        Transform cam = bus.frontCam.transform;
        Program.Trigger(bus.gameObject, Named("DropZone"));
        // Camera rotation starts between 6.9 s and 7.3 s after the drop zone is reached.
        Engine.Run(6.9f);
        Assert.False(cam.GetComponent<CameraRotate>().enabled);
        Vector3 before = cam.position;
        Engine.Run(0.4f);
        Assert.True(cam.GetComponent<CameraRotate>().enabled);
        Assert.NotEqual(before, cam.position);
        // The camera orbits the bus: it moves, yet its distance to the bus stays the same to 3
        // decimal places.
        Assert.Equal(Distance(before, bus.transform.position), Distance(cam.position, bus.transform.position), 3);
        // The level-up canvas appears between 13.9 s and 14.3 s, and the total has risen from 300
        // to 1080, both shown and saved.
        Engine.Run(6.6f);
        Assert.False(game.LevelUpCanvas.gameObject.activeSelf);
        Engine.Run(0.4f);
        Assert.True(game.LevelUpCanvas.gameObject.activeSelf);
        Assert.Equal("1080", game.lavelUpScore.text);
        Assert.Equal(1080, PlayerPrefs.GetInt("TotalScore"));
        // Time stops within 0.6 s after the level-up canvas opens.
        Engine.Run(0.6f);
        Assert.True(Time.timeScale < 0.001f);
    }

    /// <summary>
    /// Euclidean distance in double precision so Assert.Equal can round both values to 3 places.
    /// </summary>
    static double Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    [Fact]
    public void PauseClosesTheHintAndStopsTime()
    {
        Play(1);
        game.Pause();
        Assert.False(game.HintWindow.activeSelf);
        Assert.True(Time.timeScale < 0.001f);
    }
}
