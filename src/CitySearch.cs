/*
 * Runs a city search over the shared gl state when input ends. Depending on the scroll view's
 * SearchCategory, it matches by city-name prefix, by Korean leading consonant, or by airport-code
 * prefix, then hands the matching indices to the scroll view and shows or hides it. Airport-code
 * matches are stored as the city index times ten.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CitySearch : BaseObject
{
	public InputField input_search;

	public CitySearchScrollView cssv;

	public Image image_search_symbol;

	public Sprite[] sprite_search_symbol;

	private List<int> index_list;

	private void Start()
	{
		index_list = new List<int>();
		// Input is enabled when there is no gl or the tutorial is off; otherwise its enabled state
		// is left as the scene set it.
		if (gl == null)
		{
			input_search.enabled = true;
		}
		else if (gl != null && !gl.TutorialOn)
		{
			input_search.enabled = true;
		}
	}

	public void OnChangeSearchCategory()
	{
		if (gl != null)
		{
			gl.PlaySound_NextButton();
		}
		if (cssv.SearchCategory == 0)
		{
			cssv.SearchCategory = 1;
			image_search_symbol.sprite = sprite_search_symbol[0];
		}
		else
		{
			cssv.SearchCategory = 0;
			image_search_symbol.sprite = sprite_search_symbol[1];
		}
		// Hides the current results, since they were found under the previous category.
		cssv.gameObject.SetActive(value: false);
	}

	public void OnInputFinished()
	{
		if (gl == null || index_list == null)
		{
			Debug.LogError("글로벌 오브젝트를 찾을 수 없음");
			return;
		}
		if (input_search.text == string.Empty)
		{
			cssv.gameObject.SetActive(value: false);
			return;
		}
		int found = 0;
		string text = input_search.text;
		text = text.ToLower();
		index_list.Clear();
		// Cities whose CitySelection entry is 0 are skipped in both categories.
		for (int i = 0; i < Global.CityNum; i++)
		{
			if (gl.CitySelection[i] == 0)
			{
				continue;
			}
			switch (cssv.SearchCategory)
			{
			case 0:
			{
				string city_name = gl.City[i].name.ToLower();
				// With Language 1 and a typed first character from ㄱ to ㅎ, only that character is
				// compared, against the city name's first character.
				if (gl.Language == 1 && (text[0]>= 'ㄱ' && text[0]<= 'ㅎ'))
				{
					if (IsContainHangeulPhoneme(text[0], city_name[0]))
					{
						index_list.Add(i);
						found++;
					}
				}
				else if (city_name.Contains(text) && city_name.StartsWith(text))
				{
					index_list.Add(i);
					found++;
				}
				break;
			}
			case 1:
			{
				string code = string.Empty;
				if (gl.City[i].exist == 0)
				{
					continue;
				}
				if (gl.AirportInfo[i].level < 0)
				{
					continue;
				}
				code = gl.AirportInfo[i].code.ToLower();
				if (code.StartsWith(text))
				{
					// Stored as i * 10, e.g. city 23 becomes 230; the scroll view divides by 10 to
					// get the city and passes the remainder, here 0, to searchCity.
					index_list.Add(i * 10);
					found++;
				}
				break;
			}
			}
		}
		if (found == 0)
		{
			cssv.gameObject.SetActive(value: false);
		}
		else
		{
			cssv.gameObject.SetActive(value: true);
		}
		cssv.ResetScrollList(found, index_list);
	}

	private bool IsContainHangeulPhoneme(char search, char city)
	{
		switch (search)
		{
		case 'ㄱ':
			search = '가';
			break;
		case 'ㄲ':
			search = '까';
			break;
		case 'ㄴ':
			search = '나';
			break;
		case 'ㄷ':
			search = '다';
			break;
		case 'ㄸ':
			search = '따';
			break;
		case 'ㄹ':
			search = '라';
			break;
		case 'ㅁ':
			search = '마';
			break;
		case 'ㅂ':
			search = '바';
			break;
		case 'ㅃ':
			search = '빠';
			break;
		case 'ㅅ':
			search = '사';
			break;
		case 'ㅆ':
			search = '싸';
			break;
		case 'ㅇ':
			search = '아';
			break;
		case 'ㅈ':
			search = '자';
			break;
		case 'ㅉ':
			search = '짜';
			break;
		case 'ㅊ':
			search = '차';
			break;
		case 'ㅋ':
			search = '카';
			break;
		case 'ㅌ':
			search = '타';
			break;
		case 'ㅍ':
			search = '파';
			break;
		// Any other character, including ㅎ and characters in the range that are not listed above,
		// uses the '하' group.
		default:
			search = '하';
			break;
		}
		// Compares Unicode syllable blocks: syllables start at 44032 and each leading consonant
		// spans 588 of them, so '나' (45208) and '노' (45432) both give block 2.
		if ((search - 44032) / 588 == (city - 44032) / 588)
		{
			return true;
		}
		return false;
	}
}
