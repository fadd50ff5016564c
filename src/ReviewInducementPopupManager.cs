/*
 * Shows a one-time popup asking the player for a review, once another object sets
 * inducementAllowed and every score is available. Update clears the flag when it sees it, so each
 * setting allows one check. Accepting opens a platform-specific link: the App Store URL on iPhone,
 * the Play Store URL on Android, or a mailto link built from webReviewURL elsewhere. Whether the
 * popup has been shown is stored through the user preference service.
 */
using UnityEngine;
using game.services;
using commons.services;

public class ReviewInducementPopupManager : MonoBehaviour
{
    const string POPUP_SHOWN_PREF_KEY = "Review inducement popup shown";

    public Transform popupParent;
    public string messageFormat;
    public string appStoreReviewURL;
    public string appStoreReviewMessage;
    public string playStoreReviewURL;
    public string playStoreReviewMessage;
    public string webReviewURL;
    public string webReviewMessage;

    ReviewInducementPopup _popup;

    public bool inducementAllowed { get; set; }
    
    bool inducementAlreadyShown
    {
        get
        {
            UserPreferenceService userPreferenceService = ServiceRepository.GetService<UserPreferenceService>();
            // Counts as shown only when the stored value equals bool.TrueString; any other value
            // counts as not shown.
            return string.Equals(userPreferenceService.LoadValue("POPUP_SHOWN_PREF_KEY"), bool.TrueString);
        }
        set
        {
            UserPreferenceService userPreferenceService = ServiceRepository.GetService<UserPreferenceService>();
            userPreferenceService.SaveValue("POPUP_SHOWN_PREF_KEY", value.ToString());
        }
    }    

    void Awake()
    {
        inducementAllowed = false;
    }

    void Update()
    {
        if (inducementAllowed)
        {
            inducementAllowed = false;

            // A platform with no URL configured never gets the popup.
            if ((!string.IsNullOrEmpty(GetReviewInducementURL(Application.platform))) && IsTimeToInduceReview())
            {
                ShowReviewInducementPopup(Application.platform);
            }
        }
    }

    void OnDestroy()
    {
        HideReviewInducementPopup();
    }

    bool IsTimeToInduceReview()
    {
        ScoreService scoreService = ServiceRepository.GetService<ScoreService>();

        return !inducementAlreadyShown && 
               scoreService.AreAllScoresAvailable();    
    }

    void ShowReviewInducementPopup(RuntimePlatform platform)
    {   
        // When the prefab is missing and no popup is held, nothing is shown or recorded.
        Object prefab = Resources.Load("Review inducement popup", typeof(ReviewInducementPopup));
        if(prefab != null)
        {
            _popup = (ReviewInducementPopup)Instantiate(prefab);
        }
        
        if(_popup)
        {
            // The platform's location message fills {0} of messageFormat, and the result is
            // upper-cased.
            string message = string.Format(messageFormat, GetReviewInducementLocationMessage(platform));
            _popup.message.text = message.ToUpper();    

            // Parented under popupParent with an identity local transform, so it takes the
            // parent's placement and scale.
            _popup.transform.parent = popupParent;
            _popup.transform.localPosition = Vector3.zero;
            _popup.transform.localRotation = Quaternion.identity;
            _popup.transform.localScale = Vector3.one;

            _popup.inducementAcceptedEvent += ReviewInducementAccepted;
            _popup.inducementRejectedEvent += ReviewInducementRejected;
    
            _popup.Show(); 
        
            // Recorded as soon as the popup is shown, whether the player then accepts or rejects.
            inducementAlreadyShown = true;
        }
    }

    void HideReviewInducementPopup()
    {
        if(_popup)
        {
            _popup.Hide();
            _popup = null;
        }
    }

    void ReviewInducementAccepted(ReviewInducementPopup popup)
    {
        HideReviewInducementPopup();
        // Hides first, then opens the same platform URL that allowed the popup.
        Application.OpenURL(GetReviewInducementURL(Application.platform));
    }

    void ReviewInducementRejected(ReviewInducementPopup popup)
    {
        HideReviewInducementPopup();
    }

    /// <summary>
    /// On other platforms, an empty webReviewURL stays empty; otherwise an address x becomes
    /// "mailto:x".
    /// </summary>
    string GetReviewInducementURL(RuntimePlatform platform)
    {
        if (platform == RuntimePlatform.IPhonePlayer)
            return appStoreReviewURL;
        else if (platform == RuntimePlatform.Android)
            return playStoreReviewURL;
        else
            return string.IsNullOrEmpty(webReviewURL) ? webReviewURL : string.Format("mailto:{0}", webReviewURL);        
    }

    /// <summary>
    /// On other platforms, webReviewMessage receives webReviewURL as {0}.
    /// </summary>
    string GetReviewInducementLocationMessage(RuntimePlatform platform )
    {
        if (platform == RuntimePlatform.IPhonePlayer)
            return appStoreReviewMessage;
        else if (platform == RuntimePlatform.Android)
            return playStoreReviewMessage;
        else
            return string.Format(webReviewMessage, webReviewURL);
    }
}
