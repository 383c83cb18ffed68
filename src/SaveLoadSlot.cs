/*
 * UI references for one save/load slot row, which SaveLoadVC fills and enables per slot.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class SaveLoadSlot : MonoBehaviour {

	public Button buttonSlot;
	public Button buttonDeleteOrSendMail;

	public Text textGameDate;
	public Text textCompanyName;
	public Text textGameLevel;
	public Text textSaveTime;
	public Text textEmpty;

	public Image imageDeleteOrSendMail;
}
