/*
 * While started, the car moves along its forward axis each physics step, and its rounded x becomes
 * the score; taps or clicks toggle a target z that Update eases toward. startGame hides the start
 * button, and 0.2s later markStart sets started and begins raising speed every 3s. When Move finds
 * the rounded height outside -3 to 1, it shakes the camera, plays a sound and calls prepareGame.
 * prepareGame saves a higher score, restores the start pose and speed, and shows the start button
 * again. Start chains 1000 platforms off the object tagged "first".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CarMove : MonoBehaviour
{

    public int playerNumber = 1;
    public float carSpeed = 12f;
    public float carTurnSpeed = 180f;
    public float movementInputValue;          // The current value of the movement input.
    public float turnInputValue;              // The current value of the turn input.

    public GoogleAnalyticsV4 googleAnalytics;
    private Rigidbody rb;
    private string moveAxisName;                // The name of the input axis for moving forward and back.
    private string turnAxisName;
    public GameObject dugi;
    public GameObject srednji;
    public GameObject mali;
    /// <summary>
    /// Last placed platform; createPlatforms positions each new one from its x and width.
    /// </summary>
    public GameObject prevBrick;
    /// <summary>
    /// Flipped once per platform in createPlatforms; it is still empty when Start builds the
    /// platforms, so the first platform takes the RIGHT branch.
    /// </summary>
    private string currDir = string.Empty;
    private string currDirMove = string.Empty;
    private static string RIGHT_DIR = "RIGHT";
    private static string LEFT_DIR = "LEFT";
    private ArrayList arr;
    public Text highScoreText;
    public Text startButton;
    public Text rateButton;
    public Text scoreButton;
    /// <summary>
    /// Gates movement in FixedUpdate and lane switching in Update; it is set only by markStart and
    /// cleared by prepareGame.
    /// </summary>
    private bool started;
    private Vector3 initStart;
    private Quaternion initRot;
    private bool onplatform;
    public GameObject bottomColl;
    private Vector3 initBottomPos;
    private Vector3 targetPosCar;
    /// <summary>
    /// The z the car eases toward in Update; jumpCar toggles it between 1.2 and the current z plus
    /// 5.
    /// </summary>
    private float targetZPos;
    public GameObject homingMissile;
    public GameObject platformBrick;
    public GameObject platformBrick2;
    public GameObject scoreCar;
    public Camera mainCam;

    /// <summary>
    /// Index 0 plays on a crash, and index 1 plays on each lane switch.
    /// </summary>
    public AudioSource[] AudioClips;

    Vector3 originalCamPos;
    Transform camTransform;
    bool needsShake;
    int tapNum;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();

        // camTransform has no other assignment, so it always comes from mainCam here, before
        // OnEnable reads it.
        if (camTransform == null)
        {
            camTransform = mainCam.transform;
        }
    }

    void OnEnable()
    {
        // The rest position the camera returns to when cancelShake ends a shake.
        originalCamPos = camTransform.localPosition;
    }
    
    public void startGame()
    {

        startButton.gameObject.SetActive(false);

        if (SystemInfo.operatingSystem.IndexOf("iPhone") != -1)
        {
            rateButton.gameObject.SetActive(false);
            scoreButton.gameObject.SetActive(false);
        } else
        {
            rateButton.gameObject.SetActive(false);
            scoreButton.gameObject.SetActive(false);
        }

        // started stays false for this 0.2s, so taps in that window do not switch lanes.
        Invoke("markStart", 0.2f);
        googleAnalytics.LogEvent("GameCat", "GameStarted", "Start", 1);
    }

    void markStart()
    {
        started = true;
        // Adds 2 to carSpeed at once and every 3s after: 14 at start, 20 after 9s.
        InvokeRepeating("increaseSpeed", 0.0f, 3.0f);
    }

    public void showAppRate()
    {
        AppraterScript.ShowRaterPopup();
    }

    /// <summary>
    /// When not signed in, a press only starts authentication, and the leaderboard opens on a later
    /// press.
    /// </summary>
    public void showGC() {

        if (KTGameCenter.SharedCenter().IsGameCenterAuthenticated())
            KTGameCenter.SharedCenter().ShowLeaderboard (null);
        else 
            KTGameCenter.SharedCenter().Authenticate ();
    }

    void RequestBanner()
    {
        string bunit = "YOUR_AD_UNIT_ID";
        GoogleMobileAds.Api.BannerView bv = new GoogleMobileAds.Api.BannerView(bunit, GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Bottom);
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        bv.LoadAd(request);
    }

    GameObject getRandomItem() {
        int rando = Random.Range(0, 2);


        if (rando == 0)
        {
            return platformBrick;
        } else if (rando == 1) {
            return platformBrick2;
        }

        return platformBrick;
    }


    public void prepareGame()
    {
        // Read before the reset below, so the score is where the run ended rather than the start
        // point; for example, x 137.6 scores 138.
        Vector3 finalPos = this.transform.position;
        started = false;
        rb.velocity = Vector3.zero;
        targetZPos = 1.2f;
        currDir = RIGHT_DIR;
        currDirMove = RIGHT_DIR;
        carSpeed = 12f;
        rb.velocity = Vector3.zero;
        this.transform.position = initStart;
        this.transform.rotation = initRot;
        startButton.gameObject.SetActive(true);
         
        if (SystemInfo.operatingSystem.IndexOf("iPhone") != -1)
        {
            rateButton.gameObject.SetActive(true);
            scoreButton.gameObject.SetActive(true);
        } else
        {
            rateButton.gameObject.SetActive(false);
            scoreButton.gameObject.SetActive(false);
        }
        // Returns 0 when no score has been stored yet, so any positive first result is saved.
        int hiscore = PlayerPrefs.GetInt("myHiScore");

        int finalscore = Mathf.RoundToInt(finalPos.x);

        if (hiscore < finalscore)
        {
            PlayerPrefs.SetInt("myHiScore", finalscore);

            PlayerPrefs.Save();

            if (KTGameCenter.SharedCenter().IsGameCenterAuthenticated())
            {
                KTGameCenter.SharedCenter().SubmitScore(finalscore, "mainLB");
            } 
        }

        // Stops the 3-second speed increase, so the next run grows again from the reset 12.
        CancelInvoke("increaseSpeed");


        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.HomeScreen);
        googleAnalytics.LogEvent("GameCat", "GameFinished", "Finished", finalscore);
    }

    void Start()
    {
        KTGameCenter.SharedCenter().Authenticate();
        Debug.Log("inited...");
        // Must be found before createPlatforms, which chains every platform from it.
        prevBrick = GameObject.FindGameObjectWithTag("first");

        createPlatforms(1000);
        movementInputValue = 0.0f;
        turnInputValue = 0.0f;
        moveAxisName = "Vertical";
        turnAxisName = "Horizontal";
        currDir = currDirMove = RIGHT_DIR;
        highScoreText.text = "M: " + Mathf.RoundToInt(this.transform.position.x);
        // The start pose recorded here is what prepareGame restores after each crash.
        initStart = this.transform.position;
        initRot = this.transform.rotation;
        targetZPos = this.transform.position.z;

        RequestBanner();
        ChartboostSDK.Chartboost.setShouldRequestInterstitialsInFirstSession(false);
         if (SystemInfo.operatingSystem.IndexOf("iPhone") != -1)
        {
            rateButton.gameObject.SetActive(true);
            scoreButton.gameObject.SetActive(true);
        } else
        {
            rateButton.gameObject.SetActive(false);
            scoreButton.gameObject.SetActive(false);
        }
        initBottomPos = bottomColl.transform.position;
        scoreCar.transform.position = new Vector3(scoreCar.transform.position.x + 1000,
                                                         scoreCar.transform.position.y,
                                                         scoreCar.transform.position.z);
    }

    private void increaseSpeed()
    {
        carSpeed += 2f;
    }

    /// <summary>
    /// Each platform is a copy of platformBrick widened by 5 to 20 and placed at the previous x
    /// plus its width minus 10; for example, a previous x of 0 with width 20 gives x 10. LEFT
    /// platforms sit 4.5 further in z than the prefab and RIGHT ones at its z, with y taken from
    /// the prefab. Returns the last platform.
    /// </summary>
    GameObject createPlatforms(int count)
    {

        for (int i = 0; i < count; i++)
        {
            currDir = (currDir == RIGHT_DIR ? LEFT_DIR : RIGHT_DIR);
            GameObject platform = null;
            if (currDir == LEFT_DIR)
            {
                platform = Object.Instantiate(platformBrick);
                platform.transform.localScale = new Vector3(platform.transform.localScale.x + Random.Range(5.0f, 20.0f), platform.transform.localScale.y, platform.transform.localScale.z);
                platform.transform.position = new Vector3(prevBrick.transform.position.x + prevBrick.transform.localScale.x - 10.0f,
                                                         platformBrick.transform.position.y,
                                                         platformBrick.transform.position.z + 4.5f);
            }

            if (currDir == RIGHT_DIR)
            {
                platform = Object.Instantiate(platformBrick);
                platform.transform.localScale = new Vector3(platform.transform.localScale.x + Random.Range(5.0f, 20.0f), platform.transform.localScale.y, platform.transform.localScale.z);
                platform.transform.position = new Vector3(prevBrick.transform.position.x + prevBrick.transform.localScale.x - 10.0f,
                                                         platformBrick.transform.position.y,
                                                         platformBrick.transform.position.z);
            }

            prevBrick = platform;
        }

        return prevBrick;
    }

    void jumpCar()
    {

        AudioClips[1].Play();
        tapNum++;
        // A target above 2 means the far lane, so it returns to 1.2; otherwise the target is the
        // current z plus 5. For example, z 1.2 gives 6.2, but a tap while the car is still at z 4
        // on its way back gives 9.
        targetZPos = (targetZPos > 2.0f ) ? 1.2f : (this.transform.position.z + 5.00f);
    }

    void Update()
    {

        // Fixed at 3 each frame, so forward speed is 3 × carSpeed, or 36 units per second at the
        // starting 12.
        movementInputValue = 3.0f;

        if (needsShake)
        {
            camTransform.localPosition = originalCamPos + Random.insideUnitSphere * 0.7f;
        }

        // Moves a carSpeed × deltaTime share of the remaining z gap each frame; for example, 12 ×
        // 1/60 = 0.2. Lerp clamps that share at 1.
        this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(this.transform.position.x,
                                                this.transform.position.y,
                                                targetZPos), Time.deltaTime * carSpeed);

        // On Windows a mouse release switches lanes; elsewhere each touch ending does.
        if (SystemInfo.operatingSystem.IndexOf("Win") != -1)
        {
            {
                if (Input.GetMouseButtonUp(0) && started)
                {
                    jumpCar();
                }
            }
        } else
        {
            // Each touch ending in this frame calls jumpCar, so two fingers lifting together
            // toggle twice.
            for (var i = 0; i < Input.touchCount; i++) {
            if (Input.touchCount > 0) {
                if (Input.GetTouch(i).phase == TouchPhase.Ended && started) {
                    jumpCar();
                }
            }
        }
        }
        
    }

    /// <summary>
    /// Moves at most 1 unit per second toward targetPos in world space and stops once within 0.1 of
    /// it.
    /// </summary>
    void MoveTowardsTarget(Vector3 targetPos)
    {
        float MyMoveSpeed = 1.0f;

        Vector3 currentPos = this.transform.position;// i.e., this object's position

        if (Vector3.Distance(currentPos, targetPos) > .1f)
        {
            //Calculate the vector towards the target
            Vector3 dirToTarget = targetPos - currentPos;
            dirToTarget.Normalize(); // Normalized = same vector but with a length (magnitude) of 1

            transform.Translate(dirToTarget.x * MyMoveSpeed * Time.deltaTime, dirToTarget.y * MyMoveSpeed * Time.deltaTime, dirToTarget.z * MyMoveSpeed * Time.deltaTime, Space.World);
        }


    }

    void FixedUpdate()
    {
        // Adjust the rigidbodies position and orientation in FixedUpdate.
        if (started)
            Move();
    }

    public void seeHiScore() {
    
    }

    private void Move()
    {
        highScoreText.text = "M: " + Mathf.RoundToInt(this.transform.position.x).ToString();
        // Inside FixedUpdate, deltaTime is the fixed step, so at carSpeed 12 and a 0.02s step each
        // call advances 3 × 12 × 0.02 = 0.72 units.
        Vector3 movementVector = transform
                                     .forward * movementInputValue
                                              * carSpeed
                                              * Time.deltaTime;
        rb.MovePosition(rb.position + movementVector);

        int minCarY = -3;
        int carY = Mathf.RoundToInt(this.transform.position.y);

        // Height is rounded first, so -3.4 still counts as -3 and survives, while -3.6 or 1.6 end
        // the run.
        if (carY < minCarY || carY > 1)
        {
            // The shake starts before prepareGame, whose reset clears started so that FixedUpdate
            // stops calling Move.
            invokeShake(0.5f);
            AudioClips[0].Play();
            prepareGame();
        }
    }

    void invokeShake(float secs)
    {
        needsShake = true;

        // Each call schedules its own cancel, so a second call made before expiry can be ended
        // early by the first timer.
        Invoke("cancelShake", secs);
    }

    void cancelShake()
    {
        needsShake = false;
        camTransform.localPosition = originalCamPos;
    }

}
