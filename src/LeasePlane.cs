/*
 * Lists the models that can be leased now and starts a lease when one is picked. OnEnable sets
 * IsBuying false and zeroes the BuyPlane credit, upgrade and quantity fields. Start builds one
 * LeaseModelUnit per eligible model and names each unit by its model index. SelectModel reads that
 * name back from the clicked button's parent to set BuyPlaneIdx, runs the checks, then hands off
 * to the plane detail screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class LeasePlane : BaseObject {
	public GameObject prefabScrollUnit;
	public RectTransform rectTrScrollLayer;

	List<Transform> lease_list;
	List<int> model_list;
	int unit_height;

	void OnEnable() {
		gl.IsBuying = false;
		gl.IsRenovation = false;
		gl.BuyPlaneTotalCredit = 0;
		gl.BuyPlaneCredit = 0;
		gl.BuyPlaneEngine = 0;
		gl.BuyPlaneCoating = 0;
		gl.BuyPlaneNum = 0;
	}

	void Start() {
		lease_list = new List<Transform>();
		model_list = new List<int>();
		// Row pitch is the prefab height plus a 15-unit gap.
		unit_height = (int)prefabScrollUnit.GetComponent<RectTransform>().sizeDelta.y + 15;

		// A model qualifies when leasing is set and TurnNum lies in [time_production,
		// time_prod_end).
		for (int i = 0; i < Global.PlaneModelNum; i++) {
			if (gl.PlaneInfo[i].leasing && gl.PlaneInfo[i].time_production <= gl.TurnNum
			    && gl.PlaneInfo[i].time_prod_end > gl.TurnNum) {
				model_list.Add(i);
			}
		}
		if (model_list.Count > 0) {
			initScrollList();
			updateScrollList();
		}
	}

	void initScrollList() {
		for (int i = 0; i < model_list.Count; i++) {
			GameObject obj_scroll_unit = Instantiate(prefabScrollUnit);
			LeaseModelUnit unit = obj_scroll_unit.GetComponent<LeaseModelUnit>();
			unit.buttonUnit.onClick.AddListener(SelectModel);

			obj_scroll_unit.transform.SetParent(rectTrScrollLayer.transform, false);
			// Rows stack downward from a 10-unit top margin: with a 200-high prefab the pitch is
			// 215, so row 2 sits at -440.
			obj_scroll_unit.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -10 - i * unit_height);

			lease_list.Add(obj_scroll_unit.transform);
		}
	}

	void updateScrollList() {
		for (int i = 0; i < model_list.Count; i++) {
			lease_list[i].GetComponent<LeaseModelUnit>().updateUnit(model_list[i]);
			lease_list[i].name = model_list[i].ToString();
		}
		// The content height leaves one spare row below the last unit, and the scroll position
		// resets to the top.
		rectTrScrollLayer.sizeDelta = new Vector2(rectTrScrollLayer.sizeDelta.x, (model_list.Count + 1) * unit_height);
		rectTrScrollLayer.anchoredPosition = Vector2.zero;
	}
	
	public void SelectModel() {
		gl.PlaySound_ClickButton();

		GameObject obj = EventSystem.current.currentSelectedGameObject;
		Transform trObjParent = obj.transform.parent;
		// Relies on the clicked button being a direct child of a unit that updateScrollList named
		// with its model index.
		gl.BuyPlaneIdx = int.Parse(trObjParent.name);

		int lease_plane_num = 0;
		for (int i = 0; i < gl.PlaneNum[0]; i++) {
			if (gl.Plane[0, i].value == 0) {
				lease_plane_num++;
			}
		}

		// Checks run in order and the first failure picks the message: cash for the 20% down
		// payment (44), then the lease cap below 30% of the fleet (104), then the fleet limit
		// (73). With 10 planes and 2 leases, 2 + 1 = 3 is not below 3.0, so 104 is shown.
		float available_max = (float)gl.PlaneNum[0] * 0.3f;
		if (gl.CompanyCash[0] < (int)(gl.PlaneInfo[gl.BuyPlaneIdx].price * 0.2f)) {
			showMessageBox(2, 44);
		}
		else if (available_max <= lease_plane_num + 1) {
			showMessageBox(2, 104);
		}
		else if (gl.PlaneNum[0] >= Global.MaxUserPlaneNum) {
			showMessageBox(2, 73);
		}
		else {
			// On success the order view sets up its initial configuration, the detail screen is
			// created, and the order view is hidden.
			g.order_plane_vc.setInitialPlaneConfiguration();
			Instantiate(Resources.Load<GameObject>("SubView/PlaneList/PlaneDetailVC"));
			g.order_plane_vc.gameObject.SetActive(false);
		}
	}

	enum REQUEST {
		EXPAND_PLANE_ORDER
	};
}
