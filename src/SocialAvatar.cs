/*
 * Shows the player's social avatar from the social service, falling back to a default sprite while
 * there is none. Awake subscribes to either the small or the large avatar feed and applies the
 * current texture at once. Each new avatar is copied and compressed. Each widget is then faded in
 * or out; on a fade-out, the widget's update is deferred until the fade ends. When the shown
 * texture changes, the copy shown before is destroyed, and the social texture is scaled to fit
 * inside the default sprite's scale.
 */
using UnityEngine;
using game.services;

public class SocialAvatar : MonoBehaviour
{
	public UISprite defaultAvatar;
	public UITexture socialAvatar;
	public bool useSmallAvatar;

	/// <summary>
	/// Cached in Awake so OnDestroy unsubscribes from the same service instance.
	/// </summary>
	private SocialService _socialService;
	private Texture2D _socialAvatarTexture;
	
	private void Reset()
	{
		defaultAvatar = GetComponentInChildren<UISprite>();
		socialAvatar = GetComponentInChildren<UITexture>();
	}
	
	private void Awake()
	{
		_socialService = ServiceRepository.GetService<SocialService>();

        if (useSmallAvatar)
        {
		    _socialService.smallAvatarChangedEvent += OnAvatarChanged;
            // Applies the avatar the service already holds, without waiting for a change event.
            OnAvatarChanged(_socialService.smallAvatar);
        }
        else
        {
		    _socialService.largeAvatarChangedEvent += OnAvatarChanged;
            OnAvatarChanged(_socialService.largeAvatar);
        }
	}

	private void OnDestroy()
	{
		_socialService.smallAvatarChangedEvent -= OnAvatarChanged;
		// Both events are unsubscribed regardless of which one was used. Removing a handler that
		// was never added does nothing.
		_socialService.largeAvatarChangedEvent -= OnAvatarChanged;
		if (_socialAvatarTexture != null) Destroy(_socialAvatarTexture);
	}

	private void OnAvatarChanged(Texture2D avatar)
	{
		if (avatar != null)
		{
			// A copy is made so that compressing it and later destroying it leave the service's
			// texture untouched.
			_socialAvatarTexture = Instantiate(avatar) as Texture2D;
			
			_socialAvatarTexture.Compress(true);
		}
		else
		{
			_socialAvatarTexture = null;
		}
		
		SetAvatarVisible(defaultAvatar, (_socialAvatarTexture == null), UpdateDefaultAvatar);
		SetAvatarVisible(socialAvatar, (_socialAvatarTexture != null), UpdateSocialAvatar);
	}
	
	private void SetAvatarVisible(UIWidget avatarWidget, bool visible, UITweener.OnFinished callback)
	{
		var tweenAlpha = avatarWidget.GetComponent<TweenAlpha>();
		
		if (tweenAlpha != null)
		{
			if (visible)
			{
				// When showing, the widget is updated at once and any pending end-of-fade update
				// is cancelled.
				callback(tweenAlpha);
				tweenAlpha.onFinished -= callback;
			}
			else
			{
				// When hiding, the update waits until the fade-out has finished.
				tweenAlpha.onFinished += callback;
			}
			
			// The fade starts from the current alpha, so a fade that is interrupted continues
			// without a jump.
			tweenAlpha.from = tweenAlpha.alpha;
			tweenAlpha.to = (visible ? 1f : 0f); 
			tweenAlpha.Reset();
			tweenAlpha.Play(true);
		}
		else
		{
			// With no alpha tween, the update runs immediately and gets a null tweener; both
			// update callbacks ignore their argument.
			callback(tweenAlpha);
		}
	}
	
	private void UpdateDefaultAvatar(UITweener tweener)
	{
		defaultAvatar.enabled = (_socialAvatarTexture == null);
	}
	
	private void UpdateSocialAvatar(UITweener tweener)
	{
		// Does nothing when the texture has not changed, so a repeated callback does not destroy
		// the copy it is showing.
		if (socialAvatar.mainTexture != _socialAvatarTexture)
		{
			// The copy shown until now is released
			if (socialAvatar.mainTexture != null) Destroy(socialAvatar.mainTexture);
			socialAvatar.mainTexture = _socialAvatarTexture;
		
			var hasValidTexture = (_socialAvatarTexture != null);
			
			if (hasValidTexture)
			{
				UpdateSocialAvatarScale();	
			}
			
			socialAvatar.enabled = hasValidTexture;
		}
	}
	
	private void UpdateSocialAvatarScale()
	{
		var defaultScale = (Vector2)defaultAvatar.transform.localScale;
		var defaultRatio = defaultScale.x / defaultScale.y;
		
		var textureScale = new Vector2(_socialAvatarTexture.width, _socialAvatarTexture.height);
		var textureRatio = textureScale.x / textureScale.y;
		
		// Fits the texture inside the default sprite's scale while keeping its aspect ratio. For a
		// 100x100 default and a 200x100 texture, the ratio is 2, giving 100x50.
		if (textureRatio > defaultRatio)
		{
			textureScale.x = defaultScale.x;
			textureScale.y = defaultScale.x / textureRatio;
		}
		else
		{
			textureScale.x = defaultScale.y * textureRatio;
			textureScale.y = defaultScale.y;
		} 
		
		// The existing z scale is kept.
		socialAvatar.transform.localScale = new Vector3(textureScale.x, textureScale.y, socialAvatar.transform.localScale.z);
	}
}
