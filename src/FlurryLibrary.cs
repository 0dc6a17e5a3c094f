using UnityEngine;
using System;

public class FlurryLibrary : MonoBehaviour
{
	//Nuestra API KEY de Flurry obtenida en su página
	public string apiKey = "not_set";
	
	public static FlurryLibrary instance;
	
	//Referencia a la actividad de android que contiene el GL View de Unity
	private AndroidJavaObject activity;
	
	//Objeto para escuchar los eventos de sesión inicada
	private FlurrySesionListener listener;
	
	//Flag para verificar la sesión no sea iniciada más de una vez
	private bool sessionActive;
	
	void Start ()
	{
		if (instance == null) {
			instance = this;
		}

		if (apiKey.Contains ("not_set")) {
			Debug.LogError ("Flurry API key not set!");
			return;
		}
		
		using (AndroidJavaClass flurry = new AndroidJavaClass ("com.flurry.android.FlurryAgent")) {
			AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			
			listener = new FlurrySesionListener (this);
			activity = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			
			flurry.CallStatic ("init", activity, apiKey);
			flurry.CallStatic ("setFlurryAgentListener", listener);
			flurry.CallStatic ("setLogEnabled", true);

			UnityPlayer.Dispose ();
		}
	}
	
	/// <summary>
	/// Indica si está activa la sesión de Flurry
	/// </summary>
	/// <returns><c>true</c> si está activa (<c>false</c> de lo contrario)</returns>
	public bool IsSessionActive ()
	{
		return sessionActive;
	}
	
	/// <summary>
	/// Indica que la sesión está activa, para ser llamado por el listener
	/// </summary>
	/// <param name="s">S.</param>
	public void SetSessionActive (bool s)
	{
		sessionActive = s;
	}
	
	void OnApplicationPause (bool isPaused)
	{
		using (AndroidJavaClass flurry = new AndroidJavaClass ("com.flurry.android.FlurryAgent")) {
			if (isPaused) {
				if (flurry.CallStatic<bool> ("isSessionActive")) {
					flurry.CallStatic ("onEndSession", activity);

					sessionActive = false;
				}
			} else {
				if (!flurry.CallStatic<bool> ("isSessionActive") && !String.IsNullOrEmpty (apiKey) && activity != null) {
					flurry.CallStatic ("onStartSession", activity);
				}
			}
		}
	}
	
	
}
