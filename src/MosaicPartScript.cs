/*
 * Each puzzle tile handles its own input and movement. A short press that barely moves is a tap:
 * the first tap selects a tile and a second tap on another tile swaps the two. A longer press
 * drags the tile, and touching another tile's trigger while dragging swaps them. Every frame the
 * tile glides back to its startPosition, and when it stops in its home slot it brightens, plays
 * its correct animation and asks the manager whether the puzzle is done. All of this goes through
 * the manager's static instance and gameStarted flag.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MosaicPartScript : MonoBehaviour , IPointerDownHandler, IPointerUpHandler {

	public int originalPositionIndex;
	public int currentPositionIndex;
	public float draggingSpeed;
	public bool isHoldingItem;
	public Vector3 startPosition, offsetVector;
	/// <summary>
	/// Gliding home in Update needs both this flag and returningToStartPosition to be true.
	/// </summary>
	public bool returnToStartPosition;
	public bool returningToStartPosition;
	public Vector3 tapStartPosition;
	public bool isTap;

	void Awake () {
		isHoldingItem = false;
		returningToStartPosition = false;
		isTap = false;
		StartCoroutine ("SetStartPositionCoroutine");
	}

	/// <summary>
	/// Waits 0.1 s before recording the resting spot, so it picks up the position set by the
	/// manager's layout coroutine, which waits only 0.04 s.
	/// </summary>
	IEnumerator SetStartPositionCoroutine () {
		yield return new WaitForSeconds (0.1f);
		startPosition = transform.localPosition;
	}

	/// <summary>
	/// A press starts a 0.3 s tap window. SetInputType clears isTap when the window ends, so a
	/// longer hold becomes a drag. CancelInvoke stops an earlier pending call from cutting the new
	/// window short. The tile is moved to the end of its sibling list so it draws above the others.
	/// </summary>
	public void OnPointerDown (PointerEventData eventData) {
		if (MosaicGameManager.gameStarted && !MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet()) {
			isTap = true;
			tapStartPosition = Input.mousePosition;
			CancelInvoke ("SetInputType");
			Invoke ("SetInputType", 0.3f);
			isHoldingItem = true;
			transform.SetAsLastSibling ();
			transform.GetChild (0).GetChild (0).GetComponent<RawImage> ().color = new Color (1f, 1f, 1f, 1f);
		}
	}

	public void OnPointerUp (PointerEventData eventData) {
		if (MosaicGameManager.gameStarted && !MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet()) {
			isHoldingItem = false;
			returningToStartPosition = true;

			// A press counts as a tap only if it is released before the window ends and the
			// pointer moved less than 30 screen units.
			if (isTap && Vector3.Distance (tapStartPosition, Input.mousePosition) < 30f) {
				isTap = false;
				// The first tap highlights this tile and selects it. A tap on a different tile
				// swaps it with the selected one. A second tap on the same tile deselects it.
				if (MosaicGameManager.mosaicGameManager.selectedPart == null) {
					transform.GetChild (0).GetChild (2).gameObject.SetActive (true);
					MosaicGameManager.mosaicGameManager.selectedPart = this;
					SoundManager.Instance.Play_MosaicPartSelected ();
				} else if (MosaicGameManager.mosaicGameManager.selectedPart != this) {
					MosaicGameManager.mosaicGameManager.selectedPart.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
					MosaicGameManager.mosaicGameManager.SwapElements (MosaicGameManager.mosaicGameManager.selectedPart, this);
					MosaicGameManager.mosaicGameManager.selectedPart = null;
				} else {
					MosaicGameManager.mosaicGameManager.selectedPart.transform.GetChild (0).GetChild (2).gameObject.SetActive (false);
					MosaicGameManager.mosaicGameManager.selectedPart = null;
				}
			}
		}
	}

	public void SetInputType () {
		isTap = false;
	}

	public void OnApplicationPause (bool paused) {
		if (paused) {
			isHoldingItem = false;
			returningToStartPosition = true;
		}
	}

	void Update () {
		// Dragging is skipped while a tile is selected, so a tap selection blocks drags. The
		// screen point gets depth 100 before ScreenToWorldPoint, and Lerp eases the tile toward
		// the pointer instead of snapping.
		if (isHoldingItem && MosaicGameManager.mosaicGameManager.selectedPart == null && !isTap) {
			Vector3 position = Input.mousePosition + offsetVector;
			position.z = 100f;
			transform.position = Vector3.Lerp (transform.position, Camera.main.ScreenToWorldPoint (position), draggingSpeed * Time.deltaTime);
		}
		//Returning To Start Position
		if (!isHoldingItem && returnToStartPosition && returningToStartPosition) {
			Vector3 position = startPosition;
			position.z = 10f;
			// Glides at two-thirds of the drag speed and snaps into place once within 0.2 units,
			// which ends the glide.
			transform.localPosition = Vector3.Lerp (transform.localPosition, position, (draggingSpeed * Time.deltaTime) / 1.5f);
			if (Vector3.Distance (transform.localPosition, position) < 0.2f) {
				transform.localPosition = position;
				returningToStartPosition = false;
				if (currentPositionIndex == originalPositionIndex) {
					transform.GetChild (0).GetChild (0).GetComponent <RawImage> ().color = new Color (1, 1, 1);
					// The correct animation plays only when no tap selection is pending and it is
					// not already playing, so it does not restart on repeat arrivals.
					if (MosaicGameManager.mosaicGameManager.selectedPart == null) {
						if (!GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("PuzzlePartCorrect")) {
							GetComponent<Animator> ().Play ("PuzzlePartCorrect", 0, 0);
							SoundManager.Instance.Play_MosaicPartCorrect ();
						}
					}
					if (MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet () && MosaicGameManager.gameStarted) {
						MosaicGameManager.mosaicGameManager.GameFinished ();
					}
				}
				else {
					GetComponent<Animator> ().Play ("Empty", 0, 0);
					transform.GetChild (0).GetChild (0).GetComponent <RawImage> ().color = new Color (0.7f, 0.7f, 0.7f);
				}
			}
		}
	}

	void OnTriggerEnter2D (Collider2D coll) {
		// Contact only swaps while this tile is held, and releasing it right away limits a drag to
		// one swap.
		if (isHoldingItem && coll.tag == "MosaicPart") {
			MosaicGameManager.mosaicGameManager.SwapElements (this, coll.GetComponent<MosaicPartScript> ());
			isHoldingItem = false;
		}
	}
}
