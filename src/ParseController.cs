/*
 * Fetches the Config object with _configObjectId from Parse at startup and, once it arrives,
 * either shows the cross dialog with the fetched text and URL or starts the normal GUI. The query
 * continuation only stores fields and raises _completed. Update checks that flag each frame, makes
 * the one GUI call and clears the flag, so the GUI call runs in Unity's frame loop rather than in
 * the task callback.
 */
using Parse;
using UnityEngine;

public class ParseController : MonoBehaviour {
    public static ParseController instance;
    
    public string _configObjectId;

    private bool _showCross = false;
    private bool _completed = false;
    private string _crossUrl = string.Empty;
    private string _crossText = string.Empty;

    void Start() {
        if (instance == null) {
            instance = this;
        }
        GetCurrentConfiguration();
    }
    
    public void GetCurrentConfiguration() {
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Config");
        query.GetAsync(_configObjectId).ContinueWith(t => {
            if (t.IsCanceled || t.IsFaulted) {
                Debug.LogError("Parse error: " + t.Exception.Message);
            } else {
                ParseObject result = t.Result;
                _showCross = result.Get<bool>("cross_show");
                _crossText = result.Get<string>("cross_text");
                _crossUrl = result.Get<string>("cross_url");
                _completed = true;
            }
        });
    }

    void Update() {
        if (_completed) {
            if (_showCross) {
                GUIController.instance.ShowCrossDialog(_crossText, _crossUrl);
            } else {
                GUIController.instance.OnStartGUI();
            }
            _completed = false;
        }
    }
}
