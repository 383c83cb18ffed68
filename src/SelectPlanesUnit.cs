/*
 * Fills one row of a scrolled plane list from state held on g.select_planes_vc. It highlights the
 * touched row, shows the model name of the plane at this list position, and sets a checked or
 * unchecked box. Its two handlers pass the row index back to that controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPlanesUnit : ScrollViewUnit {

  // 비행기 정보
  public Image imageBg;
  public Image buttonCheck;
  public Text textModel;

  public SelectPlanesUnit() {

  }

  public override void UpdateUnit(int _main_idx) {
    main_idx = _main_idx;

    // An index at or beyond total_item_num leaves the row's widgets unchanged.
    if (main_idx < g.select_planes_vc.total_item_num) {

      if (g.select_planes_vc.touched_idx == main_idx) {
        imageBg.color = new Color32(255, 255, 255, 255);
        textModel.color = ImageColor._White;
      }
      else {
        imageBg.color = new Color32(255, 255, 255, 0);
        textModel.color = ImageColor._Black;
      }

      // available_plane_list maps the row index to a company-0 plane slot, and that plane's model
      // picks the PlaneInfo entry whose name is shown.
      textModel.text = SceneLoader.gl.PlaneInfo[SceneLoader.gl.Plane[0, g.select_planes_vc.available_plane_list[main_idx]].model].name;

      if (g.select_planes_vc.CheckPlaneSelected(main_idx)) {
        buttonCheck.GetComponent<Image>().sprite = g.select_planes_vc.spriteCheckbox[1];
      }
      else {
        buttonCheck.GetComponent<Image>().sprite = g.select_planes_vc.spriteCheckbox[0];
      }
    }
  }

  public void OnCheck() {
    g.select_planes_vc.CheckPlane(main_idx);
  }

  public void OnSelect() {
    g.select_planes_vc.TabList(main_idx);
  }

}
