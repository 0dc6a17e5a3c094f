/*
 * Connects Unity to a native Android rating dialog. Start gets the current Unity activity, builds
 * the native dialog object and creates three AndroidJavaProxy listeners for the native side to
 * call back. ShowDialog attaches those listeners and shows the dialog. When a review callback
 * fires, its listener shows a Toast through the shared activity, sets the negative flag on this
 * component and disposes the native dialog. Start must run before ShowDialog or any callback,
 * because they all depend on the activity and dialog fields it fills.
 */
using UnityEngine;

public class FiveStarLibrary : MonoBehaviour
{
	//Constantes que indican los mensajes Toast en ambos idiomas
	public const string NEGATIVE_REVIEW_TOAST_ENGLISH = "Thank you so much for your rating";
	public const string NEGATIVE_REVIEW_TOAST_SPANISH = "Thank you so much for your rating";

	public const string POSITIVE_REVIEW_TOAST_ENGLISH = "Rate us In Google Play";
	public const string POSITIVE_REVIEW_TOAST_SPANISH = "Vótanos en Google Play";

	/// <summary>
	/// Only the first component to run Start claims this handle; later ones leave it pointing at
	/// the first.
	/// </summary>
	public static FiveStarLibrary instance;

	//Objeto nativo que muestra el cuadro de diálogo
	private AndroidJavaObject dialogObject;
	/// <summary>
	/// Set by both review listeners at the end of their callback; ReviewListener reads it to decide
	/// whether its Toast is shown.
	/// </summary>
	private bool isNegative;
	
	private NegativeReviewListener negativeReviewListener;
	private ReviewListener reviewListener;
	private DimissListener dimissListener;

	private AndroidJavaObject activity;

	void Start ()
	{
		if (instance == null)
		{
			instance = this;
		}

		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

		activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// Built once in Start with the activity as context; ShowDialog reuses it and OnFinished
		// disposes it.
		dialogObject = new AndroidJavaObject("angtrim.com.fivestarslibrary.FiveStarsDialog",activity,"feedback@support.example");

		negativeReviewListener = new NegativeReviewListener (this);
		reviewListener = new ReviewListener (this);
		dimissListener = new DimissListener ();

		// Only the UnityPlayer class handle is released; the activity reference stays held so the
		// listeners can build their Toasts.
		UnityPlayer.Dispose ();
	}

	public AndroidJavaObject GetActivity()
	{
		return activity;
	}

	public void SetNegative(bool n)
	{
		isNegative = n;
	}

	public void ShowDialog()
	{
		// Configuration is pushed just before the dialog is shown, so the listener proxies created
		// in Start must already exist.
		dialogObject.Call<AndroidJavaObject> ("setForceMode", false);
		dialogObject.Call<AndroidJavaObject> ("setUpperBound", 5);
		dialogObject.Call<AndroidJavaObject> ("setNegativeReviewListener", negativeReviewListener);
		dialogObject.Call<AndroidJavaObject> ("setReviewListener", reviewListener);
		dialogObject.Call<AndroidJavaObject> ("setDimissListener", dimissListener);

		dialogObject.Call ("showAfter", 0);
	}



	public void OnFinished()
	{
		// Called by both review listeners as the last step of their callback.
		dialogObject.Dispose ();
	}

	public bool IsNegative()
	{
		return isNegative;
	}
}

public class NegativeReviewListener : AndroidJavaProxy {

	FiveStarLibrary fs;

	/// <summary>
	/// The base string names the Java interface this proxy implements, which lets the native dialog
	/// call onNegativeReview on it.
	/// </summary>
	public NegativeReviewListener(FiveStarLibrary fiveStars) : base("angtrim.com.fivestarslibrary.NegativeReviewListener") {
		fs = fiveStars;
	}
		
	public void onNegativeReview (int stars)
	{
		// The using block disposes the Toast class handle once the Toast is shown and the flag is
		// set.
		using (AndroidJavaClass Toast = new AndroidJavaClass ("android.widget.Toast")) {
			AndroidJavaObject context = fs.GetActivity();

			string message = FiveStarLibrary.NEGATIVE_REVIEW_TOAST_ENGLISH;

			if (Application.systemLanguage == SystemLanguage.Spanish) 
			{
				message = FiveStarLibrary.NEGATIVE_REVIEW_TOAST_ENGLISH;
			}

			AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject> ("makeText", context, message, Toast.GetStatic<int> ("LENGTH_LONG"));
			toast.Call ("show");
			toast.Dispose ();

			fs.SetNegative (true);
			fs.OnFinished ();
		}
	}
}

public class ReviewListener : AndroidJavaProxy {

	FiveStarLibrary fs;

	public ReviewListener(FiveStarLibrary fivestars) : base("angtrim.com.fivestarslibrary.ReviewListener") {
		fs = fivestars;
	}

	public void onReview (int stars)
	{
		using (AndroidJavaClass Toast = new AndroidJavaClass ("android.widget.Toast")) {
			AndroidJavaObject context = fs.GetActivity ();

			string message = FiveStarLibrary.POSITIVE_REVIEW_TOAST_ENGLISH;

			if (Application.systemLanguage == SystemLanguage.Spanish) {
				message = FiveStarLibrary.POSITIVE_REVIEW_TOAST_SPANISH;
			}

			AndroidJavaObject toast = Toast.CallStatic<AndroidJavaObject> ("makeText", context, message, Toast.GetStatic<int> ("LENGTH_LONG"));

			// The Toast is always built but only shown while the negative flag is false; it is
			// disposed either way.
			if (!fs.IsNegative()) {
				toast.Call ("show");
			}

			toast.Dispose ();


			fs.SetNegative (true);
			fs.OnFinished ();
		}
	}
}

public class DimissListener: AndroidJavaProxy {

	public DimissListener() : base("angtrim.com.fivestarslibrary.DimissListener") {}

	/// <summary>
	/// Gives the native dialog a target for its dismiss callback; the body does nothing.
	/// </summary>
	public void onDimiss (int stars)
	{
	}
}
