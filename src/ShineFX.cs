/*
 * Gives each listed image a looping shine: a fade in and out, a scale up and down, and a spin,
 * followed by a three-second pause, repeated forever.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShineFX : MonoBehaviour {

	public Image[] imagesToShine;

	// Use this for initialization
	void Start () {
		foreach(Image image in imagesToShine){
			Sequence seq = DOTween.Sequence();
			seq.Append(image.DOFade(1,0.5f)).Append(image.DOFade(0,0.5f));
			seq.Insert(0, image.transform.DOScale(1,0.5f)).Append(image.transform.DOScale(0,0.5f));
			seq.Insert(0, image.transform.DORotate(new Vector3(0, 0, -400), 1, RotateMode.FastBeyond360));
			seq.SetLoops(-1).AppendInterval(3f);
		}
	}
}
