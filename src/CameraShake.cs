/*
 * Jitters a transform every frame by a random offset inside a sphere around the local position
 * taken on enable, using this object's own transform when none is assigned.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public Transform camTransform;

    public float shakeDuration = 5f;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {

            // Offset radius is shakeAmount; shakeDuration and decreaseFactor have no effect here.
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

    }
}
