using DG.Tweening;
using Lean.Localization;
using System;
using TMPro;
using UnityEngine;

public class CreditsController : MonoBehaviour
{
	public TextMeshProUGUI infoText;
	public TextMeshProUGUI copyrightText;
	public bool isShowing;

	private void Awake()
	{
		this.isShowing = false;
		this.infoText.text = "美女侦探历险记 v" + Application.version;
		this.copyrightText.text = string.Format(LeanLocalization.GetTranslationText("copyright"), DateTime.Now.Year);
	}

	public void Show()
	{
		if (this.isShowing)
		{
			return;
		}
		base.gameObject.SetActive(true);
		// Starting at 0.7 lets the OutBack ease overshoot slightly before settling at full size.
		base.transform.localScale = Vector3.one * 0.7f;
		base.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
		base.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		this.isShowing = true;
	}

	public void Hide()
	{
		if (!this.isShowing)
		{
			return;
		}
		base.GetComponent<CanvasGroup>().DOFade(0f, 0.2f);
		base.gameObject.transform.DOScale(1.5f, 0.2f).OnComplete(new TweenCallback(this.HideComplete));
	}

	private void HideComplete()
	{
		base.gameObject.SetActive(false);
		base.gameObject.transform.localScale = Vector3.one;
		this.isShowing = false;
	}
}
