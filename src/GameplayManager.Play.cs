using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Linq;

public partial class GameplayManager : MonoBehaviour {

	/// <summary>
	/// Finds the smallest whole height at which width/height times height rounds to a whole number
	/// at two decimals. For 1920x1080, ratio is about 1.7778, and height = 9 gives 16.00, so the
	/// result is (16, 9). A ratio that never lands on a whole number keeps the loop running.
	/// </summary>
	public static Vector2 GetAspectRatio(int x, int y) {
		float ratio = (float)x / y;

		int height = 0;
		do {
			height++;
		} while(Math.Round(ratio * height, 2) != Mathf.RoundToInt(ratio * height));
		return new Vector2((float)Math.Round(ratio * height, 2), height);
	}

	/// <summary>
	/// Fisher–Yates shuffle in place. Lists of 0 or 1 elements are left unchanged.
	/// </summary>
	public void ShuffleListElements<T>(List<T> list) {
		int n = list.Count;
		while (n > 1) {
			n--;
			// The int overload of Range excludes the max, so n + 1 lets k equal n and an element
			// may stay where it is.
			int k = UnityEngine.Random.Range(0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	void StartGame(){
		if(gameMode!=(int)GameMode.MOSAIC){
			if(tutorialObject!=null){
				tutorialObject.GetComponent<TutorialManager>().ShowTutorial();
			}
			score=0;
			currentBonusPointsMultiplier=1;
			if(tutorialObject==null){
			//if the game has no tutorial, unpause it
				gamePaused=false;
				gameStarted=true;
			}
			if(!GlobalVariables.isAmazon && gameMode!=(int)GameMode.STORY){
				//play the hint button  animation
				StartCoroutine("PLayHintButtonAnimation");
			}
			bonusTimeLeftWhenPaused=0;
			// Backdates the bonus timer by more than bonusTime, so the first hit already falls
			// outside the bonus window and scores base points.
			bonusTimerStartTime=Time.time-bonusTime-2;
			if(GlobalVariables.isAmazon && gameMode!=(int)GameMode.STORY){
				//play the hint button  animation
				StartCoroutine("PLayHintButtonAnimation");
			}
		}
		if(gameMode==(int)GameMode.MOSAIC){
			score=0;
			currentBonusPointsMultiplier=1;
			if(tutorialObject==null){
				//if the game has no tutorial, unpause it
				gamePaused=false;
				gameStarted=true;
			}
			if(!GlobalVariables.isAmazon){
				//play the hint button  animation
				StartCoroutine("PLayHintButtonAnimation");
			}
			bonusTimeLeftWhenPaused=0;
			bonusTimerStartTime=Time.time-bonusTime-2;
			if(GlobalVariables.isAmazon){
				hintFillStartTime=Time.time;
				StartCoroutine("HintProgressCoroutine");
			}
			LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().StartGame();
		}

	}
	/// <summary>
	/// The delay of just under 3 seconds runs before the round starts.
	/// </summary>
	IEnumerator StartGameCountdownPhase(){
		yield return new WaitForSeconds(2.9f);
		StartGame();
	}

	/// <summary>
	/// Mode 6 passes pos in as a world point, while other modes convert it from screen space first.
	/// Only the first two hits are checked, and each hit collider needs a grandparent, because
	/// ObjectProperties is read from parent.parent.
	/// </summary>
	Transform RaycastFunction2D(Vector3 pos, Camera cam){
		RaycastHit2D[] hits;
		if(gameMode!=(int)GameMode.SCENEPARTS){
			hits = Physics2D.RaycastAll(cam.ScreenToWorldPoint(pos), Vector2.zero );
		}else{
			hits = Physics2D.RaycastAll(pos, Vector2.zero );
		}
		if(hits.Length > 0){
			if(hits[0].transform.parent.parent.GetComponent<ObjectProperties>()!=null){
				return hits[0].transform;
			}
			if(hits.Length>1 && hits[1].transform.parent.parent.GetComponent<ObjectProperties>()!=null) {
				return hits[1].transform;
			}
		}

		return null;
	}

	public void SetTouchToBeSwipe(){
		isTap=false;
	}

	// Update is called once per frame
	void Update () {

		//outside game scene
		if(gameMode!=(int)GameMode.MOSAIC && gameMode!=(int)GameMode.MEMORY && gameMode!=(int)GameMode.STORY){
			if(Input.GetMouseButtonDown(0)){
				if(gameStarted && !gamePaused && EventSystem.current.currentSelectedGameObject==null){
					//if  the user clicked in the middle of the screen on the game board
					isTap=true;
					CancelInvoke("SetTouchToBeSwipe");
					// A release within 0.2 seconds of the press counts as a tap. After that,
					// SetTouchToBeSwipe clears isTap and the release is ignored. Cancelling first
					// keeps a timer left over from an earlier press from ending this press's
					// window early.
					Invoke("SetTouchToBeSwipe",0.2f);
				}
			}

			//outside game scene
			if(Input.GetMouseButtonUp(0)){
				if(isTap && gameStarted && !gamePaused && EventSystem.current.currentSelectedGameObject==null && !isZooming){
					//if  the user clicked in the middle of the screen on the game board
					Transform result;
					if(gameMode!=(int)GameMode.FINDDIFFS){
						//not find the difference mode
						//then i can raycast normal
						result = RaycastFunction2D(Input.mousePosition, Camera.main);
					}else{
						// Spot-the-difference shows two boards side by side, and the right one is
						// drawn by its own camera, so the screen half picks the camera to raycast
						// with.
						if(Input.mousePosition.x <= Screen.width/2 ){
							//if we hit the left half board
							//then raycast using main camera
							result = RaycastFunction2D(Input.mousePosition, Camera.main);
						}else{
							//if we hit the right half board
							//then raycast using find the difference camera
							result = RaycastFunction2D(Input.mousePosition, findTheDifferenceCamera.GetComponent<Camera>());
						}
					}
					//check to see if  the hit object is one of the hidden objects
					if(result != null && currentHiddenObjects.Contains(result.transform.parent.parent.GetComponent<ObjectProperties>())){
						//user hit hidden object
						if(gameMode!=(int)GameMode.FLASHLIGHT){
							ElementHitFunction(result);
						}else{
							//tha game mode is flashlight
							if(flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().objectsInsideFlashlight.Contains( result.transform.parent.parent.GetComponent<ObjectProperties>() ) ){
								//if the hidden object is inside flashlight
								ElementHitFunction(result);
							}else{
								//if the hidden object is NOT inside flashlight
								ElementMissFunction();
							}
						}
					}else{
						//user hit other elements in game board
						ElementMissFunction();
					}

				}
			}
		}

		//universal- pause the game
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(gamePaused){
				UnpauseGame();
			}else{
				PauseGame();
			}
		}

		// Key C hits the first current hidden object directly, without a tap or a raycast.
		if(Input.GetKeyDown(KeyCode.C) && currentHiddenObjects.Count > 0){
			//automatically hit a randon object
			ElementHitFunction(currentHiddenObjects[0].gameObject.transform.Find("AnimationHolder/ObjectSprite"));
		}

	}
	/// <summary>
	/// Setting both values to -bonusTime makes bonusTimerStartTime + bonusTime equal 0, which is
	/// below Time.time. The next hit therefore takes the non-bonus branch and restarts the
	/// multiplier.
	/// </summary>
	void ElementMissFunction(){
		//pause the bonus 
		bonusTimerStartTime=-bonusTime;
		//also set the time left when paused at 0
		bonusTimeLeftWhenPaused=-bonusTime;
		LevelControler.Instance.bonusPointsTimeBar.fillAmount=0;

		ObjectMissAnimationPlay();

		// Misses only count toward the timeout while each one falls within clicksTimeoutTime of
		// the previous miss. Each miss restarts the window, and a slower miss resets the counter's
		// start time.
		if(Time.time<clicksTimeoutStartTime+clicksTimeoutTime){
			//if the user hit again in the timeframe set, increment the numebr of clicks registered
			clicksTimeoutStartTime=Time.time;
			clicksTimeoutCounter++;
			// Equality, not >=, is the check, so the counter is zeroed when the pause is triggered
			// and a fresh count is needed for the next pause.
			if(clicksTimeoutCounter==clicksTimeoutMaxClicks){
				//if the user has over x missing clicks
				clicksTimeoutCounter=0;
				StartCoroutine("PauseCountDownAfterRepetitveClicks");
			}
		}else{
			//if the user has not hit in the last x seconds
			//reset the timeout time default start value
			clicksTimeoutStartTime=Time.time;
		}
		SoundManager.Instance.Play_Wrong();
	}

	/// <summary>
	/// Disabling the collider first keeps repeated taps from hitting the same object twice.
	/// </summary>
	public void ElementHitFunction(Transform colliderHit){
		//remove object spam
		colliderHit.GetComponent<BoxCollider2D>().enabled=false;

		// The index is taken before either list changes. The replacement object is appended, which
		// leaves this index valid until the RemoveAt below.
		int index=currentHiddenObjects.IndexOf(colliderHit.transform.parent.parent.GetComponent<ObjectProperties>());


		//check to see if we have addinitional points from time bonus
		if(bonusTimerStartTime+bonusTime>Time.time){
			//if the thime is greater that 0 we still have bonus points to collect
			AddPoints(basicPointsValue*currentBonusPointsMultiplier);
			coinsCollected=coinsCollected+2;
			ObjectHitAnimationPlay(colliderHit.transform.parent.FindChild("Pivot").transform.position,basicPointsValue*currentBonusPointsMultiplier);

			//check to see if the multiplier can be incerased
			if(currentBonusPointsMultiplier<maxBonusPointsMultiplier){
				//increase points gained when time hits empty
				currentBonusPointsMultiplier++;
			}

			//reset the bonus time timer
			bonusTimerStartTime=Time.time;
		}else{
			//if we don't have bonus points, reset the multiplier to base 1
			currentBonusPointsMultiplier=1;
			// Outside the window the hit scores base points at x1 and gives 1 coin. The multiplier
			// is then set to 2, so a follow-up hit within bonusTime earns double.
			AddPoints(basicPointsValue);

			bonusTimerStartTime=Time.time;

			coinsCollected=coinsCollected+1;
			ObjectHitAnimationPlay(colliderHit.transform.parent.FindChild("Pivot").transform.position,basicPointsValue);
			currentBonusPointsMultiplier=2;

		}

		//check hinted element to see if it was the one hit
		if(hintedObjectIndex!=-1 && hintedObjectIndex == index && gameMode!=(int)GameMode.ANAGRAM){
			//reset the hinted bonus
			hintedObjectIndex=-1;
			// Moves the hint marker off-screen and resets its animation once the hinted object has
			// been found.
			LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition=new Vector3(-2200,0,0);
			LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle",0,0f);
		}

		if(remainingHiddenObjectsList.Count>0){
			//enable next element in line to be hitable
			if(gameMode!=(int)GameMode.SCENEPARTS){
				//if nor challenge mode
				remainingHiddenObjectsList[0].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled=true;
			}else{
				//if challenge mode
				remainingHiddenObjectsList[0].transform.FindChild("AnimationHolder/ScenePartImage").GetComponent<Collider2D>().enabled=true;
			}

			//add next hidden object to the hidden objects list
			currentHiddenObjects.Add(remainingHiddenObjectsList[0]);
		}

		// This must run before RemoveAt(index), since it reads the entry being removed.
		RefreshInterfaceOfferedHiddenObjects(currentHiddenObjects[index]);
		if(remainingHiddenObjectsList.Count>0){
			remainingHiddenObjectsList.RemoveAt(0);
		}
		currentHiddenObjects.RemoveAt(index);
		// Removing an entry below the hinted one shifts the hinted one down a slot, so its index
		// is looked up again by reference.
		if(hintedObjectIndex!=-1 && hintedObjectIndex>index){
			hintedObjectIndex=currentHiddenObjects.IndexOf(hintedGameObject);
		}

		//change the second midle progress bar value
		StopCoroutine("BonusProgresBarCoroutine");
		StopCoroutine("BonusProgresBarCoroutineAfterPause");
		StartCoroutine("BonusProgresBarCoroutine");

		//call the anumatyion for the specific object
		//make tap animation only for the modes where an object is tapped
		if(gameMode!=(int)GameMode.FINDDIFFS){
			colliderHit.transform.parent.GetComponent<Animator>().Play("ObjectClicked",0,0f);
		}

		//update number of characters on find the difference level
		if(gameMode==(int)GameMode.FINDDIFFS){
			// Shows found out of total. For example, 10 total with 7 still listed shows "3 / 10".
			LevelControler.Instance.findTheDifferenceText.text=(hiddenObjectsNumber-currentHiddenObjects.Count).ToString()+" / "+hiddenObjectsNumber.ToString();
		}

		//object sound
		if(colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick!=null &&SoundManager.soundOn==1){
			colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Stop();
			colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().StopIdleSoundCoroutine();
			colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().clip=colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick;
			colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Play();
		}else{
			//play default object click sound
			SoundManager.Instance.Play_CorrectClick();

		}

		//element particles if there is any
		if(colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>()!=null){
			colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>().Play();
		}

		//timeout controler
		//reset the number and the time for the controler
		clicksTimeoutStartTime=Time.time;
		clicksTimeoutCounter=0;
		//animation for hint button restart
		if(!GlobalVariables.isAmazon){
			StopCoroutine("PLayHintButtonAnimation");
			StartCoroutine("PLayHintButtonAnimation");
		}

		// The round ends only when no current objects remain. The remaining queue refills this
		// list one object per hit.
		if(currentHiddenObjects.Count==0){
			GameOver();
		}
	}


	public void ObjectMissAnimationPlay(){
		// Uses the first inactive pooled miss graphic. When all of them are active, no effect is
		// shown.
		for(int i=0;i<LevelControler.Instance.missGraphicsPool.Length;i++){
			if(!LevelControler.Instance.missGraphicsPool[i].activeInHierarchy){
				//if the miss minigame is not active to play in the scene
				//get click position
				Vector3 position=Camera.main.ScreenToWorldPoint(Input.mousePosition);
				position.z=0;

				//activate minigame
				LevelControler.Instance.missGraphicsPool[i].SetActive(true);

				//add animation halo to the current clicked position in the scene
				SetObjectPositionToCanvasPosition(LevelControler.Instance.missGraphicsPool[i],position);

				//add animation to the minigame
				LevelControler.Instance.missGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectMiss",0,0f);
				//nothing left to do
				break;
			}
		}
	}

	public void ObjectHitAnimationPlay(Vector3 position, int pointsNumber){
		for(int i=0;i<LevelControler.Instance.hitGraphicsPool.Length;i++){
			if(!LevelControler.Instance.hitGraphicsPool[i].activeInHierarchy){
				//activate minigame
				LevelControler.Instance.hitGraphicsPool[i].SetActive(true);
				if(gameMode!=(int)GameMode.FINDDIFFS){
					//for all modes other than find the difference mode change the object appearance in the scene
					//add animation to the current object in the scene
					SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i],position);
				}else{
					//if find the difference mode then only change the object appearince on one of the boards
					if(Input.mousePosition.x <= Screen.width/2 ){
						//if the object hit is in the left half of the screen
						//add animation to the current object in the scene
						SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i],position);
					}else{
						//if the object hit in in the right half of the screen
						//add animation to the current object in the scene
						SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i],position+new Vector3(halfScreenWidth,0,0));
					}
				}


				if(gameMode!=(int)GameMode.MEMORY){
					// Shows the multiplier after the hit has already raised it. Mode 9 shows no
					// multiplier.
					LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetXText("X "+currentBonusPointsMultiplier.ToString());
				}else{
					LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetXText(string.Empty);
				}

				string pointsNumberFormatString=string.Empty;
				// Points are written with dots as thousands separators. For example, 1,500,000
				// gives "1.500.000 PTS" and 2,500 gives "2.500 PTS". Mode 9 shows three times the
				// base value.
				if(gameMode!=(int)GameMode.MEMORY){
					if(basicPointsValue>=1000000){
						pointsNumberFormatString=pointsNumberFormatString+(basicPointsValue/1000000).ToString()+".";
						pointsNumberFormatString=pointsNumberFormatString+((basicPointsValue%1000000)/1000).ToString("000")+"."+(basicPointsValue%1000).ToString("000")+" PTS";
					}else if(basicPointsValue>=1000){
						pointsNumberFormatString=pointsNumberFormatString+(basicPointsValue/1000).ToString()+"."+(basicPointsValue%1000).ToString("000")+" PTS";
					}else if(basicPointsValue<1000){
						pointsNumberFormatString=pointsNumberFormatString+basicPointsValue.ToString()+" PTS";
					}
				}else{
					if((basicPointsValue*3)>=1000000){
						pointsNumberFormatString=pointsNumberFormatString+((basicPointsValue*3)/1000000).ToString()+".";
						pointsNumberFormatString=pointsNumberFormatString+(((basicPointsValue*3)%1000000)/1000).ToString("000")+"."+((basicPointsValue*3)%1000).ToString("000")+" PTS";
					}else if((basicPointsValue*3)>=1000){
						pointsNumberFormatString=pointsNumberFormatString+((basicPointsValue*3)/1000).ToString()+"."+((basicPointsValue*3)%1000).ToString("000")+" PTS";
					}else if((basicPointsValue*3)<1000){
						pointsNumberFormatString=pointsNumberFormatString+(basicPointsValue*3).ToString()+" PTS";
					}
				}

				LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetPointsNumberText(pointsNumberFormatString);

				//add the postive text depending on object position
				if(gameMode!=(int)GameMode.FINDDIFFS){
				//if the current game mode is not find the difference mode
					//if found at the right half of the screen
					if((position.x>=4 && position.y>=0) || (position.x>=0 && position.y>=4.17f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp",0,0f);
					}else if((position.x>=4 && position.y<=0) || (position.x>=0 && position.y<=-4.17f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown",0,0f);
					}else if ((-4>=position.x && position.y>=0) || (0>=position.x && position.y>=4.17f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp",0,0f);
					}else if((-4>=position.x && position.y<=0) || (0>=position.x && position.y<=-4.17f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown",0,0f);
					}else{
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit",0,0f);
					}
				}else{
					//if the current game mode is find the differene mode
					if((Input.mousePosition.x>Screen.width*0.7f && Input.mousePosition.y>Screen.height/2) || (Input.mousePosition.x>Screen.width/2 && Input.mousePosition.y>Screen.height*0.7f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp",0,0f);
					}else if((Input.mousePosition.x>Screen.width*0.7f && Input.mousePosition.y<Screen.height/2) || (Input.mousePosition.x>Screen.width/2 && Input.mousePosition.y<Screen.height*0.3f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown",0,0f);
					}else if ((Input.mousePosition.x<Screen.width*0.3f && Input.mousePosition.y>Screen.height/2) || (Input.mousePosition.x<Screen.width/2 && Input.mousePosition.y>Screen.height*0.7f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp",0,0f);
					}else if((Input.mousePosition.x<Screen.width*0.3f && Input.mousePosition.y<Screen.height/2) || (Input.mousePosition.x<Screen.width/2 && Input.mousePosition.y<Screen.height*0.3f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown",0,0f);
					}else{
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit",0,0f);
					}

					//find and queue the levelcontroler second red circl
					for(int j=0;j<LevelControler.Instance.findTheDifferencePool.Length;j++){
						//find the first inactive circle in the pool
						if(!LevelControler.Instance.findTheDifferencePool[j].activeInHierarchy){
							//first change the circle for the left plate
							//activate
							LevelControler.Instance.findTheDifferencePool[j].SetActive(true);
							//set position on the element in the left board
							SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferencePool[j],position);
							//play animation
							LevelControler.Instance.findTheDifferencePool[j].transform.GetChild(0).GetComponent<Animator>().Play("FindTheDifferenceCorrectFound",0,0f);

							//second change the circle for the right plate
							//activate
							LevelControler.Instance.findTheDifferencePool[j+1].SetActive(true);
							//set postion on the element in the right board
							SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferencePool[j+1],position+new Vector3(halfScreenWidth,0,0));
							//play animation
							LevelControler.Instance.findTheDifferencePool[j+1].transform.GetChild(0).GetComponent<Animator>().Play("FindTheDifferenceCorrectFound",0,0f);

							//nothing left to do
							break;
						}
					}
				}
				//nothing left to do
				break;
			}
		}
	}
}
