/*
 * Loads a rewarded video ad through Google Mobile Ads, shows it on request, and turns a granted
 * reward into a continued game. Start finds the game-over menu by tag, makes the first manager the
 * static Instance, then subscribes handlers to the shared ad object and requests the first load.
 * The reward handler only sets a flag under a lock; Update reads and clears that flag and calls
 * the menu's ContinueGameAfterAd, so the continuation happens in the frame loop rather than inside
 * the ad callback. Closing an ad requests the next one, and OnDestroy removes the same handlers.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace Assets.Scripts.Ads
{
    class AdRewardManager : MonoBehaviour
    {

        /// <summary>
        /// Stays null when no object carries the game-over tag; a reward is then cleared in Update
        /// without continuing anything.
        /// </summary>
        private GameOverMenu GameOverMenu;

        /// <summary>
        /// Ad unit id sent with every load request in RequestAd.
        /// </summary>
        private readonly static string _adMobRewardedId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Set by the first manager to reach Start; later managers destroy their own object.
        /// </summary>
        public static AdRewardManager Instance;
        public RewardBasedVideoAd rewardBasedVideo;

        /// <summary>
        /// Shared between the reward callback and Update, so every read and write happens under
        /// threadLock.
        /// </summary>
        private bool rewardGranted = false;

        private object threadLock = new object();

        void Update()
        {
            lock (threadLock)
            {
                if (rewardGranted)
                {
                    // Cleared before the call, so one reward leads to at most one
                    // ContinueGameAfterAd, however many frames follow.
                    rewardGranted = false;
                    if (GameOverMenu != null)
                    {
                        GameOverMenu.ContinueGameAfterAd();
                    }
                }
            }
        }


        void Start()
        {

            // The first lookup only tests that a tagged object exists, since a missing Unity
            // object converts to false.
            if (GameObject.FindGameObjectWithTag(Tags.GAME_OVER_MENU_CONTROLLER))
            {
                GameOverMenu = GameObject.FindGameObjectWithTag(Tags.GAME_OVER_MENU_CONTROLLER).GetComponent<GameOverMenu>();
            }

            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                // A duplicate destroys its object and adds no handlers to the shared ad instance.
                Destroy(this.gameObject);
                return;
            }
            InitRewardAd();
        }

        /// <summary>
        /// Must run once per live manager: each run adds one more copy of every handler to the
        /// shared ad.
        /// </summary>
        private void InitRewardAd()
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;

            // Called when an ad request has successfully loaded.
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            // Called when an ad request failed to load.
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            // Called when an ad is shown.
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            // Called when the ad starts to play.
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            // Called when the user should be rewarded for watching a video.
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            // Called when the ad is closed.
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            // Called when the ad click caused the user to leave the application.
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

            // Starts loading straight away so that an ad can already be loaded when
            // ShowRewardVideo is first called.
            RequestAd();

        }

        /// <summary>
        /// The shared ad outlives this manager, so its handlers are removed with it.
        /// </summary>
        void OnDestroy()
        {
            RewardBasedVideoAd ad = RewardBasedVideoAd.Instance;
            ad.OnAdLoaded -= HandleRewardBasedVideoLoaded;
            ad.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
            ad.OnAdOpening -= HandleRewardBasedVideoOpened;
            ad.OnAdStarted -= HandleRewardBasedVideoStarted;
            ad.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            ad.OnAdClosed -= HandleRewardBasedVideoClosed;
            ad.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
        }

        public void RequestAd()
        {
            // Empty request with no targeting; each call starts a fresh load for the same unit id.
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, _adMobRewardedId);
        }

        /// <summary>
        /// Does nothing while no ad is loaded, for example during a pending load or after a failed
        /// one; the caller gets no result either way.
        /// </summary>
        public void ShowRewardVideo()
        {
            if (rewardBasedVideo.IsLoaded())
            {
                rewardBasedVideo.Show();
            }
        }

        public void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoLoaded event received");
        }

        /// <summary>
        /// Failure is only logged with its message; no new request is made here, so ShowRewardVideo
        /// stays inert until RequestAd runs again.
        /// </summary>
        public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log(
                "HandleRewardBasedVideoFailedToLoad event received with message: "
                                 + args.Message);
        }

        public void HandleRewardBasedVideoOpened(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoOpened event received");
        }

        public void HandleRewardBasedVideoStarted(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoStarted event received");
        }

        /// <summary>
        /// Requests the next ad as soon as one closes, so a later ShowRewardVideo can find one
        /// ready.
        /// </summary>
        public void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
        {
            this.RequestAd();
            Debug.Log("HandleRewardBasedVideoClosed event received");
        }

        /// <summary>
        /// Only raises the flag; the continuation runs in the next Update, and Type and Amount are
        /// only logged.
        /// </summary>
        public void HandleRewardBasedVideoRewarded(object sender, Reward args)
        {
            lock (threadLock)
            {
                rewardGranted = true;
            }
            string type = args.Type;
            double amount = args.Amount;
            Debug.Log(
                "HandleRewardBasedVideoRewarded event received for "
                            + amount.ToString() + " " + type);
        }

        public void HandleRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
        {
            Debug.Log("HandleRewardBasedVideoLeftApplication event received");
        }
    }
}
