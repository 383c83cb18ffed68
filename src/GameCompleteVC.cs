/*
 * Shows the end-of-game screen for company index 0. Start builds a 3D model of one airplane
 * painted in the company's colors with its logo, fills in the name, value, cash and value rank,
 * then plays a DOTween sequence. The sequence fades these in one by one before revealing the touch
 * prompt and the OK button, which loads the Airport scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameCompleteVC : MonoBehaviour {
	public GameObject planeModel;
	public Image imageTitle;
	public CanvasGroup canvasCompanyName;
	public Image imageCompanyLogoFrame;
	public Image imageCompanyLogo;
	public Text textCompany;
	public CanvasGroup canvasInfo;
	public Text textValue;
	public Text textCash;
	public Text textRank;
	public Image imageTouchScreen;
	public Button buttonOk;

	Material[] partMaterial;
	Material body_material;
	Material logo_material;
	bool[] selected_part = new bool[8];

	void Start() {
		initModel();
		updateView();
		setAnimation();
	}
	void updateView() {
		SceneLoader.MoneyVCmgr.gameObject.SetActive(false);

		imageCompanyLogo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_{0}", g.gl.CompanyLogoIndex[0]));
		textCompany.text = g.gl.CompanyName[0];
		// Puts the logo frame left of the name by the text width plus 40: a preferredWidth of 200
		// gives x = -240.
		imageCompanyLogoFrame.rectTransform.anchoredPosition = new Vector2(-(textCompany.preferredWidth + 40), 0);
		textValue.text = Currency.currencyL(g.gl.CompanyValue[0]);
		textCash.text = Currency.currencyL(g.gl.CompanyCash[0]);
		int rank = g.gl.UserHistory[0, History.CompanyValueRank, 0];
		textRank.text = rank.ToString();
	}
	void initModel() {
		GameObject airplane_prefab = Instantiate(Resources.Load<GameObject>("AirplaneNew/Prefab/B707-120"));
		Transform airplane = airplane_prefab.transform;
		airplane.SetParent(planeModel.transform, false);
		airplane.localPosition = Vector3.zero;
		airplane.localEulerAngles = Vector3.zero;
		// Scales by the ratio of PlaneInfo[155].length to PlaneInfo[0].length times 0.65; lengths
		// of 46 and 23 give 2 × 0.65 = 1.3.
		airplane.localScale = Vector3.one * g.gl.PlaneInfo[155].length/ g.gl.PlaneInfo[0].length * 0.65f;
		Global.changeLayersRecursively(airplane, LayerMask.NameToLayer("3DModelView"));

		// Child 1 must exist; its Animation, if present, is disabled.
		Animation anim = airplane.GetChild(1).GetComponent<Animation>();
		if(anim != null) {
			anim.enabled = false;
		}
		PlaneRotate rotate = planeModel.transform.GetComponent<PlaneRotate>();
		rotate.setModelling(airplane);

		Material[] materials = airplane.GetChild(0).GetComponent<Renderer>().materials;
		body_material = materials[0];
		for(int i=0; i<materials.Length; i++) {
			// Unity names per-renderer material copies with " (Instance)", so the logo slot is
			// found by that full name.
			if(materials[i].name.Equals("logo (Instance)")) {
				logo_material = materials[i];
				break;
			}
		}

		// Sets shader properties _Color0 to _Color7 from 0–255 RGB values; 255,128,0 becomes (1,
		// 0.502, 0).
		for(int i=0; i<8; i++) {
			Color color = new Color(g.gl.CompanyPlaneColor[0,i,0]/255f, 
				g.gl.CompanyPlaneColor[0,i,1]/255f, 
				g.gl.CompanyPlaneColor[0,i,2]/255f);
			body_material.SetColor("_Color" + i, color);
		}

		logo_material.SetTexture("_MainTex", Resources.Load<Sprite>("Sprite/Logo/logo_" + g.gl.CompanyLogoIndex[0]).texture);
		logo_material.color = Color.white;
	}
	void setAnimation() {
		// Timeline: 1 s, title fade and scale 0.5 s, 2 s, move up 1 s, 1 s, name 1 s, 1 s, info 1
		// s, 2 s, rank 0.5 s, 2 s, so the prompt and button appear at 13 s.
		DG.Tweening.Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(1f)
			.Append(imageTitle.DOFade(1, 0.5f))
			.Join(imageTitle.rectTransform.DOScale(1, 0.5f))
			.AppendInterval(2f)
			.Append(imageTitle.rectTransform.DOLocalMoveY(290, 1f))
			.AppendInterval(1f)
			.Append(canvasCompanyName.DOFade(1, 1f))
			.AppendInterval(1f)
		    .Append(canvasInfo.DOFade(1, 1f))
			.AppendInterval(2f)
			.Append(textRank.DOFade(1, 0.5f))
			.Join(textRank.rectTransform.DOScale(1, 0.5f))
			.AppendInterval(2f)
			.AppendCallback(showOkButton)
			.AppendCallback(enableOkButton);
	}
	void showOkButton() {
		imageTouchScreen.gameObject.SetActive(true);
	}
	void enableOkButton() {
		buttonOk.gameObject.SetActive(true);
	}
	public void Ok() {
		SceneManager.LoadScene("Airport");
	}
}
