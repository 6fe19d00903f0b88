/*
 * Moves a flashlight sprite by touch, held one fifth of the screen height above the finger so the
 * finger does not cover the lit area. Awake lines up the four edge sprites around the middle one.
 * A single touch must last 0.2 s before the light follows it, while two touches move it at once.
 * Trigger callbacks keep a list of the ObjectProperties currently under the light, and
 * GoToHintObject glides the light to hintObjectPosition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FlashLightControler : MonoBehaviour
{
    public float draggingSpeed;
    public bool isHoldingItem;
    public Vector3 startPosition;
    public Vector3 offsetVector;
    public List<ObjectProperties> objectsInsideFlashlight;
    public GameObject middlePart;
    public GameObject bottomPart;
    public GameObject topPart;
    public GameObject leftPart;
    public GameObject rightPart;
    public bool canMove;
    public Vector3 hintObjectPosition;

    void Awake()
    {
        objectsInsideFlashlight = new List<ObjectProperties>();
        isHoldingItem = false;
        startPosition = transform.localPosition;

        // The offset is in screen pixels and is added before converting to world space. For
        // example, a screen 1920 pixels tall gives 384.
        offsetVector = new Vector3(0, Screen.height / 5, 0);


        //Set correct dimensions of flashlight
        leftPart.transform.position = middlePart.transform.position + new Vector3(-middlePart.GetComponent<SpriteRenderer>().bounds.extents.x - leftPart.GetComponent<SpriteRenderer>().bounds.extents.x, 0f, 0f);
        // Each edge part is offset by the middle part's extent plus its own, so the two sprites
        // meet edge to edge.
        rightPart.transform.position = middlePart.transform.position + new Vector3(middlePart.GetComponent<SpriteRenderer>().bounds.extents.x + rightPart.GetComponent<SpriteRenderer>().bounds.extents.x, 0f, 0f);
        bottomPart.transform.position = middlePart.transform.position + new Vector3(0f, -middlePart.GetComponent<SpriteRenderer>().bounds.extents.y - bottomPart.GetComponent<SpriteRenderer>().bounds.extents.y, 0f);
        topPart.transform.position = middlePart.transform.position + new Vector3(0f, middlePart.GetComponent<SpriteRenderer>().bounds.extents.y + topPart.GetComponent<SpriteRenderer>().bounds.extents.y, 0f);
    }

    void Update()
    {
        if (GameplayManager.gameStarted)
        {
            if (Input.touchCount == 1 && EventSystem.current.currentSelectedGameObject == null && !canMove)
            {
                Touch touch = Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // A new touch cancels any pending call and starts a new 0.2 s delay before
                        // the light may follow.
                        CancelInvoke("CanMoveSetToTrue");
                        Invoke("CanMoveSetToTrue", 0.2f);
                        break;
                }

            }
            else if (Input.touchCount == 1 && EventSystem.current.currentSelectedGameObject == null && canMove)
            {
                Vector3 newPos = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position + offsetVector);
                newPos.z = transform.position.z;
                // The light covers draggingSpeed × frame time of the remaining gap each frame.
                transform.position = Vector3.Lerp(transform.position, newPos, draggingSpeed * Time.deltaTime);
            }
            else if (Input.touchCount == 2 && EventSystem.current.currentSelectedGameObject == null)
            {
                // With two touches the light follows the first touch at once, ignoring canMove.
                Vector3 newPos = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position + offsetVector);
                newPos.z = transform.position.z;
                transform.position = Vector3.Lerp(transform.position, newPos, draggingSpeed * Time.deltaTime);
            }
            else
            {
                if (Input.touchCount == 0)
                {
                    if (canMove)
                    {
                        // Once all fingers lift, the next single touch has to wait the delay
                        // again.
                        canMove = false;
                    }
                }
            }
        }
    }

    public void CanMoveSetToTrue()
    {
        canMove = true;
    }

    public void GoToHintObject()
    {

        StartCoroutine("GoToHintObjectCoroutine");
    }
    IEnumerator GoToHintObjectCoroutine()
    {
        // The glide uses speed 5. Afterwards draggingSpeed is left at 1, which also sets the speed
        // of later dragging.
        draggingSpeed = 5f;
        // The loop stops within 0.2 units of the target, then the light snaps to it exactly.
        while (Vector3.Distance(transform.position, hintObjectPosition) > 0.2f)
        {
            transform.position = Vector3.Lerp(transform.position, hintObjectPosition, draggingSpeed * Time.deltaTime);
            yield return new WaitForSeconds(Time.deltaTime);
        }
        draggingSpeed = 1f;
        transform.position = hintObjectPosition;
    }

    void OnTriggerStay2D(Collider2D coll)
    {
        // ObjectProperties is looked up on the collider's grandparent. The Contains check keeps
        // each object in the list only once.
        if (coll.transform.parent.parent.GetComponent<ObjectProperties>() != null)
        {
            if (!objectsInsideFlashlight.Contains(coll.transform.parent.parent.GetComponent<ObjectProperties>()))
            {
                objectsInsideFlashlight.Add(coll.transform.parent.parent.GetComponent<ObjectProperties>());
            }
        }
    }

    void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.transform.parent.parent.GetComponent<ObjectProperties>() != null)
        {
            // Leaving the trigger removes that object from the list.
            objectsInsideFlashlight.Remove(coll.transform.parent.parent.GetComponent<ObjectProperties>());
        }
    }
}
