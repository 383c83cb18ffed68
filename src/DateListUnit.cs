/*
 * Turns a row index into a report period label. It counts back from the current turn by one month,
 * one quarter or one year per row, depending on the shared report view's reportType, and passes
 * row taps to the report view.
 */
using UnityEngine;
using UnityEngine.UI;

public class DateListUnit : ScrollViewUnit
{
	public Text 	textDate;

	Global gl;

	ReportVC 		report_vc;
	
	int	_month, _quarter, _year;

	public override void Init(MonoBehaviour _unit_controller)
	{
		base.Init(_unit_controller);
		
		gl 				= SceneLoader.gl;

		report_vc			= _unit_controller as ReportVC;
	}

	public override void UpdateUnit(int _main_idx)
	{
		main_idx = _main_idx;

		if(g.report_vc.reportType == 0)
		{
			// Turn 12 at row 0 gives month 0, which is shown as month 12 of the base year; turn 14
			// gives month 2 of the base year plus one.
			_month 			= (gl.TurnNum-main_idx)%12;
			_year			= (int)Global.Year_Range.BASE_YEAR+(gl.TurnNum-main_idx)/12;

			if(_month == 0)
			{
				_month = 12;
				_year--;
			}

			textDate.text	= string.Format("{0}.{1}",_year,_month);
		}
		else if(g.report_vc.reportType == 1)
		{
			// With turn 14, gap_month 2 and row 0, the remainder is 0 and becomes 12, so the label
			// reads quarter 4 of the base year.
			_quarter		= (gl.TurnNum-g.report_vc.gap_month-main_idx*3)%12;

			if(_quarter == 0)
			{
				_quarter = 12;
			}

			_quarter		= _quarter/3;
			_year			= (int)Global.Year_Range.BASE_YEAR+(gl.TurnNum-1-g.report_vc.gap_month-main_idx*3)/12;

			if(_quarter == 0)
			{
				_quarter	= 4;
				_year--;
			}

			textDate.text	= string.Format("{0}.{1}/4",_year,_quarter);
		}
		else
		{
			_year 			= (int)Global.Year_Range.BASE_YEAR+(gl.TurnNum-1-g.report_vc.gap_month-main_idx*12)/12;

			textDate.text	= string.Format("{0}",_year);
		}
	}

	public void SelectUnit()
	{
		report_vc.OnSelectDate(main_idx);
	}
}
