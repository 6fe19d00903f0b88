using System.Collections;
using System;
using UnityEngine;

/// <summary>
/// Pinch-zoom and one-finger pan for an orthographic camera, kept inside the background's collider
/// bounds. Every move ends by clamping the position so the half-extents of the view never leave
/// that rectangle.
/// </summary>
public class CameraZoom : MonoBehaviour
{
    public GameObject background;
    //Max and min zoom levels for camera orthographic size
    private Camera linkedCamera;
    BoxCollider2D boxCollider;
    private const float minCameraSize = 2.5f;
    private const float maxCameraSize = 5.1f;
    //Dots per inch 
    private const float defaultDPI = 72.0f;
    private const float dpcmFactor = 2.54f;
    private const float zoomFactor = 4;

    //states to check if camera is moved or not
    bool isMousePressed, isMidPointCalculated;
    //for moving zoomed camera
    Vector3 origin;
    Vector3 difference;

    //dots per centimeter
    float dpcm;

    //swipe len in cm
    float swipeCm;

    //dots per inch
    float dpi;

    //Minimum swipe length to do something in cm
    private const float minSwipeLength = 0.25f;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    private float maxSwipeLenghtInThisSwipe;

    //bool for checking whether there was a swipe or tap
    private bool wasSwipe;
    private bool waitForAnotherImput;
    private float elapsedTime;

    Vector2 touchDeltaPosition;
    bool smoothEnd;
    Vector2 realPosition;

    bool smoothZoom;
    float deltaMagnitudeDiff;

    //To store positions of two fingers during multi-touch
    Vector2 prevDist = Vector2.zero;
    Vector2 curDist = Vector2.zero;
    //For storing mid point of two fingers during multi-touch
    Vector2 midPoint = Vector2.zero;

    // The time took for camera to get from one size to another
    float totalTime = 0.5f;

    // Integer that represent camera movement speed when changing size;
    int zoomMovementSpeed = 10;

    // affects zoom speed
    [SerializeField]
    float orthoZoomSpeed = 0.5f;

    // Camera velocity used for smooth damping towards the zoom point
    Vector3 velocity = Vector3.zero;

    void Start()
    {
		background = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage"); 
        // The collider exists only to supply bounds. It is sized once here to the starting view,
        // so the camera can pan only once it is zoomed below that starting size.
        background.AddComponent<BoxCollider2D>();
        boxCollider = background.GetComponent<BoxCollider2D>();
        linkedCamera = GetComponent<Camera>();
        
        //Determine dpi of the screen and its dots per cm
        float height = linkedCamera.orthographicSize * 2.0f;
        // This is the full view width, since height is twice the orthographic size. Elsewhere
        // "width" is the half-width, orthographicSize times the aspect ratio.
        float width = height * Screen.width / Screen.height;

        boxCollider.size = new Vector2(width, height);

        // Screen.dpi reports 0 when the device gives no value, so 72 dpi is used instead.
        dpi = (Screen.dpi == 0) ? defaultDPI : Screen.dpi;
       
        // Converts dots per inch to dots per centimetre, for example 326 dpi / 2.54 ≈ 128 dots per
        // cm.
        dpcm = dpi / dpcmFactor;
        
        //To check if its tablet on runtime, if so deactivate this script
        if (IsTablet())
        {
            // The flags below are still set after disabling; only Update stops running.
            this.enabled = false;
        } 

        //Enable multi-touch on the screen
        Input.multiTouchEnabled = true;

        isMousePressed = isMidPointCalculated = false;
    }

    /// <summary>
    /// Returns true when the screen diagonal is at least 6 inches. For example, 1080x1920 at 400
    /// dpi is 2.7 x 4.8 inches, about 5.5 inches, so not a tablet. A dpi of 0 tells no size, so
    /// the result is false.
    /// </summary>
    public static bool IsTablet()
    {
        try
        {
            if (Screen.dpi == 0)
                return false;
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;

            double screenSizeInInches = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));

            return screenSizeInInches >= 6.0;
        }
        catch (UnityException)
        {
            return false;
        }
    }

    //Update is called every frame
    void Update()
    {
        // Input is ignored entirely until gameplay has started.
        if (GameplayManager.gameStarted)
        {
            // Zoom runs before move, so isZooming is already set when MoveFunction checks it this
            // frame.
            ZoomFunction();
            MoveFunction();
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Ended)
                {
                    // Lifting the first finger allows the next pinch to pick a new midpoint.
                    wasSwipe = isMidPointCalculated = false;
                }
            }
        }
    }

    void MoveFunction()
    {
        //moving zoomed-in scene
        //if single tap turn off movement, we want movable only for swipes
        if(Input.touchCount == 1 && (linkedCamera.orthographicSize < maxCameraSize) && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode != (int)GameMode.FINDDIFFS)
        {
            //FIRST TOUCH - HERE GET INITIAL POSITIONS OF THE OBJECT TO BE MOVED
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // The pan below works only when the camera is smaller than max size, meaning
                // zoomed in.
                realPosition = linkedCamera.transform.position;
                //Store first press position
                firstPressPos = Input.GetTouch(0).position;
            }
            //GOING TOWARDS SECOND TOUCH - THIS IS WHERE STUFF GOES DOWN 
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
				//Store second press position
                secondPressPos = Input.GetTouch(0).position;

				//create vector from first press and second press position
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
				swipeCm = currentSwipe.magnitude / dpcm;

                    GameplayManager.gameplayManager.isMovingZoomedImage = true;

                    // This is the world-space distance the finger moved since the last frame.
                    // Adding it moves the camera opposite to the finger, so the picture follows
                    // the finger.
                    touchDeltaPosition = linkedCamera.ScreenToWorldPoint(firstPressPos) - linkedCamera.ScreenToWorldPoint(secondPressPos);
                    //move the camera according to the delta       
                    linkedCamera.transform.position += new Vector3(touchDeltaPosition.x, touchDeltaPosition.y, 0);
					//for inertia, we make realposition follow the position that touch delta implies
					realPosition -= new Vector2(touchDeltaPosition.x, touchDeltaPosition.y);

					// This is the half-height. It is paired with the half-width so the clamp keeps
					// the whole view inside the bounds.
					float height = linkedCamera.orthographicSize;
					float width = height * Screen.width / Screen.height;

					Vector3 position = linkedCamera.transform.position;             
					Bounds bounds = boxCollider.bounds;

					linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
						                                              Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
						                                              position.z);

                    // The current position becomes the next frame's start, so each frame applies
                    // only that frame's delta.
                    firstPressPos = secondPressPos;
            }
			//FINGER IS UP, swipes object with smooth deceleration. 
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothEnd = true;
            }
        }

        else if(Input.touchCount == 1 && (linkedCamera.orthographicSize < maxCameraSize) && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode == (int)GameMode.FINDDIFFS)
        {
            //FIRST TOUCH - HERE GET INITIAL POSITIONS OF THE OBJECT TO BE MOVED
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                realPosition = linkedCamera.transform.position;
                //Store first press position
                firstPressPos = Input.GetTouch(0).position;
            }
			//GOING TOWARDS SECOND TOUCH - THIS IS WHERE STUFF GOES DOWN 
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
				//Store second press position
                secondPressPos = Input.GetTouch(0).position;

                // In this mode, dragging does not pan. Holding a finger within 40 pixels of a
                // screen edge scrolls toward that edge instead.
                if((secondPressPos.x < 40.0f) || (secondPressPos.x > Screen.width - 40.0f)
                    || (secondPressPos.y < 40.0f) || (secondPressPos.y > Screen.height - 40.0f))
                {
                    GameplayManager.gameplayManager.isMovingZoomedImage = true;

                    Vector3 moveToPos = Camera.main.ScreenToViewportPoint(secondPressPos);

                    // The viewport position is between 0 and 1, so the offset from centre is at
                    // most ±0.5. Times 0.12, that is at most 0.06 world units per frame, for
                    // example at the right edge x=1 gives +0.06.
                    linkedCamera.transform.position += new Vector3((moveToPos.x - 0.5f) * 0.12f, (moveToPos.y - 0.5f) * 0.12f, 0);

                    float height = linkedCamera.orthographicSize;
                    float width = height * Screen.width / Screen.height;

                    Vector3 position = linkedCamera.transform.position;
                    Bounds bounds = boxCollider.bounds;

                    linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                        Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                        position.z);
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothEnd = true;
            }
        }
        else 
        {
            if (smoothEnd)
            {
                //inertia, deceleration off smooth things
                touchDeltaPosition = Vector3.Lerp(touchDeltaPosition, Vector3.zero, 1f * 0.2f);
				linkedCamera.transform.Translate(touchDeltaPosition.x * (Time.deltaTime * 1.5f), touchDeltaPosition.y * (Time.deltaTime * 1.5f), 0f);

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 position = linkedCamera.transform.position;             
                Bounds bounds = boxCollider.bounds;

                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                                                              Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                                                              position.z);

                // Inertia stops once the remaining delta is within 0.01 world units.
                if (Vector3.Magnitude(touchDeltaPosition) >= -0.01f && Vector3.Magnitude(touchDeltaPosition) <= 0.01f)
                {
                    smoothEnd = false;
                }
            }
            // This starts on every frame without one or two touches. Each coroutine waits until
            // all fingers lift and then clears the state flags.
            StartCoroutine(Wait());
        }
    }

    void ZoomFunction()
    {
        //this is the part for zooming using multiple fingers on mobile devices
        if (Input.touchCount == 2)
        {
            // This blocks one-finger panning until Wait clears the flag after all touches end.
            GameplayManager.gameplayManager.isZooming = true;

            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;


            // Find the difference in the distances between each frame.
            if(touchDeltaMag != prevTouchDeltaMag)
                deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
            // Fingers that rest zoom nothing; the rate is kept only on the frame the first finger
            // lifts, for the decaying zoom below.
            else if(touchZero.phase != TouchPhase.Ended)
                deltaMagnitudeDiff = 0;
            // ... change the orthographic size based on the change in distance between the touches.
            linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
            
            // ... and make sure the orthographic size stays within the zoom limits.
            linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

            // The zoom pulls toward the pinch point only while the size is at or above 2.6, not
            // near the minimum of 2.5.
            if (linkedCamera.orthographicSize >= 2.6f)
            {
                // The midpoint is fixed at the start of a pinch, so the target does not drift as
                // the fingers move.
                if (!isMidPointCalculated)
                {
                    isMidPointCalculated = true;
                    
                    midPoint = new Vector2(
                        touchZero.position.x + (touchOne.position.x - touchZero.position.x) / 2f,
                        touchZero.position.y + (touchOne.position.y - touchZero.position.y) / 2f
                        );
                    midPoint = linkedCamera.ScreenToWorldPoint( midPoint);
                }

                // z is fixed at -10 so the camera stays in front of the scene plane.
                linkedCamera.transform.position = Vector3.SmoothDamp(linkedCamera.transform.position, new Vector3(midPoint.x, midPoint.y, -10), ref velocity, zoomMovementSpeed * Time.deltaTime);
            }

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;
            Vector3 position = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;

            linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                position.z);


            // Lifting the first finger of the pinch hands over to the decaying zoom below.
            if(Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothZoom = true;
            }
        }
        else
        {
            if (smoothZoom)
            {
                // After the pinch, the zoom rate loses 10% per frame. It stops once it is within
                // ±0.1.
                deltaMagnitudeDiff = Mathf.Lerp(deltaMagnitudeDiff, 0, 0.1f);
                // ... change the orthographic size based on the change in distance between the touches.
                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
                linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;

                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                    Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                    position.z);

                if (deltaMagnitudeDiff >= -0.1f && deltaMagnitudeDiff <= 0.1f)
                {
                    smoothZoom = false;
                }
            }

            StartCoroutine(Wait());
        }
    }

    /// <summary>
    /// This method is empty.
    /// </summary>
    void PanZoomedCamera()
    {
    }

    //This is for zooming using keyboard arrow keys
    void ZoomWithArrowKeys() {
        if (Input.GetKey(KeyCode.UpArrow) && linkedCamera.orthographicSize <= maxCameraSize && linkedCamera.orthographicSize > minCameraSize){
                linkedCamera.orthographicSize -= 0.1f;
				if(linkedCamera.orthographicSize < minCameraSize) {
					linkedCamera.orthographicSize = minCameraSize;
				}

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;

                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                    Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                    position.z);
        }

        else if (Input.GetKey(KeyCode.DownArrow) && linkedCamera.orthographicSize >= minCameraSize && linkedCamera.orthographicSize < maxCameraSize)
        {
                linkedCamera.orthographicSize += 0.1f;
				if(linkedCamera.orthographicSize > maxCameraSize) {
					linkedCamera.orthographicSize = maxCameraSize;
				}

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;

                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                    Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                    position.z);
        }
    }

    IEnumerator Wait()
    {
        while (Input.touchCount > 0)
        {
            yield return null;
        }
        // All gesture flags reset together once no finger remains on the screen.
        GameplayManager.gameplayManager.isMovingZoomedImage = GameplayManager.gameplayManager.isZooming = isMidPointCalculated = false;
        // The view counts as zoomed in unless the size is exactly the maximum. The clamps and
        // ZoomOut can set exactly that value.
        GameplayManager.gameplayManager.isZoomedIn = linkedCamera.orthographicSize == maxCameraSize ? false : true;
    }

    /// <summary>
    /// Smoothly zooms the camera back out and invokes the callback, if one is given, when done.
    /// </summary>
    public void StartZoomingOut(Action callback)
    {
        StartCoroutine(ZoomOut(callback));
    }

    //Zooming camera back to beginning with smooth zoom
    IEnumerator ZoomOut(Action callback)
    {
        //lerp in deltaTime
        while(elapsedTime < totalTime)
        {
			elapsedTime += Time.deltaTime;

			// The lerp starts from the current size each frame with a growing t. It eases quickly
			// and reaches max size exactly when t reaches 1, after totalTime (0.5 s).
			float height = Mathf.Lerp (linkedCamera.orthographicSize, maxCameraSize, elapsedTime / totalTime);
			if (linkedCamera.orthographicSize < maxCameraSize) {
				linkedCamera.orthographicSize = height;

                height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;

                linkedCamera.transform.position = new Vector3(Mathf.Clamp(position.x, bounds.min.x + width, bounds.max.x - width),
                    Mathf.Clamp(position.y, bounds.min.y + height, bounds.max.y - height),
                    position.z);
			}
                
            yield return null;       
        }

        // The timer resets only after the loop ends, so the next zoom-out starts from zero. Two
        // overlapping zoom-outs share this timer.
        elapsedTime = 0f;

        // The callback runs once, after the final frame, even if the camera was already at max
        // size.
        if (callback != null) callback();
    }
}
