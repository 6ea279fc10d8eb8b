/*
 * Fades the attached Image in or out by replaying one paused, reusable DOTween fade.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class Overlay : Singleton<Overlay> {

	private Tween tween;
	
	protected void Awake () {
		// Auto-kill is off so the finished fade survives and can be reversed later.
		tween = GetComponent<Image>().DOFade(1,1).SetAutoKill(false).Pause();
	}

	public void Show () {
		tween.PlayForward();
	}

	public void Hide () {
		tween.PlayBackwards();
	}

	public void ShowInstant() {
		tween.Complete();
	}

}
