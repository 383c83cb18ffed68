/*
 * Builds and shows one history chart chosen by gl.GraphIndex. Start takes the shared Global from
 * g.gl and calls Init. Init copies 60 samples into row 0 of gl.GraphData, drops the zero samples
 * at the front, and sets the title from a language file. A coroutine then has GraphView draw the
 * trimmed series in graphPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Etc.Classes.Lang;

public class GraphVC : MonoBehaviour
{
	Global gl;
	
	private Lang lang_mgr;

	public Text	graphTitle;
	public Image	graphPanel;

	string graph_name;

	private int GraphDataNum = 60;
	
	void Start(){

		gl = g.gl;
		Init();
	}

	void Init(){

		// Sample i goes to slot 59-i, so the series is stored reversed and history[0] lands in the
		// last slot. Any index outside 0–6 leaves row 0 unchanged.
		for (int i= 0; i < GraphDataNum; i++) {

			if(gl.GraphIndex == 0){
				gl.GraphData[0,GraphDataNum-1-i] = gl.UserHistory[gl.CompanyIndex,History.CompanyValue,i] * 1000000L;

			}else if(gl.GraphIndex == 1){
				gl.GraphData[0,GraphDataNum-1-i] = gl.UserHistory[gl.CompanyIndex,History.PassengerNum,i];

			}else if(gl.GraphIndex == 2){
				gl.GraphData[0,GraphDataNum-1-i] = gl.UserHistory[gl.CompanyIndex,History.CargoTon,i];

			}else if(gl.GraphIndex == 3){
				gl.GraphData[0,GraphDataNum-1-i] = (long)gl.TravelerHistory[i];

			}else if(gl.GraphIndex == 4){
				// Fuel price is scaled by 1000, then truncated to a long.
				gl.GraphData[0,GraphDataNum-1-i] = (long)(gl.FuelPriceHistory[i] * 1000L);

			} else if(gl.GraphIndex == 5){
				gl.GraphData[0,GraphDataNum-1-i] = gl.UserHistory[gl.CompanyIndex, 4+g.rank_vc.rank_category ,i] ;
				
			} else if(gl.GraphIndex == 6){
				// A rival's ranks, as Rank.SelectUserRankGraph copied them.
				gl.GraphData[0,GraphDataNum-1-i] = g.rank_vc.selectedUserRankGraph[i];
				
			}


		}

		// get length of playing time from graph
		int playing_time= GraphDataNum;

		// Counts leading zeros only, because the first nonzero sample breaks the loop. For
		// example, 15 leading zeros give a playing_time of 45.
		for (int i = 0; i < GraphDataNum; i++) {
			if (gl.GraphData[0,i] == 0){
				playing_time--;
			}else{
				break;
			}
		}
		
		// Shifts rows 0–3 left by the zero count, so with 45 kept, slot 0 takes slot 15. Slots
		// past playing_time keep their old values.
		for (int i = 0; i < playing_time; i++) {
			for (int j = 0; j < 4; j++) {
				gl.GraphData [j, i] = gl.GraphData [j, i + (GraphDataNum - playing_time)];
			}
		}

		// language
		lang_mgr 			= new Lang("language", "graph_"+gl.Language);

		if(gl.GraphIndex == 0){
			graph_name		= lang_mgr.getString("companyvalue");
			
		}else if(gl.GraphIndex == 1){
			graph_name		= lang_mgr.getString("passenger");
			
		}else if(gl.GraphIndex == 2){
			graph_name		= lang_mgr.getString("cargo");
			
		}else if(gl.GraphIndex == 3){
			graph_name		= lang_mgr.getString("worldtraveler");
			
		}else if(gl.GraphIndex == 5 || gl.GraphIndex == 6){
			// The rank string ends with a space for RankGraphVC's title, which joins it to title directly.
			graph_name		= lang_mgr.getString("rank").Trim();
			
		}else {
			graph_name		= lang_mgr.getString("fuelprice");
		}

		graphTitle.text		= graph_name + " " + lang_mgr.getString("title");
		
		StartCoroutine(ShowGraph(playing_time));
	}

	
	IEnumerator ShowGraph(int data_num){
		
		yield return new WaitForSeconds(0.01f);
		// Draws one line from row 0 over the trimmed count, with a grid gap of 6.
		AddGraph(0, 1, gl.Yellow, 2.5f, new Color(1,1,1), 2.5f, data_num, 6, "", "", 0);
		
	}
	
	void AddGraph(int start_array_idx, int lines, Color line_color, float line_width, Color frame_color, float frame_width,
	              int x_points, int x_grid_gap, string x_axis_label, string y_axis_label, long y_max_value){


		GraphView graphView = new GraphView ();

		graphView.start_array_idx	= start_array_idx;
		graphView.lines				= lines;
		graphView.line_color		= line_color;
		graphView.line_width		= line_width;
		graphView.frame_color		= frame_color;
		graphView.frame_width		= frame_width;
		graphView.x_points			= x_points;
		graphView.x_grid_gap		= x_grid_gap;
		graphView.x_axis_label		= x_axis_label;
		graphView.y_axis_label		= y_axis_label;
		graphView.y_max_value		= y_max_value;

		graphView.drawGraph (gl, graphPanel.rectTransform);
	}

	public void OnTouchClose(){

		// Removes Vectrosity's shared line canvas before closing this page.
		Destroy(Vectrosity.VectorLine.canvas.gameObject); 
		
		gl.PlaySound_ClosingPage();
		Destroy (this.gameObject);
	}
}
