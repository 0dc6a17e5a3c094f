/*
 * Native session-start callback that marks the owning FlurryLibrary's session as active.
 */
using UnityEngine;

public class FlurrySesionListener: AndroidJavaProxy {

	private FlurryLibrary flurry;
	
	public FlurrySesionListener(FlurryLibrary lib) : base("com.flurry.android.FlurryAgentListener") {
		flurry = lib;
	}
	
	public void onSessionStarted ()
	{
		flurry.SetSessionActive (true);
	}
}
