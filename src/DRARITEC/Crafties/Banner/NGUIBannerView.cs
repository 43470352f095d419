/*
 * Displays a QuaroLor banner with NGUI. Show fills the texture, wires click handlers that raise
 * BannerClicked and CloseClicked, and reparents the view under the scene's UIRoot. Hide plays the
 * Center move tween and the Fade alpha tween backwards, and the object destroys itself when the
 * move tween finishes during hiding.
 */
using System;
using DRARITEC.Unity.Extensions;
using QuaroLor;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DRARITEC.Crafties.Banner
{
	public class NGUIBannerView : MonoBehaviour, IBannerView
	{
		private UITweener _moveTweener;
		private UITweener _alphaTweener;
		private bool _isHiding;

		[SerializeField]
		private UITexture _texture;
		[SerializeField]
		private UIButton _closeButton;
		[SerializeField]
		private bool _hideImmediately;

		public event Action BannerClicked;
		public event Action CloseClicked;

		public void Show(Texture2D texture)
		{
			// Inspector references fall back to the first matching child; if either is still
			// missing, Show logs an error and stops before anything is wired.
			if (_texture == null)
			{
				_texture = GetComponentInChildren<UITexture>();
				if (_texture == null)
				{
					Debug.LogError("UITexture not found!");
					return;
				}
			}

			if (_closeButton == null)
			{
				_closeButton = GetComponentInChildren<UIButton>();
				if (_closeButton == null)
				{
					Debug.LogError("UIButton not found!");
					return;
				}
			}

			_texture.mainTexture = texture;
			_texture.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnBannerClicked));
			_closeButton.onClick.Add(new EventDelegate(OnCloseClicked));

			UIRoot root = FindObjectOfType<UIRoot>();

			// After reparenting, the local transform is reset and the root's layer copied, so the
			// banner sits at the root's origin on the same layer.
			transform.parent = root.transform;
            transform.localPosition = Vector3.zero;
		    transform.localRotation = Quaternion.identity;
		    transform.localScale = Vector3.one;
		    gameObject.layer = root.gameObject.layer;

			_moveTweener = gameObject.FindChildRecoursively("Center").GetComponent<UITweener>();
			_alphaTweener = gameObject.FindChildRecoursively("Fade").GetComponent<UITweener>();
			// TweenComplete ignores finishes while not hiding, so only the reversed move tween
			// ends in destruction.
			_moveTweener.AddOnFinished(TweenComplete);
		}

		private void OnCloseClicked()
		{
			Action handler = CloseClicked;
			if (handler != null)
				handler();
		}

		private void OnBannerClicked()
		{
            Action handler = BannerClicked;
            if (handler != null) 
                handler();
		}

		private void TweenComplete()
		{
			if (_isHiding)
			{
				Destroy(gameObject);
			}
		}

		public void Hide()
		{
			// Repeated Hide calls are ignored once hiding has begun.
			if (_isHiding)
			{
				return;
			}

			_isHiding = true;
			_moveTweener.PlayReverse();
			_alphaTweener.PlayReverse();
		}

		protected bool IsHiding()
		{
			return _isHiding;
		}
	}
}
