/*
 * Updates cities once per call: OpenNewCity may open one selected city that does not exist yet,
 * SearchCityEvent announces scheduled events ahead of time, and UpdateBusiTourLevel grows business
 * and tourism levels and runs development projects. All state lives in SceneLoader.gl, and the two
 * random methods each create their own System.Random.
 */
using UnityEngine;
using System;

public class City : MonoBehaviour
{
  /// <summary>
  /// Upper bound for busi_level_pre and tour_level_pre.
  /// </summary>
  public const int LevelLimit=999;

  //create new city
  public static void OpenNewCity()
  {
    Global gl=SceneLoader.gl;

    //try with probability 1/5
    System.Random rand=new System.Random();
    // Next(0, 5) returns 0 to 4, so a city opens on about one call in five.
    int r=rand.Next(0, 5);

    if(r==0)
    {
      //random starting point
      int idx=rand.Next(0, Global.CityNum);

      //loop until a city is opened
      for(int k=0; k<Global.CityNum; k++)
      {
        if(gl.City[idx].exist==0&&gl.CitySelection[idx]==1)
        {
          gl.City[idx].exist=1;
          Info.AddNewNews(
            (int)Info.NewsNum.NewCity,
            idx,//city_idx
            0,
            0,
            gl.TurnNum);
          break;
        }

        // Stepping with wraparound from a random start visits each city once, so at most one city
        // opens per call, and none if no selected city is still closed.
        idx=(idx+1)%Global.CityNum;
      }
    }
  }//the end of OpenNewCity()

  public static void SearchCityEvent()
  {
    Global gl=SceneLoader.gl;

    // Scans 100 event slots and skips those with a negative city_idx. News is posted when
    // start_turn equals TurnNum+8, only for a selected, existing city, with the news type set to
    // event_idx+3.
    for(int i=0; i<100; i++)
    {
      //notify 8 turns in advance
      if(gl.gameEvent[i].city_idx>=0
        &&gl.gameEvent[i].start_turn==(gl.TurnNum+8)
        &&gl.CitySelection[gl.gameEvent[i].city_idx]==1)
      {
        if(gl.City[gl.gameEvent[i].city_idx].exist==1)
        {
          Info.AddNewNews(
            gl.gameEvent[i].event_idx+3,
            gl.gameEvent[i].city_idx,
            gl.gameEvent[i].start_turn,
            gl.gameEvent[i].period,
            gl.TurnNum);
        }
      }
    }//i
  }//the end of SearchCityEvent()

  public static void UpdateBusiTourLevel()
  {
    Global gl=SceneLoader.gl;

    System.Random rand=new System.Random();
    float rate;

    //turn에서 처리하므로 발생확률 1/12
    float rate_econ_growth=gl.EconomyGrowth/12.0f;

    // Each call applies a twelfth of EconomyGrowth plus a random term: Next(0,21)-10 gives -10 to
    // 10, times 0.001. With EconomyGrowth 0.06 and a draw of 13 the factor is 1 + 0.005 + 0.003 =
    // 1.008.
    for(int k=0; k<Global.CityNum; k++)
    {
      //economy growth plus a random fluctuation of -1% ~ 1%
      rate=(rand.Next(0,21)-10)*0.001f;
      gl.City[k].busi_level_pre*=1.0f+rate_econ_growth+rate;

      rate=(rand.Next(0,21)-10)*0.001f;
      gl.City[k].tour_level_pre*=1.0f+rate_econ_growth+rate;

      if(gl.City[k].busi_level_pre>LevelLimit)
        gl.City[k].busi_level_pre=LevelLimit;
      if(gl.City[k].tour_level_pre>LevelLimit)
        gl.City[k].tour_level_pre=LevelLimit;
    }//k

    for(int k=0; k<Global.CityNum; k++)
    {
      if(gl.City[k].developing==1)
      {
        // Next(0, 9) gives 0 to 8, so each step adds 0.012 to 0.028; passing 1.0 clamps the rate
        // there and ends development.
        rate=(rand.Next(0, 9)+6)*0.002f;//1.2-2.8% improve
        gl.City[k].development_rate+=rate;

        if(gl.City[k].development_rate>1.0f)
        {
          gl.City[k].development_rate=1.0f;
          gl.City[k].developing=0;
        }
      }

      // Visible levels are the underlying levels scaled by development_rate, so a city at 0.5
      // shows half of them.
      gl.City[k].tour_level=gl.City[k].tour_level_pre*gl.City[k].development_rate;
      gl.City[k].busi_level=gl.City[k].busi_level_pre*gl.City[k].development_rate;
    }

    //Start of development event
    //try with probability 1/5
    int r=rand.Next(0, 5);

    if(r==0)
    {
      //random starting point
      int idx=rand.Next(0, Global.CityNum);

      //loop until a city starts developing
      for(int k=0; k<Global.CityNum; k++)
      {
        // A project needs a selected, existing city that is not already developing and is below
        // 0.9; the search wraps as in OpenNewCity, starts at most one project per call, and dates
        // its news TurnNum+1.
        if(gl.CitySelection[idx]==1
          &&gl.City[idx].exist==1
          &&gl.City[idx].developing==0
          &&gl.City[idx].development_rate<0.9f)
        {
          gl.City[idx].developing=1;
          Info.AddNewNews(
            (int)Info.NewsNum.CityDevelop,
            idx,//city_idx
            0,
            0,
            gl.TurnNum+1);
          break;
        }

        idx=(idx+1)%Global.CityNum;
      }
    }
  }//the end of UpdateBusiTourLevel()
}
