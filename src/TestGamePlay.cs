/*
 * Starts a game with fixed settings, without the setup screens. It resets the global data and sets
 * 22 AI players plus one, mode 1, level 0, 600000 cash and turns 390 to 840. It then selects
 * continent 0's cities, picks a main city and fills in a test company, in that order, before
 * startNewGame.
 */
using UnityEngine;

public class TestGamePlay {
	public static void testStartGame() {
		g.gl.DataReInit();

		g.gl.TimePassing = 0;
		g.gl.AIPlayerNum = 22;
		g.gl.GameMode = 1;
		g.gl.GameLevel = 0;
		g.gl.PlayerNum = 1;
		g.gl.TotalPlayerNum = g.gl.AIPlayerNum + 1;
		g.gl.CompanyCash[0] = 600000;

		// This branch writes the values already set above, so either outcome leaves them the same.
		if ( g.gl.GameMode == (int)GameMode.TimeAttack ) {
			g.gl.TimePassing = 0;
			g.gl.CompanyCash[0] = 600000;
		}
		g.gl.CompanyValue[0] = g.gl.CompanyCash[0];
		
		g.gl.StartTurnNum = 390;
		g.gl.EndTurnNum =  840;
		g.gl.TurnNum = g.gl.StartTurnNum;

		setCitySelection();
		setMainCity();
		setCompanyData();

		g.game_mgr.startNewGame();
	}

	static void setCitySelection() {
		// 지역선택
		int continent = 0;
		for ( int i = 0; i < Global.CityNum; i++ ) {
			g.gl.CitySelection[i] = 0;
			if ( g.gl.CountryContinent[g.gl.City[i].country] == continent ) {
				g.gl.CitySelection[i] = 1;
			}
		}

		g.gl.SelectedCityNum = 0;
		for ( int i = 0 ; i < Global.CityNum ; i++ ) {
			if ( g.gl.CitySelection[i] == 1 ) {
				g.gl.SelectedCityNum++;
			}
		}
		// ~지역선택
	}

	static void setMainCity() {
		// Takes the lowest-index selected hub; if none exists, MainCity[0] keeps its previous
		// value.
		for ( int i = 0; i < Global.CityNum; i++ ) {
			if ( ( g.gl.CitySelection[i] == 1 ) && ( g.gl.City[i].hub == 1 ) ) {
				g.gl.MainCity[0] = i;
				break;
			}
		}
	}

	static void setCompanyData() {
		g.gl.CompanyLogoIndex[0] = 0;
		g.gl.CountryIndex[0] = 0;
		g.gl.CompanyName[0] = "Test Company";

		for ( int i = 0; i < 8; i++ ) {
			for ( int j = 0; j < 3; j++ ) {
				g.gl.CompanyPlaneColor[0,i,j] = 255;
			}
		}
	}
}
