/*
 * Builds the standings for one of three categories, chosen by rank_category, from each running
 * player's stored rank. It shows the player's own rank and its change, and feeds the rows of a
 * scroll view. sortArray maps a position to a company index; RankUnit rows and the selection
 * handlers read it to open another company's data or a rank graph that GraphVC reads. g.rank_vc
 * holds this instance while the view is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rank : BaseObject
{
	private enum REQUEST { GET_OTHER_RANK_HISTORY }
	
	#region VARIABLE
	public Text						textTitle;
	public Text						textRemainingTurn;
	public Text						textMyRankText;
	public Text						textMyRank;
	public Text						textMyRankUpDown;
	public Text						textMyRankVariation;
	public ScrollViewController		scrollView;

	[HideInInspector]	public	int				rank_category;
	public						Button[]		buttonSorts = new Button[3];
	public						Sprite			spriteGreen, spriteGray;
	public 						Sprite[] 		spriteRanker = new Sprite[3];
	public 						Sprite[] 		spriteSortType = new Sprite[3];
	public			Image						imageSortType;

	[HideInInspector]	public	int[,]			pre_rank = new int[3, 100];

						private int				selected_unit_idx;
						private int				total_item_num;

	/// <summary>
	/// The index is position minus one and the value is a company index; entries for positions that
	/// no running player holds keep their earlier contents.
	/// </summary>
	[HideInInspector]	public 	int[]			sortArray 				= new int[100];
	[HideInInspector]	public	int[] 			selectedUserRankGraph 	= new int[60];
	#endregion

	#region INIT	
	protected override void Awake()
	{
		base.Awake();

		g.rank_vc = this;

		// GAME DATA -> MY RANK HISTORY
		User.UpdateUserRank();

		// sortArray and total_item_num must be filled before scrollView.Init below, which takes
		// the row count.
		updateUserRank();

		updateView();

		// SCROLL VIEW
		this.scrollView.Init(GetComponent<Canvas>(), this, (int)ScrollViewController.COLUMN.ONE, total_item_num);
	}
	#endregion

	#region HISTORY
	void OnEnable()
	{
		g.game_main_vc.addSubViewId(gameObject.GetInstanceID(), 1);
	}

	void OnDisable()
	{
		g.game_main_vc.subViewClosed(gameObject.GetInstanceID());
	}
	#endregion

	#region VIEW
	private void updateUserRank()
	{
		int[] value = new int[100];

		total_item_num = 0;

		for(int i = 0; i < gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running == 1)
			{
				// The stored rank is 1-based, so player 3 with rank 1 gives value 0, and the loop
				// below sets sortArray[0] = 3.
				value[i] = gl.UserHistory[i, 4 + rank_category, 0] - 1;
				total_item_num ++; 
			}else{
				value[i] = 0;
			}
		}

		for(int i = 0; i < gl.TotalPlayerNum; i++)
		{
			if(gl.User[i].running == 1)
			{
				sortArray[value[i]] = i;
			}
		}
	}
	
	private void updateText()
	{
		if(gl == null)
		{
			return;
		}

		var lang = new Etc.Classes.Lang.Lang("language", "rank_" + gl.Language);

		textTitle.text = lang.getString("title");
		textMyRankText.text =lang.getString("my_rank");

		textRemainingTurn.text = lang.getString("remaining_turn") + (gl.EndTurnNum-gl.TurnNum).ToString();

		lang = null;
	}

	private void updateView()
	{
		for(int i = 0; i < 3; i++)
		{
			buttonSorts[i].GetComponent<LeftSideButton>().deselect();
		}
		
		buttonSorts[rank_category].GetComponent<LeftSideButton>().select();

		updateText();

		// Ranks above 30000 are shown as "-" with no change shown.
		if(gl.UserHistory[0, 4 + rank_category, 0] > 30000)
		{
			textMyRank.text 		= "-";
			textMyRankUpDown.color	= ImageColor._Gray;
			textMyRankUpDown.text	= string.Empty;
			textMyRankVariation.text= string.Empty;
		}
		else
		{
			textMyRank.text = gl.UserHistory[0, 4 + rank_category, 0].ToString();
			
			// Previous turn minus current: rank 5 last turn and 3 now gives 2, shown as a green ▲
			// and "2"; a result above 30000 shows "New" with no arrow.
			int rank_variation = gl.UserHistory[0, 4 + rank_category, 1] - gl.UserHistory[0, 4 + rank_category, 0];
			
			if(rank_variation == 0 || rank_variation > 30000)
			{
				textMyRankUpDown.text = string.Empty;
			}
			else if(rank_variation > 0)
			{
				textMyRankUpDown.text = "▲";
				textMyRankUpDown.color = ImageColor._Green;
				textMyRankVariation.color = ImageColor._Green;
			}
			else if(rank_variation < 0)
			{
				textMyRankUpDown.text = "▼";
				textMyRankUpDown.color = ImageColor._Red;
				textMyRankVariation.color = ImageColor._Red;
			}
			
			if(rank_variation == 0)
			{
				textMyRankVariation.text = "-";
				textMyRankUpDown.color = ImageColor._Gray;
			}
			else if(rank_variation > 30000)
			{
				textMyRankVariation.text = "New";
			}
			else if(rank_variation < 30000)
			{
				textMyRankVariation.text = Mathf.Abs(rank_variation).ToString(); 
			}
		}
	}

	public void SortUnit(int tab)
	{
		gl.PlaySound_SortingButton();
		
		rank_category = tab;

		imageSortType.sprite = spriteSortType[rank_category];

		// Changing the tab rebuilds sortArray for the new category before the scroll view reorders
		// its rows.
		updateUserRank();
		updateView();

		this.scrollView.SetItemOrder();
	}
	#endregion

	#region CONTROLLER
	public void SelectView(int idx)
	{
		this.selected_unit_idx = idx;

		// The row index is a position in the standings, so it is mapped to a company index first.
		int other_company_index = sortArray[selected_unit_idx];

		if(other_company_index >= 0)
		{
			gl.PlaySound_ClickButton();

			gl.OtherCompanyIndex 				= other_company_index;
			gl.OtherUser.is_mna_user			= false;

			g.game_main_vc.requestOtherCompanyData();
			CloseRank();
		}
	}

	public void SelectUserRankGraph(int idx)
	{
		this.selected_unit_idx = idx;
		
		int other_company_index = sortArray[selected_unit_idx];

		if(other_company_index >= 0)
		{
			gl.PlaySound_OpeningPage();

			// Index 0 is the player's own company, which GraphVC reads straight from UserHistory
			// with GraphIndex 5. Other companies have their 60 history entries copied into
			// selectedUserRankGraph for GraphIndex 6.
			if(other_company_index == 0)
			{
				gl.GraphIndex 	= 5;

				Instantiate(Resources.Load<GameObject>("SubView/RankGraphVC"));
			}
			else
			{
				for(int i = 0; i < 60; i++)
				{
					selectedUserRankGraph[i] = gl.UserHistory[other_company_index, 4 + rank_category, i];
				}

				if(rank_category == 0)
				{
					 // For the first category the newest entry is replaced by the row's 1-based
					 // position.
					 selectedUserRankGraph[0] = selected_unit_idx + 1;
				}

				gl.GraphIndex 	= 6;

				Instantiate(Resources.Load<GameObject>("SubView/RankGraphVC"));
			}
		}
	}

	public void CloseRank()
	{
		// Clears the shared reference before the object is destroyed.
		g.rank_vc = null;
		
		gl.PlaySound_ClosingPage();
		
		Destroy(this.gameObject);
	}
	#endregion

}
