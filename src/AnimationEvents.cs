/*
 * Holds public hooks for animation events on UI objects. Some play interface sounds through
 * SoundManager.Instance. Others turn level selection on LevelSelectManager on or off. The rest
 * move the parent RectTransform to an anchored x of -2200, and the miss/hit hook also hides the
 * parent.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour {
	

	public void MissAndHitEndAnimationTransformPosition()
	{
		// The position is set before the parent is deactivated, so the parent is already there
		// when it is shown again.
		transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200.0f,0.0f,0.0f);
		transform.parent.gameObject.SetActive(false);
	}
	
	public void HintAnimationTransformPosition()
	{
		transform.parent.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-2200.0f, 0.0f, 0.0f);
	}

    public void PlayCountDownSound()
    {
        SoundManager.Instance.Play_ReadyGoCountdown();
    }

    public void PlayLoadingArriveSound()
    {
        SoundManager.Instance.Play_LoadingScreenArrive();
    }

    public void PlayLoadingScreenDepartSound()
    {
        SoundManager.Instance.Play_LoadingScreenDepart();
    }

    public void PlayLogoEyeSound()
    {
        SoundManager.Instance.Play_ButtonEyeBlink();
    }

    public void SetCanClickOnLevelFalse()
    {
        LevelSelectManager.levelSelectManager.canSelectLevel = false;
    }

    public void SetCanClickOnLevelTrue()
    {
        LevelSelectManager.levelSelectManager.canSelectLevel = true;
    }

    public void PlaySound()
    {
        // Passes the AudioSource on this same object, so the object must carry one.
        SoundManager.Instance.Play_Sound(GetComponent<AudioSource>());
    }
}
