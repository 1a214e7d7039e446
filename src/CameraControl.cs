/*
 * Keeps a camera rig centred on the active targets and sizes an orthographic camera so they all
 * fit. Each physics step, Move recomputes the average target position into desiredPosition and
 * eases the rig toward it. Zoom then reads that same desiredPosition to ease the orthographic
 * size, so Move must run first. At Start, both the position and the size are snapped without
 * easing.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
    public Transform[] targets;
    private Camera myCamera;
    /// <summary>
    /// zoomSpeed and moveVelocity carry SmoothDamp's velocity from one call to the next, so they
    /// must persist across frames.
    /// </summary>
    private float zoomSpeed;
    private Vector3 moveVelocity;
    private Vector3 desiredPosition;
    public float dampTime = 0.2f;
    public float screenEdgeBuffer = 8f;
    public float minSize = 6.5f;

    void Awake()
    {
        GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
        myCamera = go.GetComponent<Camera>();
    }

    void FixedUpdate()
    {
        Move();

        Zoom();
    }

    private void Start()
    {
        SetStartPositionAndSize();
    }

    void Update()
    {
    }

    private void Move()
    {
        FindAveragePosition();
        transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref moveVelocity, dampTime);
    }

    private void Zoom()
    {
        float requiredSize = FindRequiredSize();

        myCamera.orthographicSize = Mathf.SmoothDamp(myCamera.orthographicSize, requiredSize, ref zoomSpeed, dampTime);
    }

    /// <summary>
    /// Works in the rig's local space and divides x offsets by aspect to turn a half-width into a
    /// half-height. For example, with aspect 1.6 an x offset of 8 gives 5 and a y offset of 3 gives
    /// 3, so size is 5, plus the buffer of 8 gives 13. With no active target the size is 8.
    /// </summary>
    private float FindRequiredSize()
    {
        Vector3 desiredLocalPos = transform.InverseTransformPoint(desiredPosition);

        float size = 0;

        for (int i = 0; i < targets.Length; i++)
        {
            if (!targets[i].gameObject.activeSelf)
                continue;

            Vector3 targetLocalPos = transform.InverseTransformPoint(targets[i].position);

            Vector3 desiredPosToTarget = targetLocalPos - desiredLocalPos;

            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.y));

            size = Mathf.Max(size, Mathf.Abs(desiredPosToTarget.x) / myCamera.aspect);
        }

        size += screenEdgeBuffer;

        size = Mathf.Max(size, minSize);

        return size;
    }

    private void SetStartPositionAndSize()
    {
        FindAveragePosition();

        transform.position = desiredPosition;

        myCamera.orthographicSize = FindRequiredSize();
    }

    private void FindAveragePosition()
    {
        Vector3 averagePos = new Vector3();
        int numTargets = 0;

        for (int i = 0; i < targets.Length; i++)
        {
            if (!targets[i].gameObject.activeSelf)
                continue;

            averagePos += targets[i].position;
            numTargets++;
        }

        if (numTargets > 0)
            averagePos /= numTargets;

        // Keeps the rig's own height, and with no active target x and z fall to zero.
        averagePos.y = transform.position.y;

        desiredPosition = averagePos;
    }

}
