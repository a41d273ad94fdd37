/*
 * Nation package list item that stores its popup through Set and opens the game's Google Play page
 * when its review button is clicked.
 */
using UnityEngine;

public class RequestNationPackageItemObject : MonoBehaviour
{
	private NationPackagePopup popup = null;

	public NationPackageItemData itemData;

	public RequestNationPackageItemObject()
	{
	}

	public void Set(NationPackagePopup popup)
	{
		this.itemData = itemData;
		this.popup = popup;
	}

	public void OnWriteReviewButtionClicked()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribezo.minesweeper");
	}
}
