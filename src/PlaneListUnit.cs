/*
 * One row of the plane list. It reads row main_idx of the owning PlaneList's inventory table and
 * writes model, count and order figures into its Text fields. A tap on the row reports that index
 * back to the list.
 */
using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

public class PlaneListUnit : ScrollViewUnit
{
	public Text textModel;
	public Text textCargo;
	public Text textTotal;
	public Text textUsed;
	public Text textUnused;
	public Text textOrder;
	public Text textLease;

	private PlaneList plane_list_vc = null;

	public override void Init(MonoBehaviour _unit_controller)
	{
		//uses base (ScrollViewUnit) Init method
		base.Init(_unit_controller);
		// The result is null if the controller is not a PlaneList, and UpdateUnit and OnSelectUnit
		// then fail.
		plane_list_vc = _unit_controller as PlaneList;
	}

	public override void UpdateUnit(int _main_idx){
		main_idx = _main_idx;
		// Inventory columns: 0 is a model index into PlaneInfo, 1 the total, 2 the unused count, 3
		// orders and 4 leases.
		textModel.text = SceneLoader.gl.PlaneInfo[plane_list_vc.inventory[main_idx,0]].name;
		textTotal.text = string.Empty + plane_list_vc.inventory[main_idx,1];
		// Used is total minus unused. For example, 5 total and 2 unused shows 3.
		textUsed.text = string.Empty + (plane_list_vc.inventory[main_idx,1] - plane_list_vc.inventory[main_idx,2]);
		textUnused.text = string.Empty + plane_list_vc.inventory[main_idx,2];
		textOrder.text = string.Empty + plane_list_vc.inventory[main_idx,3];
		textLease.text = string.Empty + plane_list_vc.inventory[main_idx,4];
	}

	public void OnSelectUnit()
	{
		plane_list_vc.TabList (main_idx);
	}
}
