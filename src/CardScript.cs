/*
 * Handles one card in a memory game. Clicking a face-down card turns it up and adds it to the
 * shared MemoryGameManager.clickedCards list, which holds at most two cards. The second click
 * starts CheckCards on that card. After half a second CheckCards compares the two index values and
 * either turns both back or marks them done, adds points, updates the hit counter and ends the
 * game when every pair is found. Hint cards have their idle animation restarted whenever a wrong
 * pick makes the hint relevant again.
 */
using UnityEngine;
using System.Collections;

public class CardScript : MonoBehaviour {

    public Sprite image;
    public bool done;
    public bool turned;
    /// <summary>
    /// Two cards match when their index values are equal.
    /// </summary>
    public int index;
    Animator anim;
    // Use this for initialization
    void Start () {
        // Every animation plays on the first child's Animator, not on this object.
        anim = transform.GetChild(0).GetComponent<Animator>();
        turned = false;
        done = false;
    }

    void OnMouseDown()
    {
        // A click counts only when the game is not paused, fewer than two cards are up, and this
        // card is neither matched nor already turned.
        if (!MemoryGameManager.gamePaused && MemoryGameManager.clickedCards.Count < 2 && !done && !turned )
        {
            MemoryGameManager.clickedCards.Add(this);
            anim.Play("TurnFront");
            SoundManager.Instance.Play_CardTurnedFront();
            if (!MemoryGameManager.memoryGameManager.hintCards.Contains(this))
            {
                // Choosing a non-hint card as the first of a pair restarts both hint cards'
                // CardIdle animation from the start. A non-empty hintCards is indexed at 0 and 1,
                // so it must hold two cards.
                if (MemoryGameManager.clickedCards.Count < 2 && MemoryGameManager.memoryGameManager.hintCards.Count > 0)
                {
                    MemoryGameManager.memoryGameManager.hintCards[0].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                    MemoryGameManager.memoryGameManager.hintCards[1].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                }
            }
            
            turned = true; 
            // Whichever card is clicked second runs the check.
            if (MemoryGameManager.clickedCards.Count == 2)
            {
                StartCoroutine(CheckCards());
            }
        }
    }

    public void TurnToImage()
    {
        
    }

    public void TurnToBack()
    {

    }

    public void Paired()
    {
        
    }

    IEnumerator CheckCards()
    {
        
        // The delay keeps both faces visible before they are compared.
        yield return new WaitForSeconds(0.5f);
            if (MemoryGameManager.clickedCards[0].index != MemoryGameManager.clickedCards[1].index)
            {
                MemoryGameManager.clickedCards[0].transform.GetChild(0).GetComponent<Animator>().Play("TurnBack");
                MemoryGameManager.clickedCards[1].transform.GetChild(0).GetComponent<Animator>().Play("TurnBack");
            if (MemoryGameManager.memoryGameManager.hintCards.Count > 0)
            {
                if (!MemoryGameManager.clickedCards.Contains(MemoryGameManager.memoryGameManager.hintCards[0]))
                {
                   MemoryGameManager.memoryGameManager.hintCards[0].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                }
                if (!MemoryGameManager.clickedCards.Contains(MemoryGameManager.memoryGameManager.hintCards[1]))
                {
                    MemoryGameManager.memoryGameManager.hintCards[1].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                }
            }
                
                SoundManager.Instance.Play_WrongCardsSelected();
                // Clearing turned and the list makes both cards clickable again.
                MemoryGameManager.clickedCards[0].GetComponent<CardScript>().turned = false;
                MemoryGameManager.clickedCards[1].GetComponent<CardScript>().turned = false;
                MemoryGameManager.clickedCards.Clear();

            }
            else
            {
                SoundManager.Instance.Play_CorrectCardsSelected();
            // Only the first clicked card is checked against the hint list. A match there removes
            // the hint.
            if (MemoryGameManager.memoryGameManager.hintCards.Contains(MemoryGameManager.clickedCards[0]))
            {
                MemoryGameManager.memoryGameManager.hintCards.Clear();
            }

            // A pair scores three times the basic points, shown at the second card's position.
            GameplayManager.gameplayManager.ObjectHitAnimationPlay(MemoryGameManager.clickedCards[1].transform.position, GlobalVariables.basicPointsValue * 3);
            MemoryGameManager.clickedCards[0].done = true;
                MemoryGameManager.clickedCards[0].transform.GetChild(0).GetComponent<Animator>().Play("DoneAnimation");
                MemoryGameManager.clickedCards[1].done = true;
                MemoryGameManager.clickedCards[1].transform.GetChild(0).GetComponent<Animator>().Play("DoneAnimation");
                MemoryGameManager.clickedCards.Clear();
                MemoryGameManager.hits++;
                // Displayed as, for example, "3 / 8".
                MemoryGameManager.memoryGameManager.numberOfHitsTextHolder.text = MemoryGameManager.hits.ToString() + " / " + MemoryGameManager.memoryGameManager.numberOfPairs.ToString();
                if (MemoryGameManager.hits == MemoryGameManager.memoryGameManager.numberOfPairs)
                {
                   MemoryGameManager.memoryGameManager.FinishedGame();
                }
            }
            // After every check, whether or not the cards matched, the first two pooled objects
            // are hidden if the first one is active.
            if (LevelControler.Instance.findTheDifferencePool[0].activeInHierarchy)
            {
                LevelControler.Instance.findTheDifferencePool[0].SetActive(false);
            LevelControler.Instance.findTheDifferencePool[1].SetActive(false);
            }
    }
}
