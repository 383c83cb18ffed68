/*
 * Shows a plane in the 3D model view by replacing any earlier instance with the prefab named in
 * gl.PlaneInfo. The model is scaled against the length of entry 155, and its body and logo are
 * painted in the company colours or left plain. The prefab needs a Renderer on child 0 and a
 * second child that may hold an Animation. The new transform is then passed to the PlaneRotate on
 * this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneModel : MonoBehaviour {

	private GameObject obj;

	public void loadModel(int model, bool is_painting) {

        if (obj != null) {
			Destroy(obj);
		}
        
		Global gl = SceneLoader.gl;

        obj = Instantiate (Resources.Load<GameObject>("AirplaneNew/Prefab/" + gl.PlaneInfo[model].name));
		Transform obj_trans = obj.transform;		
		obj_trans.SetParent(transform, false);
        obj_trans.localPosition = Vector3.zero;
        obj_trans.localRotation = Quaternion.identity;
        // Scale is the length of entry 155 divided by this model's length, times 0.62, so longer
        // planes get smaller.
        obj_trans.localScale = Vector3.one * gl.PlaneInfo[155].length / gl.PlaneInfo[model].length * 0.62f;
        Global.changeLayersRecursively(obj_trans, LayerMask.NameToLayer("3DModelView"));

        Animation anim = obj_trans.GetChild(1).GetComponent<Animation>();
        if (anim != null)
		{
			anim.enabled = false;
		}		

        Material[] materials = obj_trans.GetChild(0).GetComponent<Renderer>().materials;
        // The first material is treated as the body and receives the eight colour slots.
        Material material_body1 = materials[0];
		Material material_logo = null;
		// The logo material is found by its instance name; if none matches it stays null.
		for(int i = 0; i < materials.Length; i++) {
			if(materials[i].name.Equals("logo (Instance)")) {
				material_logo = materials[i];
				break;
			}
        }		
		
		if(is_painting) { //사용자가 칠한 비행기						
            for(int i = 0; i < 8; i++) {
                // Company colours are stored from 0 to 255 and divided by 255 to get Unity's 0 to
                // 1 range.
                Color identification_color = new Color((gl.CompanyPlaneColor[gl.CompanyIndex, i, 0]) / 255.0f, (gl.CompanyPlaneColor[gl.CompanyIndex, i, 1]) / 255.0f, (gl.CompanyPlaneColor[gl.CompanyIndex, i, 2]) / 255.0f);
                material_body1.SetColor("_Color" + i, identification_color);
            }
            
            if(gl.CompanyLogoIndex[gl.CompanyIndex] >= 0) {
				string resource_path = "Sprite/Logo/logo_" + gl.CompanyLogoIndex[gl.CompanyIndex];
				material_logo.SetTexture("_MainTex", Resources.Load<Sprite>(resource_path).texture);
            } else {
				// A negative logo index hides the logo by making the material fully transparent.
				material_logo.color = new Color(1, 1, 1, 0);
            }
		} else { //사용자가 칠하지 않은 비행기
            for(int i = 0; i < 8; i++) {
                material_body1.SetColor("_Color" + i, Color.white);
            }
            material_logo.color = new Color(1, 1, 1, 0);
		}		

        //회전 설정
        PlaneRotate plane_rotate = this.gameObject.GetComponent<PlaneRotate>();
        // PlaneRotate must be on the same GameObject, because the new model's transform is handed
        // to it here.
        plane_rotate.setModelling(obj_trans);
    }
}
