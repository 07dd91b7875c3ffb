/*
 * Shows a scaled logo and a "Loading..." label, then opens sceneToLoad once the ad bundle refresh
 * completes, the network is unavailable, or maxRequestDuration seconds pass. Start launches the
 * refresh with this object as listener, the callbacks supply the web request and completion, and
 * Update counts elapsed time.
 */
using UnityEngine;

public class SplashScreen:MonoBehaviour, AdBundle.AdBundleLoadingListener {
    public UIToolkit sprites;
	public float maxRequestDuration = 4f;
	public string sceneToLoad = "MenuScene";

	protected WWW request;
	private float requestDuration = 0;
	private bool exiting = false;
	private UIProgressBar progress;

    void AdBundle.AdBundleLoadingListener.OnBundleLoadingComplete() {
        LoadMain();
    }

    void AdBundle.AdBundleLoadingListener.OnRequestStarted(WWW request)
    {
        this.request = request;
    }

    private void Start()
    {
        var giraffe = sprites.addSprite("giraffe-games.png", 0, 0);
		var requestedScale = new Vector2(Screen.width * 0.8f, Screen.height * 0.75f);
		// Fits the logo within 80% of width and 75% of height without enlarging it; a 1000x400
		// logo on a 1000x800 screen gets min(1, 0.8, 1.5) = 0.8.
		var scale = Mathf.Min(1f, requestedScale.x / giraffe.width, requestedScale.y / giraffe.height);
        giraffe.localScale = new Vector3(scale, scale, 1);
        giraffe.pixelsFromCenter(0, 0);
        var giraffeBottom = Screen.height-(-giraffe.localPosition.y+giraffe.height*0.5f);
        var font = new UIText("futura-19", "futura-19.png");
        var loading = font.addTextInstance("Loading...", 0, 0);
        loading.pixelsFromTopLeft(
            (int)((Screen.height-(giraffeBottom-loading.height)*0.5f)/UI.scaleFactor),
            (int)((Screen.width-loading.width)*0.5f/UI.scaleFactor));
        
        if (!GGSupportMenu.instance.isNetworkConnected()) {
            LoadMain();
            return;
        }
        
        BehaviourSingleton<AdBundle>.instance.TryToRefreshBundle(false, this);
    }

    private void LoadMain()
    {
        Debug.Log("Exit started");
        // Completion, the timeout and the offline path can all arrive here; only the first one
        // loads the scene.
        if (exiting)
        {
            return;
        }
        exiting = true;
        Application.LoadLevel(sceneToLoad);
    }

    private void Update()
    {
        if (exiting)
        {
            return;
        }

        if (request!=null && progress!=null)
        {
			// Shows whichever is further along: the elapsed share of the timeout or the download
			// progress.
			progress.value = Mathf.Max(requestDuration/maxRequestDuration, request.progress);
        }
        requestDuration += Time.deltaTime;
        if(requestDuration>maxRequestDuration) {
            Debug.Log("Request duration exceeded");
            LoadMain();
        }
    }
}
