// The jobs of ../shared/JOBS.md, each through the example's scene, and the rules they rest on.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so every test gets its own captured log and a freshly
/// built scene in which no frame has run yet.
/// </summary>
public class JobTests
{
    StringWriter log = new StringWriter();
    CarMove car;

    public JobTests()
    {
        // Debug.Log and Example's output both go to the console, so this lets tests assert on
        // plug-in and sound messages.
        System.Console.SetOut(log);
        car = Example.BuildScene();
    }

    /// <summary>
    /// Counts occurrences by splitting on the text: "jump a jump" split on "jump" gives three
    /// pieces, so two.
    /// </summary>
    int Count(string text) => log.ToString().Split(text).Length - 1;

    bool Shown(UnityEngine.UI.Text button) => button.gameObject.activeSelf;

    /// <summary>
    /// Runs one game from start to fall and returns the stored best, which is not this game's score
    /// when that score was lower.
    /// </summary>
    int Play(int frames)
    {
        car.startGame();
        Example.Run(frames);
        Example.Fall(car);
        return PlayerPrefs.GetInt("myHiScore");
    }

    [Fact]
    public void StartBuildsTheTrackAndSetsUpThePlugIns()
    {
        float scoreCarX = car.scoreCar.transform.position.x;
        Example.Run(1);
        GameObject[] bricks = Example.Bricks();
        Assert.Equal(1000, bricks.Length);
        Transform previous = GameObject.FindGameObjectWithTag("first").transform;
        for (int i = 0; i < bricks.Length; i++)
        {
            Transform brick = bricks[i].transform;
            // Even bricks lie at z 1.2 and odd ones at 5.7, and each starts 10 short of the
            // previous brick's end; with a template 10 long, lengths run from 15 to 30.
            Assert.Equal(i % 2 == 0 ? 1.2f : 5.7f, brick.position.z, 3);
            Assert.Equal(previous.position.x + previous.localScale.x - 10, brick.position.x, 3);
            Assert.InRange(brick.localScale.x - car.platformBrick.transform.localScale.x, 5, 20);
            previous = brick;
        }
        Assert.Equal("M: 0", car.highScoreText.text);
        Assert.False(Shown(car.rateButton) || Shown(car.scoreButton));
        Assert.Equal(scoreCarX + 1000, car.scoreCar.transform.position.x);
        Assert.Contains("Game Center: local player signed in", log.ToString());
        Assert.Contains("Banner ad requested", log.ToString());
        Assert.Contains("interstitials in first session False", log.ToString());
    }

    [Fact]
    public void StartButtonStartsTheRunAFifthOfASecondLaterAndSpeedsItUp()
    {
        Example.Run(1);
        car.startGame();
        Assert.False(Shown(car.startButton));
        Assert.Contains("GameStarted", log.ToString());
        // Ten frames of 0.02 s make the fifth of a second: after nine the speed is still 12, after
        // the tenth it is 14, and 150 frames later 16.
        Example.Run(9);
        Assert.Equal(12, car.carSpeed);
        Example.Run(1);
        Assert.Equal(14, car.carSpeed);
        Example.Run(150);
        Assert.Equal(16, car.carSpeed);
    }

    [Fact]
    public void TheCarStandsStillUntilTheRunStartsThenDrivesAlongX()
    {
        Example.Run(1);
        float x = car.transform.position.x;
        Example.Run(5);
        car.startGame();
        Example.Run(10);
        // The car has not moved in the five frames before the start nor in the ten after it.
        Assert.Equal(x, car.transform.position.x);
        float speed = car.carSpeed;
        Example.Run(1);
        // One frame then moves it three times speed times the frame time: at speed 14 that is
        // 0.84.
        Assert.Equal(x + 3 * speed * 0.02f, car.transform.position.x, 3);
        Example.Run(1);
        // The HUD is one frame behind: it shows the x rounded as it stood after the previous
        // frame.
        Assert.Equal("M: " + Mathf.RoundToInt(x + 3 * speed * 0.02f), car.highScoreText.text);
    }

    [Fact]
    public void ATapSwitchesTheLaneOnlyDuringTheRun()
    {
        Example.Run(1);
        Example.Tap();
        Example.Run(25);
        // Before startGame a tap leaves the car in its lane.
        Assert.Equal(1.2f, car.transform.position.z, 3);
        car.startGame();
        Example.Run(10);
        Example.Tap();
        Example.Run(25);
        // Precision 1 compares to one decimal; the first tap moves the car to z 6.2, the second
        // back, each playing the jump sound once.
        Assert.Equal(6.2f, car.transform.position.z, 1);
        Example.Tap();
        Example.Run(25);
        Assert.Equal(1.2f, car.transform.position.z, 1);
        Assert.Equal(2, Count("Play: jump"));
    }

    [Fact]
    public void WindowsTakesMouseUpAndOtherSystemsEachReleasedTouch()
    {
        SystemInfo.operatingSystem = "Windows 11";
        Example.Run(1);
        car.startGame();
        Example.Run(10);
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Example.Run(1);
        // On Windows a released touch is ignored and mouse button 0 counts; on Android the mouse
        // is ignored and only a touch in phase Ended counts, the Stationary one adding nothing.
        Assert.Equal(0, Count("Play: jump"));
        Input.releasedButton = 0;
        Example.Run(1);
        Assert.Equal(1, Count("Play: jump"));
        SystemInfo.operatingSystem = "Android OS 14";
        Input.releasedButton = 0;
        Example.Run(1);
        Assert.Equal(1, Count("Play: jump"));
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended }, new Touch { phase = TouchPhase.Stationary } };
        Example.Run(1);
        Assert.Equal(2, Count("Play: jump"));
    }

    [Fact]
    public void FallingOffEndsTheRunAndSavesTheScore()
    {
        Example.Run(1);
        Vector3 start = car.transform.position;
        Quaternion turn = car.transform.rotation;
        Vector3 view = car.mainCam.transform.position;
        car.startGame();
        Example.Run(60);
        // Fall runs one more frame, so the score is one step past where the car is now.
        float x = car.transform.position.x + 3 * car.carSpeed * 0.02f;
        Example.Fall(car);
        int score = PlayerPrefs.GetInt("myHiScore");
        Assert.Equal(Mathf.RoundToInt(x), score);
        Assert.Equal(start, car.transform.position);
        Assert.Equal(turn, car.transform.rotation);
        Assert.Equal(12, car.carSpeed);
        Assert.True(Shown(car.startButton));
        Assert.False(Shown(car.rateButton) || Shown(car.scoreButton));
        Assert.Contains("AudioSource.Play: fall", log.ToString());
        Assert.Contains("score " + score + " submitted to mainLB", log.ToString());
        Assert.Contains("interstitial shown at HomeScreen", log.ToString());
        Assert.Contains("GameFinished Finished " + score, log.ToString());
        // Right after the fall the camera has moved, but by less than 0.7, so it eases back
        // instead of jumping; 100 frames later it is over its start in x and z.
        Assert.InRange(Vector3.Distance(view, car.mainCam.transform.position), 1e-6f, 0.7f);
        Example.Run(100);
        Assert.Equal(view.x, car.mainCam.transform.position.x, 2);
        Assert.Equal(view.z, car.mainCam.transform.position.z, 2);
    }

    [Fact]
    public void GameOverKeepsOnlyABetterScoreSubmitsItWhenSignedInAndStopsTheSpeedUp()
    {
        Example.Run(1);
        int best = Play(60);
        // A shorter second game leaves the stored best unchanged and is not submitted again.
        Assert.Equal(best, Play(20));
        Assert.Equal(1, Count("submitted to mainLB"));
        // 160 frames after the game over the speed is still 12, so the speed-up stopped with the
        // game.
        Example.Run(160);
        Assert.Equal(12, car.carSpeed);
        // Signed out, a better score is still stored but not sent to the leaderboard.
        KTGameCenter.SharedCenter().authenticated = false;
        Assert.True(Play(100) > best);
        Assert.Equal(1, Count("submitted to mainLB"));
    }

    [Fact]
    public void RateAndLeaderboardButtonsShowOnlyOnAnIPhone()
    {
        SystemInfo.operatingSystem = "iPhone OS 17.0";
        Example.Run(1);
        Assert.True(Shown(car.rateButton) && Shown(car.scoreButton));
        car.startGame();
        Assert.False(Shown(car.rateButton) || Shown(car.scoreButton));
        Example.Run(20);
        Example.Fall(car);
        Assert.True(Shown(car.rateButton) && Shown(car.scoreButton));
    }

    [Fact]
    public void RateButtonOpensTheRaterPopup()
    {
        Example.Run(1);
        car.showAppRate();
        Assert.Contains("App rater: rate popup shown", log.ToString());
    }

    [Fact]
    public void LeaderboardButtonShowsTheBoardWhenSignedInElseSignsIn()
    {
        Example.Run(1);
        car.showGC();
        Assert.Equal(1, Count("Game Center leaderboard"));
        KTGameCenter.SharedCenter().authenticated = false;
        car.showGC();
        Assert.Equal(1, Count("Game Center leaderboard"));
        // One sign-in comes from the first frame and one from showGC while signed out, which then
        // shows no board.
        Assert.Equal(2, Count("local player signed in"));
    }

    [Fact]
    public void CameraSnapsToTheCarThenFollowsItDamped()
    {
        Transform view = car.mainCam.transform;
        view.position = new Vector3(-30, 20, -30);
        Example.Run(1);
        // From (-30, 20, -30) the first frame puts the camera exactly over the car at x 0, z 1.2,
        // keeping height 20.
        Assert.Equal(new Vector3(0, 20, 1.2f), view.position);
        Assert.Equal(8, car.mainCam.orthographicSize);
        car.startGame();
        Example.Run(30);
        // After 30 frames it trails the car by at least 1 in x yet has moved past 1, so it follows
        // with damping.
        Assert.InRange(view.position.x, 1, car.transform.position.x - 1);
    }

    [Fact]
    public void FramingLeavesOutInactiveTargetsDividesXSpreadByAspectAndKeepsMinSize()
    {
        CameraControl control = car.mainCam.GetComponent<CameraControl>();
        GameObject far = new GameObject("Far");
        far.transform.position = new Vector3(500, 0, 500);
        far.SetActive(false);
        GameObject ahead = new GameObject("Ahead");
        ahead.transform.position = new Vector3(20, 0.5f, 1.2f);
        control.targets = new[] { car.transform, ahead.transform, far.transform };
        Example.Run(1);
        // The inactive far target is left out, so the camera centres between x 0 and 20 at x 10,
        // and the size is 10 / 0.5625 + 8, about 25.78.
        Assert.Equal(new Vector3(10, 20, 1.2f), control.transform.position);
        Assert.Equal(10 / car.mainCam.aspect + 8, car.mainCam.orthographicSize, 3);
        control.targets = new[] { far.transform };
        control.screenEdgeBuffer = 0;
        // With only an inactive target and no buffer, 100 frames damp the camera to x 0, z 0 and
        // the size down to minSize.
        Example.Run(100);
        Assert.Equal(0, control.transform.position.x, 2);
        Assert.Equal(0, control.transform.position.z, 2);
        Assert.Equal(control.minSize, car.mainCam.orthographicSize, 2);
    }

    [Fact]
    public void CameraShakeJittersItsOwnTransformWithinShakeAmount()
    {
        Example.Run(1);
        CameraShake shake = car.mainCam.GetComponent<CameraShake>();
        Vector3 captured = shake.transform.localPosition;
        shake.shakeAmount = 0.1f;
        shake.enabled = true;
        float moved = 0;
        for (int i = 0; i < 20; i++)
        {
            Example.Run(1);
            // Keeps the largest distance from the position before shaking; it must be above zero
            // and within shakeAmount 0.1.
            moved = Mathf.Max(moved, Vector3.Distance(captured, shake.transform.localPosition));
        }
        Assert.InRange(moved, 1e-6f, 0.1f);
    }

    [Fact]
    public void CameraShakeGivenATransformShakesThatOne()
    {
        CameraShake shake = car.mainCam.GetComponent<CameraShake>();
        shake.camTransform = new GameObject("Other Camera").transform;
        Example.Run(1);
        Vector3 view = shake.transform.position;
        shake.enabled = true;
        Example.Run(1);
        // The given transform jitters off zero while the shake's own object stays where it was.
        Assert.NotEqual(Vector3.zero, shake.camTransform.localPosition);
        Assert.Equal(view, shake.transform.position);
    }

    [Fact]
    public void TestJSPrintsStartAndOpensTheRatePage()
    {
        Example.Run(1);
        // Matched as whole lines, so "start" must be printed on a line of its own.
        string[] lines = log.ToString().Split(System.Environment.NewLine);
        Assert.Contains("start", lines);
        Assert.Contains("App rater: rate page opened", lines);
    }
}
