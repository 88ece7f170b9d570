/*
 * Lists how many honor points each alliance package and each daily action gives. For every entry
 * in the package list and then the daily list from the alliance package config, it clones the
 * hidden template row under the matching grid and sets its "desc" label to the description and its
 * "value" label to HonorPoint. Both grids are repositioned first, then the outer table, then the
 * scroll view, so each layout step sees the final sizes from the one before.
 */
using DB;
using System.Collections.Generic;
using UnityEngine;
using UI;

public class AlliancePackageGloryInfoPopup : Popup
{
	public GameObject PrefabComponent;
	public UIScrollView ScrollView;
	public UITable Table;
	public UIGrid GridPackage;
	public UIGrid GridDaily;

	public override void OnShow(UIControler.UIParameter orgParam = null)
	{
		base.OnShow(orgParam);
		// The template stays inactive so only the clones, each activated one by one, are shown.
		PrefabComponent.SetActive(false);
		List<AlliancePackageInfo> listPackageInfo = ConfigManager.inst.DB_AlliancePackage.GetAllPackageInfo();
		for (int i = 0; i < listPackageInfo.Count; i++)
		{
			GameObject go = GameObject.Instantiate(PrefabComponent.gameObject).gameObject;
			go.transform.SetParent(GridPackage.transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			AlliancePackageInfo info = listPackageInfo[i];
			// The template must have children named "desc" and "value" that carry a UILabel.
			go.transform.Find("desc").GetComponent<UILabel>().text = info.LocDescription;
			go.transform.Find("value").GetComponent<UILabel>().text = info.HonorPoint.ToString();
		}

		GridPackage.Reposition();

		List<AlliancePackageInfo> listDailyInfo = ConfigManager.inst.DB_AlliancePackage.GetAllDailyInfo();
		for (int i = 0; i < listDailyInfo.Count; i++)
		{
			GameObject go = GameObject.Instantiate(PrefabComponent.gameObject).gameObject;
			go.transform.SetParent(GridDaily.transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.SetActive(true);
			AlliancePackageInfo info = listDailyInfo[i];
			go.transform.Find("desc").GetComponent<UILabel>().text = info.LocDescription;
			go.transform.Find("value").GetComponent<UILabel>().text = info.HonorPoint.ToString();
		}
		GridDaily.Reposition();

		// Runs after both grids are laid out, so the table stacks them at their filled heights.
		Table.Reposition();

		ScrollView.ResetPosition();
	}

	public void OnCloseBtnClicked()
	{
		UIManager.inst.ClosePopup(ID);
	}
}
