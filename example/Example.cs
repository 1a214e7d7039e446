// The start: builds the scene a scene file would hold, runs its frames and plays the player's taps.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static System.Console;

public static class Example
{
    /// <summary>
    /// Builds a fresh scene and returns the car with its public fields wired to the camera, labels,
    /// sounds, template bricks and analytics object; no script runs until the first Engine.Frame,
    /// so their Awake and Start see all of this in place.
    /// </summary>
    public static CarMove BuildScene()
    {
        Engine.NewScene();
        // Tests find this brick by its tag and check that the track chains on from it: at x 0 with
        // length 20, the first clone sits at x 10.
        Brick("First Brick", 20).tag = "first";
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 20, 1.2f);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera view = camera.AddComponent<Camera>();
        // 0.5625 is 9/16; the framing test expects a size of 10 / aspect + 8 from it, about 25.78.
        view.aspect = 0.5625f;
        GameObject carObject = new GameObject("Car");
        carObject.transform.position = new Vector3(0, 0.5f, 1.2f);
        // Turning 90 degrees about y points the car's forward along +x, the axis it drives along;
        // z 1.2 matches the first lane.
        carObject.transform.rotation = Quaternion.Euler(0, 90, 0);
        carObject.AddComponent<Rigidbody>();
        CarMove car = carObject.AddComponent<CarMove>();
        car.mainCam = view;
        car.highScoreText = Label("HUD");
        car.startButton = Label("Start Button");
        car.rateButton = Label("Rate Button");
        car.scoreButton = Label("Leaderboard Button");
        car.AudioClips = new[] { new GameObject("fall").AddComponent<AudioSource>(), new GameObject("jump").AddComponent<AudioSource>() };
        car.bottomColl = new GameObject("Bottom Collider");
        car.scoreCar = new GameObject("Score Car");
        car.platformBrick = Brick("Brick", 10);
        car.platformBrick2 = Brick("Brick 2", 10);
        car.googleAnalytics = new GameObject("Analytics").AddComponent<GoogleAnalyticsV4>();
        camera.AddComponent<CameraControl>().targets = new[] { carObject.transform };
        // Added disabled so the camera holds still until Main or a test enables it.
        camera.AddComponent<CameraShake>().enabled = false;
        new GameObject("KTAppRater").AddComponent<AppraterScript>();
        GameObject tests = new GameObject("Plug-in Tests");
        tests.AddComponent<TestJS>();
        tests.AddComponent<TestSciptJSGC>();
        return car;
    }

    static GameObject Brick(string name, float length)
    {
        GameObject brick = new GameObject(name);
        brick.transform.position = new Vector3(0, 0, 1.2f);
        brick.transform.localScale = new Vector3(length, 1, 4);
        return brick;
    }

    /// <summary>
    /// Instantiate names each copy with "(Clone)" appended, so this picks the copies of the object
    /// named "Brick" in creation order, and not those of "Brick 2".
    /// </summary>
    public static GameObject[] Bricks() => Object.FindObjectsOfType<GameObject>().Where(g => g.name == "Brick(Clone)").ToArray();

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Sets a released touch and a released mouse button 0 at once so the tap counts on any
    /// operating system; Engine.Frame clears both after the next frame, so each call is one tap.
    /// </summary>
    public static void Tap()
    {
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended } };
        Input.releasedButton = 0;
    }

    public static void Fall(CarMove car)
    {
        Vector3 p = car.transform.position;
        car.transform.position = new Vector3(p.x, -5, p.z);
        Run(1);
    }

    static void Show(CarMove car, string what)
    {
        WriteLine(what + ": HUD \"" + car.highScoreText.text + "\", car at " + car.transform.position + ", speed " + car.carSpeed
                  + ", best " + PlayerPrefs.GetInt("myHiScore") + ", start button shown " + car.startButton.gameObject.activeSelf);
    }

    public static void Main()
    {
        CarMove car = BuildScene();
        // The track exists only after this first frame, so Bricks must not be read before it.
        Run(1);
        GameObject[] bricks = Bricks();
        WriteLine("Track: " + bricks.Length + " bricks, from x " + bricks[0].transform.position.x + " to x " + bricks[^1].transform.position.x);
        Show(car, "Before the run");
        car.startGame();
        Run(50);
        Show(car, "Driving");
        Tap();
        Run(25);
        Show(car, "After a tap");
        Tap();
        Run(25);
        Show(car, "After another tap");
        Fall(car);
        Show(car, "Fell off");
        car.startGame();
        Run(20);
        Fall(car);
        Show(car, "Second run fell sooner");
        car.showAppRate();
        car.showGC();
        CameraShake shake = GameObject.Find("Main Camera").GetComponent<CameraShake>();
        shake.enabled = true;
        for (int i = 0; i < 3; i++)
        {
            Run(1);
            WriteLine("Camera shaking at " + shake.transform.localPosition);
        }
        shake.enabled = false;
    }
}
