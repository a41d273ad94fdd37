/*
 * Info panel for either a selected map tile or a cross-promotion entry. SetNationInfoData fills in
 * the name, with the EventStage prefix for event maps, and builds the tile mesh preview. It then
 * runs AppearCoroutine, which shows the panel, enables its three colliders and turns on the
 * world-map blur. SetCrossPromotionData skips the mesh and appears directly. CloseUI undoes these
 * steps, and mapInfoObject's alpha is what marks the panel as shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NationInfoEventUI : TransformBehaviour
{
	//국가 이름 표시
	[SerializeField]
	UILabel labelName = null;

	[SerializeField]
	UIWidget mapInfoObject = null;

	NationInfoData nationInfoData = null;

	[SerializeField]
	Collider bgCollider;

	[SerializeField]
	Collider btnStartCollider;

	[SerializeField]
	Collider btnCloseCollider;

	[SerializeField]
	CustomMeshTile customMeshImage = null;

	[SerializeField]
	UITexture promotionTexture = null;

	[SerializeField]
	UILabel labelPlayDesc = null;

	// Use this for initialization
	void Start ()
	{
		labelName.text = string.Empty;

		// Alpha 0 marks the panel as hidden; both IsShowUI and the early return in
		// SetNationInfoData depend on it.
		mapInfoObject.alpha = 0;
  
		bgCollider.enabled = false;
		btnStartCollider.enabled = false;
		btnCloseCollider.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	IEnumerator LoadMapInfoCoroutine()
	{
		if (nationInfoData != null) {
			customMeshImage.gameObject.SetActive (true);
			SceneSingleton<TileManager>.Instance.CreateMeshTileExternal (customMeshImage, nationInfoData.Name);

			string methodName = ((System.Func<System.Collections.IEnumerator>)AppearCoroutine).Method.Name;

			StopCoroutine (methodName);
			StartCoroutine (methodName);
		}
		yield return null;
	}

	public void SetNationInfoData(NationInfoData data)
	{
		// Selecting the same data again while the panel is fully visible does nothing; with the
		// same data but a hidden panel, everything is rebuilt.
		if (nationInfoData == data && mapInfoObject.alpha == 1.0f) {
			return;
		}

		if (promotionTexture != null) {
			promotionTexture.gameObject.SetActive (false);
		}
		customMeshImage.gameObject.SetActive (true);
		labelPlayDesc.text = Localization.Get ("lets_play_desc");

		nationInfoData = data;

		string stage = string.Empty;
		if (data.MapType == (int)EMapType.eventmap) {
			// e.g. EventStage 5 gives "5." placed in front of the localized name.
			stage = SceneSingleton<UserDataManager>.Instance.EventStage.ToString () + ".";
		}

		labelName.text = stage + Localization.Get (data.Name);

		// The panel stays hidden until AppearCoroutine, started from LoadMapInfoCoroutine after
		// the mesh is built, sets alpha to 1.
		mapInfoObject.alpha = 0;

		StartCoroutine (LoadMapInfoCoroutine ());
	}

	public void SetCrossPromotionData()
	{
		nationInfoData = null;

		labelName.text = "PIXEL MINES";
		if (promotionTexture != null) {
			promotionTexture.gameObject.SetActive (true);
		}
		customMeshImage.gameObject.SetActive (false);
		labelPlayDesc.text = Localization.Get ("download");

		string methodName = ((System.Func<System.Collections.IEnumerator>)AppearCoroutine).Method.Name;

		// Stopping by name first keeps only one copy running; this works because every start uses
		// the same name string.
		StopCoroutine (methodName);
		StartCoroutine (methodName);
	}

	public void UpdateUI()
	{
	}

	public void CloseUI()
	{
		string methodName = ((System.Func<System.Collections.IEnumerator>)AppearCoroutine).Method.Name;

		StopCoroutine (methodName);
		mapInfoObject.alpha = 0;

		bgCollider.enabled = false;
		btnStartCollider.enabled = false;
		btnCloseCollider.enabled = false;

		// Clearing and then drawing leaves the preview mesh empty before it is hidden.
		customMeshImage.Clear ();
		customMeshImage.DrawMesh ();
		customMeshImage.gameObject.SetActive (false);
		if (promotionTexture != null) {
			promotionTexture.gameObject.SetActive (false);
		}

		SceneSingleton<WorldMapManager>.Instance.PlayBlurEffect (false);
	}

	public bool IsShowUI()
	{
		if (mapInfoObject.alpha > 0) {
			return true;
		}
		return false;
	}

	IEnumerator AppearCoroutine()
	{

		mapInfoObject.alpha = 1;

		bgCollider.enabled = true;
		btnStartCollider.enabled = true;
		btnCloseCollider.enabled = true;

		//다음 이벤트 타일을 선택하고 State가 변경 되는 중일때에도 Blur가 바로 들어가도록 한다.
		SceneSingleton<WorldMapManager>.Instance.PlayBlurEffect (true);
		yield return null;
	}


}
