/*
 * Drives a screenshot-and-share popup. The camera button moves the popup off screen, captures a
 * screenshot through NativeShareManager, flashes a white sprite, switches to share mode and loads
 * the saved file into a preview. The share button sends that file with a hashtag, and OK closes
 * the popup and deletes the file. lastScreenShotFileName is the state shared by capture, preview,
 * share and cleanup.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class SharePopup : MonoBehaviour
{
	/// <summary>
	/// Path returned by MakeScreenshot, empty until the first capture.
	/// </summary>
	private string lastScreenShotFileName;

	[SerializeField]
	private GameObject popupObject;

	[SerializeField]
	private GameObject buttonShare;

	[SerializeField]
	private GameObject captureImageObject;

	[SerializeField]
	private GameObject buttonCameara;

	[SerializeField]
	private GameObject topUIObject;

	[SerializeField]
	private UISprite whiteSprite;

	[SerializeField]
	private UITexture captureImageTexture;

	[SerializeField]
	private UISprite imageFrame;

	[SerializeField]
	private UISprite imageLoading;

	// Use this for initialization
	void Start()
	{
		ChangeShareMode(false);

		// Sizes the loading placeholder to the screen's aspect at a fixed height of 600. For
		// example, a 1920x1080 screen gives a width of 600*1920/1080 = 1066 after integer
		// division, and the frame adds a 20-unit border.
		int height = 600;
		imageLoading.height = height;
		imageLoading.width = height * Screen.width / Screen.height;

		imageFrame.height = imageLoading.height + 20;
		imageFrame.width = imageLoading.width + 20;
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void OnOkButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.ButtonClick);
		DestroyObject(this.gameObject);
		SceneSingleton<WorldMapManager>.Instance.OnShareCompleteButtonClicked();

		// A missing or empty path skips deletion, so closing before any capture is harmless.
		if(!string.IsNullOrEmpty(lastScreenShotFileName) && File.Exists(lastScreenShotFileName))
		{
			File.Delete(lastScreenShotFileName);
		}
	}

	public void OnCameraButtonClicked()
	{
		GameSceneSound.Instance.PlaySound(EGameSceneSound.CameraShutter);
		StartCoroutine("ProcessScreenshotCoroutine");
	}

	public void OnSoicalShareButtonClicked()
	{
		string tag = Localization.Get("share_tag");
		if(string.IsNullOrEmpty(tag))
		{
			tag = "#WorldOfMinesweeper";
		}

		string extraMessage = string.Format("{0}", tag);

		SceneSingleton<NativeShareManager>.Instance.ShareScreenshotShare(lastScreenShotFileName, extraMessage, string.Empty, false);

		SceneSingleton<EventTrackingManager>.Instance.EventShare("worldmap");
	}

	public void OnReloadButtonClicked()
	{
		StartCoroutine(LoadScreenshotCoroutine());
	}

	/// <summary>
	/// true shows the share button and preview and hides the camera and top UI; false is the
	/// capture layout used on Start.
	/// </summary>
	void ChangeShareMode(bool showShareButton)
	{
		if(showShareButton)
		{
			buttonShare.gameObject.SetActive(true);
			captureImageObject.SetActive(true);
			buttonCameara.gameObject.SetActive(false);
			topUIObject.SetActive(false);
		}
		else
		{
			buttonShare.gameObject.SetActive(false);
			captureImageObject.SetActive(false);
			buttonCameara.gameObject.SetActive(true);
			topUIObject.SetActive(true);
		}
	}

	IEnumerator ProcessScreenshotCoroutine()
	{
		yield return new WaitForEndOfFrame();

		Vector3 orginalPosition = popupObject.transform.localPosition;
		// Moving the popup far off screen keeps it out of the shot, and the end-of-frame wait lets
		// the moved layout render before MakeScreenshot runs.
		popupObject.transform.localPosition = new Vector3(0, 10000, 0);

		yield return new WaitForEndOfFrame();

		string localScreenShotFileName = SceneSingleton<NativeShareManager>.Instance.MakeScreenshot();
		lastScreenShotFileName = localScreenShotFileName;

		TransformBehaviour tb = TransformBehaviour.GetTransformBehaviour(whiteSprite.gameObject);
		tb.ignoreTimeScale = true;
		if(tb != null)
		{
			// Fades the white flash from alpha 1 to 0 over half a second as shutter feedback.
			tb.PlayAnimation(tb.alphaFunc, new TransformData<float>(1, 0, 0.5f));
		}

		yield return new WaitForEndOfFrame();

		popupObject.transform.localPosition = orginalPosition;
		ChangeShareMode(true);

		SceneSingleton<WorldMapManager>.Instance.OnMakeScreenShotCompleteButtonClicked();

		// The preview loads in its own coroutine, which keeps retrying until the file yields a
		// usable texture.
		StartCoroutine(LoadScreenshotCoroutine());
	}

	IEnumerator LoadScreenshotCoroutine()
	{
		Texture2D captureTexture = null;
		// Polls every 0.2 s and destroys each rejected texture before loading again. A null
		// texture, or one whose width equals its height, counts as not ready, so the loop only
		// ends on a non-square image.
		do
		{
			if(captureTexture != null)
			{
				Destroy(captureTexture);
			}
			captureTexture = Utility.LoadTexture(lastScreenShotFileName);
			yield return new WaitForSeconds(0.2f);
		}
		while(captureTexture == null || captureTexture.width == captureTexture.height);

		captureImageTexture.mainTexture = captureTexture;

		// Keeps the capture's aspect at a height of 600. For example, 1080x1920 gives a width of
		// 337, and the frame again adds 20.
		int previewHeight = 600;
		captureImageTexture.height = previewHeight;
		captureImageTexture.width = previewHeight * captureTexture.width / captureTexture.height;

		imageFrame.height = captureImageTexture.height + 20;
		imageFrame.width = captureImageTexture.width + 20;

		yield return null;
	}
}
