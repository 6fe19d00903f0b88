/*
 * Drives an orthographic tutorial camera so that a two-finger pinch zooms it and a one-finger drag
 * pans it. After every change the camera centre is clamped inside the background collider's
 * bounds, so the view stays on the background. Update acts only while TutorialManager.zoomAllowed
 * is set. The first strong pinch or long enough swipe clears that flag, starts a timed zoom or
 * moves the camera, and calls NextStep to advance the tutorial. When the fingers lift, the zoom
 * and pan keep going and slow down. The Wait coroutine then clears the shared TutorialManager
 * flags once no touches remain.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class CameraZoom_Tut : MonoBehaviour
{

    public GameObject background;
    Camera linkedCamera;
    BoxCollider2D boxCollider;

    /// <summary>
    /// Orthographic size is kept between 2.5 and 5, and a size of exactly maxCameraSize counts as
    /// fully zoomed out.
    /// </summary>
    [SerializeField] const float minCameraSize = 2.5f;
    [SerializeField] const float maxCameraSize = 5f;
    [SerializeField] const float zoomFactor = 4f;

    bool isMousePressed;
    bool isMidPointCalculated;
    Vector3 origin;
    Vector3 difference;

    /// <summary>
    /// Pixels per centimetre, taken from dpi in Start, so that swipe lengths can be measured in
    /// centimetres.
    /// </summary>
    float dpcm;
    float swipeCm;
    float dpi;

    /// <summary>
    /// defaultDPI is used when Screen.dpi reports 0. dpcmFactor is centimetres per inch, so 72 dpi
    /// gives about 28.35 pixels per centimetre.
    /// </summary>
    const float defaultDPI = 72f;
    const float dpcmFactor = 2.54f;

    /// <summary>
    /// A swipe must pass 0.25 cm before it counts as a pan. At 28.35 pixels per centimetre that is
    /// about 7.1 pixels.
    /// </summary>
    const float minSwipeLength = 0.25f;
    Vector2 prevDist = Vector2.zero;
    Vector2 curDist = Vector2.zero;
    Vector2 midPoint = Vector2.zero;
    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    /// <summary>
    /// Length in seconds of the ZoomIn and ZoomOut coroutines. Both of them advance and reset the
    /// same elapsedTime field.
    /// </summary>
    float totalTime = 0.5f;
    float maxSwipeLenghtInThisSwipe;


    int zoomMovementSpeed = 10;
    float orthoZoomSpeed = 0.6f;
    Vector3 velocity = Vector3.zero;

    bool wasSwipe;
    bool waitForAnotherImput;
    float elapsedTime;

    Vector2 touchDeltaPosition;
    bool smoothEnd;
    Vector2 realPosition;
    bool smoothZoom;
    float deltaMagnitudeDiff;
    void Start()
    {
        // The bounds of this collider are the area that every camera clamp below keeps the view
        // inside.
        boxCollider = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").GetComponent<BoxCollider2D>();
        linkedCamera = GetComponent<Camera>();
        float viewHeight = linkedCamera.orthographicSize * 2;
        float unitsPerPixel = viewHeight / Screen.height;
        float cameraWidth = unitsPerPixel * Screen.width;

        // A Screen.dpi of 0 means the density is unknown, so 72 is assumed.
        dpi = Screen.dpi == 0 ? defaultDPI : Screen.dpi;
        dpcm = dpi / dpcmFactor;


        // A disabled component gets no Update calls, so tablets get no tutorial zoom or pan from
        // this script.
        if (IsTablet())
            enabled = false;

        Input.multiTouchEnabled = true;

        isMousePressed = isMidPointCalculated = false;
    }

    /// <summary>
    /// Works out the screen diagonal in inches. For example, 1080x1920 at 440 dpi gives 2.45 by
    /// 4.36 inches, a diagonal of about 5.0, so the device counts as a phone.
    /// </summary>
    public static bool IsTablet()
    {
        
        try{
            float screenWidth;
            float screenHeight;
            // A Screen.dpi of 0 tells no size, so the device counts as a phone.
            if (Screen.dpi == 0)
                return false;
            screenWidth = Screen.width / Screen.dpi;
            screenHeight = Screen.height / Screen.dpi;
            double screenDiag = Mathf.Sqrt( Mathf.Pow( screenWidth, 2 ) + Mathf.Pow( screenHeight, 2 ) );
            return ( screenDiag >= 6 );
        }

        catch(UnityException e){
            return false;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (TutorialManager.zoomAllowed)
        {
            // Zoom runs before move, so isZooming, set on a two-finger frame, blocks panning in
            // the same frame.
            ZoomFunction();
            MoveFunction();

            if (Input.touchCount > 0)
            {
                // Lifting the first finger clears the pinch midpoint, so the next pinch works out
                // a new one.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    wasSwipe = isMidPointCalculated = false;
            }
        }
    }

    void MoveFunction()
    {
        // Panning needs exactly one touch, a camera that is not fully zoomed out (size below 5),
        // and no pinch in progress.
        if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && !TutorialManager.isZooming)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // The current camera position becomes the base that each frame's finger movement
                // is subtracted from.
                realPosition = linkedCamera.transform.position;
                firstPressPos = Input.GetTouch(0).position;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                secondPressPos = Input.GetTouch(0).position;
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                // The distance is measured from the press point, not from the last frame, so slow
                // drags still add up past the threshold.
                swipeCm = currentSwipe.magnitude / dpcm;
                if (swipeCm > minSwipeLength)
                {

                    // Clearing zoomAllowed stops Update from calling this method after this frame,
                    // so the move below is a single tutorial step.
                    TutorialManager.isMovingZoomedImage = true;
                    TutorialManager.zoomAllowed = false;
                    TutorialManager.Instance.NextStep();
                    touchDeltaPosition = Input.GetTouch(0).deltaPosition;
                    // The camera moves against the finger. The pixel delta is scaled by twice the
                    // frame time.
                    realPosition -= new Vector2(touchDeltaPosition.x * (Time.deltaTime * 2f), touchDeltaPosition.y * (Time.deltaTime * 2f));
                    // The camera covers 20% of the way to the target each frame instead of jumping
                    // straight to it.
                    linkedCamera.transform.position = Vector3.Lerp(linkedCamera.transform.position, new Vector3(realPosition.x, realPosition.y, linkedCamera.transform.position.z), 0.2f);
                    float orthoCameraHeight = linkedCamera.orthographicSize;
                    // Half-width is half-height times the aspect ratio. For example, size 2.5 on a
                    // 1920x1080 screen gives 4.44.
                    float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
                    Vector3 pos = linkedCamera.transform.position;
                    Bounds bounds = boxCollider.bounds;
                    // The camera centre is kept at least one half-view from each edge, so the
                    // visible rectangle stays inside the background bounds.
                    linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Sets up the coasting pan that runs in the else branch once the touch is gone.
                smoothEnd = true;
            }
        }
        else
        {
            if (smoothEnd)
            {
                // Coasting: each frame the last finger delta shrinks by 20% and moves the camera
                // opposite to it.
                touchDeltaPosition = Vector3.Lerp(touchDeltaPosition, Vector3.zero, 0.2f);
                linkedCamera.transform.Translate(-touchDeltaPosition.x * (Time.deltaTime * 1.5f), -touchDeltaPosition.y * (Time.deltaTime * 1.5f), 0f);
                float orthoCameraHeight = linkedCamera.orthographicSize;
                float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);

                if (Vector3.Magnitude(touchDeltaPosition) <= 0.01f && Vector3.Magnitude(touchDeltaPosition) >= -0.01f)
                {
                    // Coasting stops once the remaining delta is 0.01 pixels or less.
                    smoothEnd = false;
                }
            }


            // This runs on every frame without a single valid touch, so several Wait coroutines
            // can be waiting at once. Each one finishes on the first frame with no touches.
            StartCoroutine(Wait());
        }
    }

    void ZoomFunction()
    {
        if (Input.touchCount == 2)
        {
            TutorialManager.isZooming = true;
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Subtracting each finger's delta gives where it was last frame, so the change in
            // spread can be measured.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            // A pinch frame with no change in spread zooms nothing, except the frame the first
            // finger lifts, which keeps the last speed for the decaying zoom.
            if (prevMagnitude != currentMagnitude)
            {
                // This value is positive when the fingers close (zoom out) and negative when they
                // spread (zoom in). For example, a spread going from 300 to 310 pixels gives -10.
                deltaMagnitudeDiff = prevMagnitude - currentMagnitude;
            }
            else if (touchZero.phase != TouchPhase.Ended)
                deltaMagnitudeDiff = 0;
            // A spread growing by at least 0.15 pixels starts the timed zoom to minimum size. It
            // fires only once, because canZoomIn is cleared.
            if (deltaMagnitudeDiff <= -0.15f && TutorialManager.canZoomIn)
            {
                TutorialManager.zoomAllowed = false;
                TutorialManager.canZoomIn = false;
                StartZoomingIn(() => { TutorialManager.Instance.NextStep(); });
            }
            else if (deltaMagnitudeDiff >= 0.15f && TutorialManager.canZoomOut)
            {
                TutorialManager.zoomAllowed = false;
                TutorialManager.canZoomOut = false;
                StartZoomingOut(() => { TutorialManager.Instance.NextStep(); });
            }
            // The size also follows the pinch directly. For example, -10 × 0.6 × 0.016 s shrinks
            // the size by 0.096.
            linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
            linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

            // Above size 2.6 the camera eases toward the world point between the fingers. That
            // point is worked out once per gesture until isMidPointCalculated is reset.
            if (linkedCamera.orthographicSize >= 2.6f)
            {
                if (!isMidPointCalculated)
                {
                    isMidPointCalculated = true;
                    midPoint = new Vector2(
                        touchZero.position.x + (touchOne.position.x - touchZero.position.x) / 2f,
                        touchZero.position.y + (touchOne.position.y - touchZero.position.y) / 2f);
                    midPoint = linkedCamera.ScreenToWorldPoint(midPoint);
                }
                // z is fixed at -10. velocity is carried across frames by SmoothDamp.
                linkedCamera.transform.position = Vector3.SmoothDamp(linkedCamera.transform.position, new Vector3(midPoint.x, midPoint.y, -10f), ref velocity, zoomMovementSpeed * Time.deltaTime);
            }

            float orthoCameraHeight = linkedCamera.orthographicSize;
            float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);

            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Lifting the first finger starts the slowing zoom in the else branch.
                smoothZoom = true;
            }
        }
        else
        {
            if (smoothZoom)
            {
                // The zoom speed loses 10% per frame. Once it is within ±0.1 the slowing zoom
                // ends.
                deltaMagnitudeDiff = Mathf.Lerp(deltaMagnitudeDiff, 0f, 0.1f);
                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
                linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

                float orthoCameraHeight = linkedCamera.orthographicSize;
                float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);


                if (deltaMagnitudeDiff <= 0.1f && deltaMagnitudeDiff >= -0.1f)
                    smoothZoom = false;
            }

            StartCoroutine(Wait());
        }
    }
    /// <summary>
    /// Mouse-drag panning while zoomed in. origin is fixed at the first press frame, and setting
    /// the camera to origin minus the cursor's offset keeps the grabbed world point under the
    /// cursor.
    /// </summary>
    void PanZoomedCamera()
    {

        if (Input.GetMouseButton(0) && TutorialManager.isZoomedIn)
        {
            difference = linkedCamera.ScreenToWorldPoint(Input.mousePosition) - linkedCamera.transform.position;
            if (!TutorialManager.isMovingZoomedImage)
            {
                TutorialManager.isMovingZoomedImage = true;
                origin = linkedCamera.ScreenToWorldPoint(Input.mousePosition);
            }
        }
        else
        {
            TutorialManager.isMovingZoomedImage = false;
        }

        if (TutorialManager.isMovingZoomedImage)
        {
            linkedCamera.transform.position = origin - difference;


            float orthoCameraHeight = linkedCamera.orthographicSize;
            float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);
        }
    }

    /// <summary>
    /// Holding Up shrinks the size by 0.1 per frame and starts the tutorial zoom-in with NextStep.
    /// Holding Down grows it by 0.1 per frame and does not notify the tutorial.
    /// </summary>
    void ZoomWithArrowKeys()
    {
        if (Input.GetKey(KeyCode.UpArrow) && linkedCamera.orthographicSize <= maxCameraSize && linkedCamera.orthographicSize > minCameraSize)
        {
            linkedCamera.orthographicSize -= 0.1f;
            if (linkedCamera.orthographicSize < minCameraSize)
            {

                linkedCamera.orthographicSize = minCameraSize;
            }

            TutorialManager.zoomAllowed = false;
            TutorialManager.canZoomIn = false;
            StartZoomingIn(() => { TutorialManager.Instance.NextStep(); });
            float orthoCameraHeight = linkedCamera.orthographicSize;
            float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);
        }
        else if (Input.GetKey(KeyCode.DownArrow) && (linkedCamera.orthographicSize >= minCameraSize && linkedCamera.orthographicSize < maxCameraSize))
        {
            linkedCamera.orthographicSize += 0.1f;
            if (linkedCamera.orthographicSize > maxCameraSize)
                linkedCamera.orthographicSize = maxCameraSize;

            float orthoCameraHeight = linkedCamera.orthographicSize;
            float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);
        }
    }

    /// <summary>
    /// Waits until every finger is lifted, then clears the shared gesture flags. isZoomedIn is true
    /// unless the size is exactly maxCameraSize.
    /// </summary>
    IEnumerator Wait()
    {
        while (Input.touchCount > 0)
        {
            yield return null;
        }
        TutorialManager.isMovingZoomedImage = TutorialManager.isZooming = isMidPointCalculated = false;
        TutorialManager.isZoomedIn = (linkedCamera.orthographicSize == maxCameraSize) ? false : true;

    }

    public void StartZoomingOut(System.Action callback)
    {
        // The caller's callback runs after ZoomOut finishes.
        StartCoroutine(ZoomOut(() => { callback(); }));
    }
    public void StartZoomingIn(System.Action callback)
    {
        StartCoroutine(ZoomIn(() => { callback(); }));
    }

    /// <summary>
    /// Each frame the size is lerped from its current value toward 5 with t = elapsed/0.5, so it
    /// eases out. With 0.1 s frames from 2.5 it goes 3.0, 3.8, 4.52, 4.904 and then 5.
    /// </summary>
    IEnumerator ZoomOut(System.Action callback)
    {
        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;
            float lerpedValue = Mathf.Lerp(linkedCamera.orthographicSize, maxCameraSize, elapsedTime / totalTime);

            if (linkedCamera.orthographicSize < maxCameraSize)
            {

                linkedCamera.orthographicSize = lerpedValue;
                float orthoCameraHeight = linkedCamera.orthographicSize;
                float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);

            }
            yield return null;
        }
        // elapsedTime is reset so the next zoom coroutine starts from zero.
        elapsedTime = 0f;
        if (callback != null)
            callback();
    }

    /// <summary>
    /// Works like ZoomOut, but eases toward minCameraSize and only while the size is above it.
    /// </summary>
    IEnumerator ZoomIn(System.Action callback)
    {
        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;
            float lerpedValue = Mathf.Lerp(linkedCamera.orthographicSize, minCameraSize, elapsedTime / totalTime);

            if (linkedCamera.orthographicSize > minCameraSize)
            {

                linkedCamera.orthographicSize = lerpedValue;
                float orthoCameraHeight = linkedCamera.orthographicSize;
                float orthoCameraWidth = orthoCameraHeight * Screen.width / Screen.height;
                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + orthoCameraWidth, bounds.max.x - orthoCameraWidth), Mathf.Clamp(pos.y, bounds.min.y + orthoCameraHeight, bounds.max.y - orthoCameraHeight), pos.z);

            }
            yield return null;
        }
        elapsedTime = 0f;
        if (callback != null)
            callback();
    }

}
