/*
 * Drives the game's UI flow with DOTween. Most dialogs are hidden by scaling them to zero and
 * shown by scaling them to one, while a shared overlay image fades in behind them and is faded out
 * and deactivated afterwards. The first dialog leads to game start. The shop leads to the spinner
 * purchase dialog, which ends either in the no-coins dialog or in a paid spinner change. Game over
 * leads to an interstitial ad and then the try-again dialog. Interstitials fall back between
 * FacebookAudienceNetworkController and AdmobLibrary, and OnInterstitialAdClosed and
 * OnInterstitialAdFailedToLoad are the public entry points back into this flow.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class GUIController : MonoBehaviour 
{
	public GameObject _firstDialog;
	public GameObject _shopDialog;
	public GameObject _buySpinnerDialog;
	public GameObject _noCoinsDialog;
	public GameObject _blackOverlay;
	public GameObject _tryAgainDialog;
	public GameObject _crossDialog;
	public GameObject _canvas;
	public GameObject _gameOverUpPrefab;
	public GameObject _gameOverDownPrefab;

	public Image _buySpinnerDialogSpinner;
	public Scrollbar _buySpinnerDialogRSlider;
	public Scrollbar _buySpinnerDialogGSlider;
	public Scrollbar _buySpinnerDialogBSlider;

	public Sprite _basicSpinner;
	public Sprite _doubleSpinner;
	public Sprite _pointedSpinner;
	public Sprite _longSpinner;

	public Text _coins;
	public GameObject _1pointPrefab;
	public GameObject _3pointPrefab;
	public GameObject _lifeUpPrefab;

	/// <summary>
	/// Only the first controller to run Start claims this handle.
	/// </summary>
	public static GUIController instance;
	/// <summary>
	/// _spinnerPrice and _lastSpinnerType are set by the OnBuy...Spinner methods and read by
	/// OnBuySpinnerDialogAccept; they keep their last values between shop visits.
	/// </summary>
	private int _spinnerPrice;
	private SpinnerType _lastSpinnerType;
	/// <summary>
	/// Overwritten by GetStoreLink only when the download succeeds; otherwise OnShare appends
	/// whatever value the field already holds.
	/// </summary>
	public string _playStoreLink;
	public Scrollbar _hpSlider;
	public Text _hpText;
	public Image _hpHandle;

	public Text _tryAgainCoinsText;
	public Text _tryAgainEnemiesText;

	public InputField _nicknameInput;

	public Text _crossText;
	public Text[] _leaderboardNicknames;

	/// <summary>
	/// Limits the rating dialog to one showing for the lifetime of this controller.
	/// </summary>
	private bool _hasShownFiveStarDialog = false;
	/// <summary>
	/// Filled by ShowCrossDialog and opened by OnAcceptCrossDialog; it stays empty until
	/// ShowCrossDialog runs.
	/// </summary>
	private string _crossUrl = string.Empty;

	void Start () 
	{
		if (instance == null) 
		{
			instance = this;
		}

		// Dialogs start at zero scale so their later DOScale(1) tweens pop them in.
		_firstDialog.transform.localScale = Vector3.zero;
		_shopDialog.transform.localScale = Vector3.zero;
		_buySpinnerDialog.transform.localScale = Vector3.zero;
		_noCoinsDialog.transform.localScale = Vector3.zero;
		_tryAgainDialog.transform.localScale = Vector3.zero;
		// The overlay is made transparent while inactive, then reactivated and blended to half
		// alpha over 0.8 s; only after that does the first dialog scale in.
		_blackOverlay.SetActive (false);
		_blackOverlay.GetComponent<Image> ().color = new Color (1, 1, 1, 0);
		_blackOverlay.SetActive (true);
		_blackOverlay.GetComponent<Image> ().DOBlendableColor (new Color (1, 1, 1, 0.5f), 0.8f).OnComplete (() => 
		{
			_firstDialog.transform.DOScale (1, 0.3f);
		});

		// Starts loading an interstitial early so one may be ready by the first game over.
		FacebookAudienceNetworkController.instance.LoadInterstitial (this.gameObject);

		StartCoroutine (GetStoreLink ());
	}

	public void ShowCrossDialog(string crossText, string crossUrl)
	{
		_crossText.text = crossText;
		_crossUrl = crossUrl;

		// Unlike the scaled dialogs, this dialog is toggled with SetActive.
		_crossDialog.SetActive (true);
	}

	public void OnCloseCrossDialog()
	{
		_crossDialog.SetActive (false);

		// Both close and accept end by showing the banner; accept also opens the stored URL.
		OnStartGUI ();
	}

	public void OnAcceptCrossDialog()
	{
		_crossDialog.SetActive (false);

		OnStartGUI ();

		Application.OpenURL (_crossUrl);
	}

	public void OnStartGUI()
	{
		AdmobLibrary.instance.ShowBanner ();
	}

	public void ShowFiveStarDialog()
	{
		if (!_hasShownFiveStarDialog)
		{
			FiveStarLibrary.instance.ShowDialog ();

			_hasShownFiveStarDialog = true;
		}
	}

	/// <summary>
	/// Must run as a coroutine; on a download error the link field keeps its previous value.
	/// </summary>
	IEnumerator GetStoreLink()
	{
		WWW w = new WWW ("http://storelink.example/fidgetstorelink.txt");
		yield return w;

		if (string.IsNullOrEmpty (w.error))
		{
			_playStoreLink = w.text;
		}
	}

	public void On1Point(Vector3 where)
	{
		// Example: a hit at y=0 spawns the popup at y=0.3, moves it to y=0.6 over 0.3 s and fades
		// it out over 1 s, and the fade's completion destroys it.
		GameObject pt = Object.Instantiate (_1pointPrefab, where + Vector3.up * 0.3f, Quaternion.identity);

		pt.transform.DOMove (where + 2 * (Vector3.up * 0.3f), 0.3f);
		pt.GetComponent<SpriteRenderer> ().DOFade (0, 1).OnComplete (() => 
		{
			Object.Destroy(pt);
		});
	}

	public void On3Point(Vector3 where)
	{
		// Same as On1Point, plus a 0.6 s scale up to 1.1.
		GameObject pt = Object.Instantiate (_3pointPrefab, where + Vector3.up * 0.3f, Quaternion.identity);

		pt.transform.DOMove (where + 2 * (Vector3.up * 0.3f), 0.3f);
		pt.transform.DOScale (1.1f, 0.6f);
		pt.GetComponent<SpriteRenderer> ().DOFade (0, 1).OnComplete (() => 
		{
			Object.Destroy(pt);
		});
	}

	/// <summary>
	/// Must be started with StartCoroutine. The popup is parented to the main camera, placed at its
	/// origin, pushed 4 units forward in world space and destroyed after 1.5 s.
	/// </summary>
	public IEnumerator OnLifeUp()
	{
		GameObject pt = Object.Instantiate (_lifeUpPrefab);
		pt.transform.parent = Camera.main.transform;
		pt.transform.localPosition = Vector3.zero;
		pt.transform.position += Vector3.forward * 4;

		yield return new WaitForSeconds (1.5f);

		Object.Destroy (pt);
	}

	/// <summary>
	/// Reads the coin total from GameController, then pulses the label to 1.1 scale and back,
	/// taking 0.1 s each way.
	/// </summary>
	public void OnUpdateCoins()
	{
		_coins.text = GameController.instance.Coins.ToString();
		_coins.transform.DOScale (1.1f, 0.1f).OnComplete (() => 
		{
			_coins.transform.DOScale (1f, 0.1f);
		});
	}

	/// <summary>
	/// The dialog collapses, then the overlay fades out and is deactivated, and only then does the
	/// game restart.
	/// </summary>
	public void OnTryAgainAccept()
	{
		_tryAgainDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_blackOverlay.GetComponent<Image> ().DOFade (0, 0.3f).OnComplete (() => 
			{
				_blackOverlay.SetActive (false);

				GameController.instance.OnRestartGame ();
				
			});
		});
	}

	/// <summary>
	/// The overlay fades to half alpha first; the two game-over banners are then spawned under the
	/// canvas and removed later by OnGameOverSecondStep.
	/// </summary>
	public void OnGameOver(int coins, int enemies)
	{
		_tryAgainCoinsText.text = coins.ToString ();
		_tryAgainEnemiesText.text = enemies.ToString ();
		_blackOverlay.SetActive (true);

		_blackOverlay.GetComponent<Image> ().DOFade (0.5f, 0.3f).OnComplete (() => 
		{
			GameObject gameOverUp = Object.Instantiate(_gameOverUpPrefab, _canvas.transform);
			GameObject gameOverDown = Object.Instantiate(_gameOverDownPrefab, _canvas.transform);

			gameOverUp.SetActive(true);
			gameOverDown.SetActive(true);

			StartCoroutine(OnGameOverSecondStep(gameOverUp, gameOverDown));
		});
	}

	private IEnumerator OnGameOverSecondStep(GameObject up, GameObject down)
	{
		// The banners stay on screen for 3.2 s before the ad sequence starts.
		yield return new WaitForSeconds(3.2f);

		Object.Destroy(up);
		Object.Destroy(down);


		// A loaded FAN interstitial is shown first. Otherwise FAN starts reloading and AdMob is
		// tried. If AdMob is not ready either, its reload starts and OnInterstitialAdClosed is
		// called directly, so the try-again dialog still appears without an ad.
		if (FacebookAudienceNetworkController.instance.IsInterstitialLoaded()) {
			FacebookAudienceNetworkController.instance.ShowInterstitial ();
		} else {
			FacebookAudienceNetworkController.instance.LoadInterstitial (this.gameObject);

			if (AdmobLibrary.instance.IsInterstitialLoaded ()) {
				AdmobLibrary.instance.ShowInterstitial (this.gameObject);
			} else {
				AdmobLibrary.instance.LoadInterstitial ();

				OnInterstitialAdClosed ();
			}
		}
			
		// Keeps an AdMob interstitial loading for the next game over, whichever branch ran above.
		if (!AdmobLibrary.instance.IsInterstitialLoaded ()) {
			AdmobLibrary.instance.LoadInterstitial ();
		}
	}

	/// <summary>
	/// args[0] names the network that failed, and the other network is asked to load instead; any
	/// other value does nothing, and an empty args array throws.
	/// </summary>
	public void OnInterstitialAdFailedToLoad(object[] args)
	{
		if ((string)args [0] == "fan") {		
			AdmobLibrary.instance.LoadInterstitial ();
		} else if ((string)args [0] == "admob") {
			FacebookAudienceNetworkController.instance.LoadInterstitial (this.gameObject);
		}
	}

	public void OnInterstitialAdClosed()
	{
		// Tries the rating dialog before the try-again dialog; because of the guard in
		// ShowFiveStarDialog, later calls skip it.
		ShowFiveStarDialog ();

		_tryAgainDialog.transform.DOScale (1, 0.3f);
	}

	public void OnFirstDialogAccept()
	{
		// The nickname is stored immediately, before the animations that lead to StartGame.
		GameController.instance.Nickname = _nicknameInput.text;

		_firstDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_blackOverlay.GetComponent<Image>().DOBlendableColor(new Color(1,1,1,0), 0.5f).OnComplete(() =>
			{
				// StartGame runs only after the overlay has faded to transparent; the overlay is
				// then deactivated and the leaderboard initialised.
				GameController.instance.StartGame();
				_blackOverlay.SetActive(false);

				GameController.instance.InitLeaderboard();
			});
		});
	}

	public void OnOpenShop()
	{
		// Each path that closes the shop (close, purchase, no-coins cancel) also ends with
		// OnPause, so every opening is matched by one later call.
		GameController.instance.OnPause ();
		_blackOverlay.SetActive (true);
		_blackOverlay.GetComponent<Image> ().DOBlendableColor (new Color (1, 1, 1, 0.5f), 0.5f).OnComplete (() => 
		{
			_shopDialog.transform.DOScale (1f, 0.3f);
		});
	}

	public void OnCloseShop()
	{
		_shopDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_blackOverlay.GetComponent<Image>().DOBlendableColor(new Color(1,1,1,0), 0.5f).OnComplete(() =>
			{
				_blackOverlay.SetActive(false);
				GameController.instance.OnPause();
			});
		});
	}

	/// <summary>
	/// The four prices are basic 100, double 200, long 300 and pointed 400 coins; each sets the
	/// sprite, price and type only after the shop has collapsed.
	/// </summary>
	public void OnBuyBasicSpinner()
	{
		_shopDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_buySpinnerDialogSpinner.sprite = _basicSpinner;
			_spinnerPrice = 100;
			_lastSpinnerType = SpinnerType.Basic;
			_buySpinnerDialog.transform.DOScale(1, 0.3f);
		});
	}

	public void OnBuyPointedSpinner()
	{
		_shopDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_buySpinnerDialogSpinner.sprite = _pointedSpinner;
			_spinnerPrice = 400;
			_lastSpinnerType = SpinnerType.Pointed;
			_buySpinnerDialog.transform.DOScale(1, 0.3f);
		});
	}

	public void OnBuyLongSpinner()
	{
		_shopDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_buySpinnerDialogSpinner.sprite = _longSpinner;
			_spinnerPrice = 300;
			_lastSpinnerType = SpinnerType.Long;
			_buySpinnerDialog.transform.DOScale(1, 0.3f);
		});
	}

	public void OnBuyDoubleSpinner()
	{
		_shopDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_buySpinnerDialogSpinner.sprite = _doubleSpinner;
			_spinnerPrice = 200;
			_lastSpinnerType = SpinnerType.Double;
			_buySpinnerDialog.transform.DOScale(1, 0.3f);
		});
	}

	public void OnBuySpinnerDialogCancel()
	{
		_buySpinnerDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_shopDialog.transform.DOScale(1, 0.3f);
		});
	}

	public void OnBuySpinnerDialogAccept()
	{
		// Example: with 150 coins and a price of 200, the no-coins dialog opens and the overlay
		// stays up; with 250 coins the purchase goes through and leaves 50.
		if (GameController.instance.Coins < _spinnerPrice) {

			_buySpinnerDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
			{
				_noCoinsDialog.transform.DOScale(1, 0.3f);
			});

		} else {
			// The tint currently on the preview image, set by the RGB scrollbars, becomes the new
			// spinner's colour.
			GameController.instance.ChangeSpinner (_lastSpinnerType, _buySpinnerDialogSpinner.color);

			GameController.instance.Coins -= _spinnerPrice;
			OnUpdateCoins ();

			_buySpinnerDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
			{
				_blackOverlay.GetComponent<Image> ().DOBlendableColor (new Color (1, 1, 1, 0), 0.5f).OnComplete (() => {
					_blackOverlay.SetActive (false);
					GameController.instance.OnPause ();
				});
			});
		}
	}

	/// <summary>
	/// Each scrollbar handler replaces one channel of the preview colour, keeps the other two and
	/// forces alpha to 1.
	/// </summary>
	public void OnBuySpinnerRScrollbarChanged()
	{
		_buySpinnerDialogSpinner.color = new Color (_buySpinnerDialogRSlider.value, _buySpinnerDialogSpinner.color.g, _buySpinnerDialogSpinner.color.b, 1);
	}

	public void OnBuySpinnerGScrollbarChanged()
	{
		_buySpinnerDialogSpinner.color = new Color (_buySpinnerDialogSpinner.color.r, _buySpinnerDialogGSlider.value, _buySpinnerDialogSpinner.color.b, 1);
	}

	public void OnBuySpinnerBScrollbarChanged()
	{
		_buySpinnerDialogSpinner.color = new Color (_buySpinnerDialogSpinner.color.r, _buySpinnerDialogSpinner.color.g, _buySpinnerDialogBSlider.value, 1);
	}

	public void OnGetCoinsDialogCancel()
	{
		_noCoinsDialog.transform.DOScale (0, 0.3f).OnComplete (() => 
		{
			_blackOverlay.GetComponent<Image> ().DOBlendableColor (new Color (1, 1, 1, 0), 0.5f).OnComplete (() => 
			{
				_blackOverlay.SetActive (false);
				GameController.instance.OnPause ();
			});
		});
	}

	/// <summary>
	/// Builds an ACTION_SEND intent of type text/plain with a subject and text, wraps it in a
	/// system chooser and starts it from the current Unity activity.
	/// </summary>
	public void OnShare()
	{
		string subject = "Play Spinner Fidget Battle!";
		string text = "Download Spinner Fidget Battle from Google Play Store - " + _playStoreLink;

		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

		// put text and subject extra 
		intentObject.Call<AndroidJavaObject>("setType","text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
		
		AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");

		AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");

		currentActivity.Call ("startActivity", chooser);
	}
}
