/*
 * Fills one standings row. The row position is mapped through Rank.sortArray to a company, and
 * that company's rank, change, name, flag, category value, route count and plane count are shown,
 * or the row is hidden. The player's own company, index 0, gets the green background and no view
 * button. Both button handlers pass the row position back to Rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUnit : ScrollViewUnit
{
	#region VARIABLE
	public Image 	imageRank;

	public Text		textRank;
	public Text		textRankUpDown;
	public Text		textRankVariation;
	public Image	imageCompanyLogo;
	public Text 	textCompanyName;
	public Image	imageCountry;
	public Text		textValue;
	public Text		textRoute;
	public Text		textPlane;
	public Button	buttonView;

	private Global	gl;
	private Rank 	rank_vc;
	#endregion

	#region INIT
	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);

		gl 		= g.gl;
		rank_vc = _unit_controller as Rank;
	}
	#endregion

	#region VIEW
	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;

		int company_idx = rank_vc.sortArray[main_idx];

		// A stored rank of 30000 or more hides the row.
		if(gl.UserHistory[company_idx, 4 + rank_vc.rank_category, 0] < 30000)
		{
			this.gameObject.SetActive(true);

			imageCompanyLogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Logo/logo_"+gl.CompanyLogoIndex[company_idx].ToString());

			// Positions 1 to 3 (main_idx 0 to 2) get a sprite from spriteRanker; lower rows hide
			// the image.
			if(this.main_idx+1 < 4)
			{
				imageRank.sprite = rank_vc.spriteRanker[this.main_idx];
				imageRank.gameObject.SetActive(true);
			}
			else
			{
				imageRank.gameObject.SetActive(false);
			}

			textRank.text = (this.main_idx+1).ToString();

			// Follows the same rule as Rank's own summary: previous minus current, where a
			// positive result is a rise shown as a green ▲, a result above 30000 shows "New" with
			// no arrow, and 0 shows a gray "-".
			int rank_variation = gl.UserHistory[company_idx, 4 + rank_vc.rank_category, 1] - gl.UserHistory[company_idx, 4 + rank_vc.rank_category, 0];

			if(rank_variation > 30000 || rank_variation == 0)
			{
				textRankUpDown.text = string.Empty;
			}
			else if(rank_variation > 0)
			{
				textRankUpDown.text = "▲";
				textRankUpDown.color = ImageColor._Green;
				textRankVariation.color = ImageColor._Green;
			}
			else
			{
				textRankUpDown.text = "▼";
				textRankUpDown.color = ImageColor._Red;
				textRankVariation.color = ImageColor._Red;
			}

			if(rank_variation > 30000)
			{
				textRankVariation.text = "New";
			}
			else if(rank_variation != 0)
			{
				textRankVariation.text = Mathf.Abs(rank_variation).ToString();
			}
			else
			{
				textRankVariation.text = "-";
				textRankVariation.color = ImageColor._Gray;
			}

			textCompanyName.text = gl.CompanyName[company_idx];

			// A negative country index leaves the flag empty.
			if(gl.CountryIndex[company_idx] < 0)
			{
				imageCountry.sprite = null;
			}
			else
			{
				imageCountry.sprite = g.gl.createNationalFlagSpriteByCountryIdx(gl.CountryIndex[company_idx]);
			}

			if(rank_vc.rank_category == 0)//when Value
			{
				// Company value comes from CompanyValue and is formatted with currencyL, while
				// passenger and cargo counts come from this turn's history entries.
				textValue.text = Currency.currencyL(gl.CompanyValue[company_idx]);
			}
			else if(rank_vc.rank_category == 1)//when Passengers
			{
				textValue.text = Currency.currency(gl.UserHistory[company_idx, History.PassengerNum, 0]);//passengers
			}
			else if(rank_vc.rank_category == 2)//when Cargo
			{
				textValue.text = Currency.currency(gl.UserHistory[company_idx, History.CargoTon, 0]);//cargo
			}

			textRoute.text = gl.RouteNum[company_idx].ToString();
			textPlane.text = gl.PlaneNum[company_idx].ToString();

			if(company_idx == 0)
			{
				GetComponent<Image>().sprite = rank_vc.spriteGreen;
				buttonView.gameObject.SetActive(false);
			}
			else
			{
				GetComponent<Image>().sprite = rank_vc.spriteGray;
				buttonView.gameObject.SetActive(true);
			}
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	#endregion

	#region CONTROLLER
	/// <summary>
	/// Both handlers pass the row position rather than a company index, and Rank maps it through
	/// sortArray.
	/// </summary>
	public void OnShowInfo()
	{
		rank_vc.SelectView(main_idx);
	}
	
	public void OnShowRankGraph()
	{
		rank_vc.SelectUserRankGraph(main_idx);
	}
	#endregion

}
