/*
 * Works out how many passengers each running player's routes carry in each seat class this turn,
 * for one route `classify` value, and writes the counts into `gl.Route[...].passenger_class`.
 * Active game events first set a percent demand modifier per city. Then, for each origin city, a
 * table is built of each player's route to every destination and class. For each city pair, the
 * base demand is scaled by those modifiers and split by class, then capped at twice the seats on
 * offer. It is shared out by score over up to 20 passes, and finally raised by facility bonuses
 * and cut for disaster cities.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using TMPro;
using Vectrosity;

/// <summary>
/// Holds only a static calculation; no per-instance state is used.
/// </summary>
public class Passenger : MonoBehaviour
{//국가 간 수송량 계산함

    /// <summary>
    /// Each call handles one `classify` value and only changes `passenger_class` on routes with
    /// that value. For classify 1, only seat class 0 is processed.
    /// </summary>
    public static void CalcPassengerNum(int classify)
    {
        // Shared game state: events, cities, users and routes are read from it, and passenger
        // counts are written back into it.
        Global gl = SceneLoader. gl;

        // Percent demand change per city index, with 0 meaning no change.
        int[] globalMarket = new int[Global.CityNum];

        for (int i = 0; i < Global.CityNum; i++)
        {
            globalMarket[i] = 0;
        }

        // Scans at most 100 event slots and stops at the first empty one. When two events hit the
        // same city, the later slot overwrites the earlier value.
        for (int m = 0; m < 100; m++)
        {
            if (gl.gameEvent[m].event_idx == 0)
            {//이벤트가 없으면 중지

                break;
            }

            // This branch matches only the turn just before `start_turn`. The else-if below covers
            // `start_turn` through `start_turn + period - 1`, so the two never overlap.
            if (gl.gameEvent[m].start_turn - 1 == gl.TurnNum)
            {//이벤트 발생
                if (gl.gameEvent[m].event_idx == 1)
                {//만리방화벽

                    globalMarket[gl.gameEvent[m].city_idx] = 35;//승객 +35%
                }
                else if (gl.gameEvent[m].event_idx == 2)
                {//무역협정

                    globalMarket[gl.gameEvent[m].city_idx] = 25;//승객 +25%
                }
                else if (gl.gameEvent[m].event_idx == 3)
                {//한류 

                    globalMarket[gl.gameEvent[m].city_idx] = 35;//승객 +35%
                }
                else if (gl.gameEvent[m].event_idx == 4)
                {//장마

                    globalMarket[gl.gameEvent[m].city_idx] = 15;//승객 +15%
                }
                else if (gl.gameEvent[m].event_idx == 5)
                {//미세먼지

                    globalMarket[gl.gameEvent[m].city_idx] = -20;//승객 -20%
                }
            }
            else if (gl.gameEvent[m].start_turn <= gl.TurnNum && gl.gameEvent[m].start_turn + gl.gameEvent[m].period > gl.TurnNum)
            {//이벤트 진행중

                if (gl.gameEvent[m].event_idx == 1)
                {//만리방화벽
                    globalMarket[gl.gameEvent[m].city_idx] = 90;//승객 +90%
                }
                else if (gl.gameEvent[m].event_idx == 2)
                {//무역협정
                    globalMarket[gl.gameEvent[m].city_idx] = 60;//승객 +60%
                }
                else if (gl.gameEvent[m].event_idx == 3)
                {//한류
                    globalMarket[gl.gameEvent[m].city_idx] = 85;//승객 +85%
                }
                else if (gl.gameEvent[m].event_idx == 4)
                {//장마
                    globalMarket[gl.gameEvent[m].city_idx] = 30;//승객 +30%
                }
                else if (gl.gameEvent[m].event_idx == 5)
                {//미세먼지
                    globalMarket[gl.gameEvent[m].city_idx] = -70;//승객 -70%
                }
            }
        }


        int gap;

        float sale; //결제 매출
        float class_fare;//클래스 요금
        // These per-player arrays have 25 slots, so `TotalPlayerNum` must not exceed 25.
        int[] companyNum = new int[25];// 업체별 회사 정보 번호
        int[] companyPlaneNum = new int[25];// 업체별 회사 비행기 번호
        int[] calc = new int[25];//1 일경우 수송량 계산에 쓰임

        int calc_num;
        float acc;
        float cost;
        float g;

        float[] score = new float[25];//산술기호 이해도 이 방식으로 인해 비슷한 금액 서비스 차별화시 적정선에서 알아서 타협
        float[] passengerNum = new float[25];//승객 체감 후생 (해당 국가의 선호도 * 초이스 펙터  * 점수)
        float[] pair_score = new float[25];//알아서 타협 * 체감 후생 = 표
        float pair_sum;

        float[] class_plus = new float[] { 1.0f, 2.5f, 5f };//다른 좌석 요금 배율
        float[] gen_rate = new float[] { 1.0f, 0.9f, 0.85f, 0.8f, 0.9f, 1.0f, 1.25f, 1.3f, 1.0f, 0.9f, 0.85f, 1.3f };//1~12월 여행 선호 배율
        // Indexed as [destination city, seat class, player]. Each entry holds that player's route
        // index, or -1 when the player offers nothing there.
        int[,,] companyArray = new int [Global.CityNum, 3, 25];

        // Each origin city `i` is treated as the lower-index end of a pair.
        for (int i = 0; i < 486; i++)
        {
            if (gl.CitySelection[i] == 0 || gl.City[i].exist == 0)
            {//출발지 공항 없으면 패스

                continue;
            }

            // Resets every destination above `i` before this origin's routes are recorded, so no
            // entry is left over from the previous origin.
            for (int j = i + 1; j < Global.CityNum; j++)
            {
                for (int k = 0; k < 3; k++)
                {//클래스 3번 반복

                    for (int p = 0; p < gl.TotalPlayerNum; p++)
                    {//유저 수만큼 반복

                        companyArray[j, k, p] = -1;//companyArray 초기화
                    }
                }
            }

            int destination = 0;
            for (int j = 0; j < gl.TotalPlayerNum; j++)
            {//가용 가능한 유저 수만큼 반복

                if (gl.User[j].running == 0)
                {//파산유저는 제외

                    continue;
                }

                for (int index = 0; index < gl.RouteNum[j]; index++)
                {//루트 수만큼 반복

                    if (gl.Route[j, index].city[0] == i || gl.Route[j, index].city[1] == i)
                    {//노선에서 해당 도시 포함 여부 확인

                        // Both branches pick the larger endpoint index. Each city pair is
                        // therefore handled once, from its smaller-index city.
                        if (gl.Route[j, index].city[0] < gl.Route[j, index].city[1])
                        {//목적지가 앞에 city[0] 뒤에 city[1] 더 가까운 공항이면 city[0] / reverse를 진행시키면 city[1]

                            destination = gl.Route[j, index].city[1];
                        }
                        else
                        {//목적지가 뒤에 city[1]

                            destination = gl.Route[j, index].city[0];
                        }

                        // A route that matches but has no seats in some class leaves -1 in that
                        // class's slot.
                        if (gl.Route[j, index].classify == classify && gl.Route[j, index].schedule > 0)
                        {//요금과 스케줄이 0이상인가  
                            for (int index_classify = 0; index_classify < 3; index_classify++)
                            {//클래스 3번 반복
                                if (gl.Route[j, index].total_seat[index_classify] > 0)
                                {//클래스 별 좌석수가 0 이상인가

                                    companyArray[destination, index_classify, j] = index;//companyArray에 도착지 공항, 클래스, 유저 순으로 가장 높은 index 값 입력
                                }
                            }
                        }
                    }
                }
            }

            for (int j = i + 1; j < Global.CityNum; j++)
            {

                gap = gl.GetDistance(i, j);

                if (i == j || gap < 150 || gap > 20000 || gl.RouteSum[i, j].company_num[classify] == 0)
                {//출발공항과 도착공항 같거나 비행거리가 150 미만 또는 20000 초과하거나 해당 공항에 경쟁 항공사가 없으면 패스

                    continue;
                }

                // The two attraction weights add up to 1. For example, with div 300 and div2 100
                // they come to 0.75 and 0.25.
                float div = gl.City[i].busi_level + gl.City[i].tour_level;
                float div2 = gl.City[j].busi_level + gl.City[j].tour_level;
                float city_prefer = (div / (div + div2));// 매력도
                float city_prefer2 = (div2 / (div + div2));//매력도

                // Grows with distance and with both cities' business levels. Example: a gap of
                // 8320 with both `busi_level` values at 550 gives (0.1 + 0.1) * 1 = 0.2.
                float prefer_diff = ((gap / 83200f) + 0.1f) * Mathf.Sqrt((gl.City[i].busi_level / 550f) * (gl.City[j].busi_level / 550f));//생동감
                int basic_fare = gl.GetBasicFare(i, j, classify);    // 출,도착 매력도+서비스 평균 + 시기(비수기/성수기 사이) -> 요금

                float basic_passenger;
                basic_passenger = Function.GetBasicPassenger(classify, i, j, gap);    // 여행/출장 소비수준 + 시기 -> 사람수
                int[] total_seat = new int[3];//클래스가 3이상 인건 3으로 보고

                // Adds up, per class, the seats of every player's route recorded for this pair.
                for (int k = 0; k < gl.TotalPlayerNum; k++)
                {//가용 가능한 유저 수 만큼 반복

                    for (int seat = 0; seat < 3; seat++)
                    { //클래스 3번 반복

                        if (companyArray[j, seat, k] >= 0)
                        {//companyArray[destination, index_classify, j]

                            int value1 = companyArray[j, seat, k];
                            total_seat[seat] += gl.Route[k, value1].total_seat[seat];//total_seat에 총 좌석수 입력
                        }
                    }
                }

                if (classify == 0)
                {
                    // A +90 modifier at one end multiplies demand by 1.9 here. The other classify
                    // branch uses 0.3% per point, so the same +90 gives 1.27.
                    basic_passenger *= (1 + globalMarket[i] * 0.01f) * (1 + globalMarket[j] * 0.01f);
                    // The turn number wraps every 12 turns. Example: turn 18 uses index 6, a
                    // factor of 1.25.
                    basic_passenger *= gen_rate[gl.TurnNum % 12];
                }
                else
                {
                    basic_passenger *= (1 + globalMarket[i] * 0.003f) * (1 + globalMarket[j] * 0.003f);
                }

                int exist = 0;

                for (int k = 0; k < 3; k++)
                {
                    if (classify == 1 && k == 1)
                    {
                        break;
                    }

                    exist = 0;

                    // Class fares are 1x, 2.5x and 5x the basic fare.
                    class_fare = basic_fare * class_plus[k];
                    if (k == 0)
                    {
                        if (classify == 0)
                        {
                            // The class split uses `prefer_diff`. With `prefer_diff` 0.2, the
                            // three classes get 0.76, 0.2 and 0.04 of the base demand.
                            sale = basic_passenger * (1 - prefer_diff * 1.2f);
                        }
                        else
                        {
                            sale = basic_passenger;
                        }
                    }
                    else if (k == 1)
                    {
                        sale = basic_passenger * prefer_diff;
                    }
                    else
                    {
                        sale = basic_passenger * prefer_diff * 0.2f;
                    }
                    // The class total is doubled before it caps demand, so the pair can sell up to
                    // twice its combined seats. Each route is still capped at its own seats later.
                    total_seat[k] *= 2;//마케팅 갯수에 따라 좌석이 달라지므로
                    if (sale > total_seat[k])
                    {//판매시킨 전체 좌석이 해당 클래스의 총 좌석을 넘어선 경우

                        sale = total_seat[k];
                    }

                    for (int p = 0; p < gl.TotalPlayerNum; p++)
                    {//유저 수만큼 반복

                        if (gl.User[p].running == 0)
                        {
                            continue;
                        }
                        // `calc` marks who took part and is kept for the final adjustments.
                        // `companyPlaneNum` also starts at 1 but is cleared once that airline
                        // fills up.
                        calc[p] = 0;
                        companyNum[p] = 4000;
                        companyPlaneNum[p] = 0;

                        if (companyArray[j, k, p] >= 0)
                        {
                            int value1 = companyArray[j, k, p];

                            companyNum[p] = value1;
                            float plane_plus;
                            float plane_satisfy;
                            int airplane_num = -1;
                            // Only the route's first assigned plane is checked. With no plane
                            // (-1), the default multipliers apply.
                            if (gl.Route[p, value1].plane_idx[0] > -1)
                            {
                                airplane_num = gl.PlaneArrayIndex[p][gl.Route[p, value1].plane_idx[0]];
                            }

                            if (airplane_num >= 0)
                            {
                                if (gl.Plane[p, airplane_num].model == 106)
                                {//에어버스 A380

                                    // Dividing the fare by a larger base lowers `cost` and raises
                                    // the score, but the 0.5 satisfy factor halves the result.
                                    // Example: with fare 250 and `class_fare` 100, `cost` is 2.5
                                    // and gets the minimum score; with this model it is 1.0, for a
                                    // base of 1.0, then halved.
                                    plane_plus = class_fare * 2.5f;
                                    plane_satisfy = 0.5f;
                                }
                                else
                                {
                                    plane_plus = class_fare;
                                    plane_satisfy = 1f;
                                }
                            }
                            else
                            {
                                plane_plus = class_fare;
                                plane_satisfy = 1f;
                            }

                            calc[p] = 1;
                            companyPlaneNum[p] = 1;
                            exist = 1;

                            if (gl.TurnNum - gl.Route[p, value1].start_turn < 10)//노선 개설 턴과 현재 턴 사이의 간격이 10 미만이면
                            {
                                // A route's appeal ramps up over its first 10 turns. The factor is
                                // 0.42 on the opening turn and about 0.99 at turn 9, and is 1
                                // after that.
                                acc = (-1 / ((gl.TurnNum - gl.Route[p, value1].start_turn) + 1.5f)) + 1.09f;
                            }
                            else
                            {
                                acc = 1f;
                            }

                            cost = gl.Route[p, value1].fare[k] / plane_plus;
                            // Satisfaction 0 gives 0.6 and satisfaction 100 gives 1.2.
                            g = gl.Route[p, value1].satisfaction * 0.006f + 0.6f;

                            // Price term examples: a cost of 1.0 gives 1.69 / -1.2 + 2.408 ≈ 1.0,
                            // and a cost of 0.5 gives ≈ 1.41. Near a cost of 1.5 the term falls to
                            // about zero.
                            score[p] = ((1.69f / (cost - 2.2f)) + 2.408329f) * g * acc * plane_satisfy;

                            // Any cost of 2.2 or more, where the formula would turn positive or
                            // divide by zero, and any score below 0.01 both fall to the 0.01
                            // floor. Example: a cost of 2.0 gives -6.04, which is floored.
                            if (score[p] < 0.01f || cost >= 2.2f)
                            {
                                score[p] = 0.01f;
                            }

                            // A weighted `name_value` of 0 gives 0.6, and 10 gives 1.0.
                            passengerNum[p] = (gl.UserCity[p, i].name_value * city_prefer + gl.UserCity[p, j].name_value * city_prefer2) / 10f * 0.4f + 0.6f;// 도시 선호도 => 0.6 => 0.82 
                            // More flights raise the share. Example: a schedule of 10 multiplies
                            // by 40.
                            pair_score[p] = score[p] * passengerNum[p] * (30 + gl.Route[p, value1].schedule);
                        }
                    }

                    if (exist == 1)
                    {//companyArray[destination, index_classify, j] 이 0 보다 크면 1
                        // Each pass shares the remaining demand among airlines that still have
                        // free seats.
                        for (int kk = 0; kk < 20; kk++)
                        {//회사에서 사용가능한 좌석을 넘을 시  반복

                            pair_sum = 0;
                            calc_num = 0;

                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {//유저 수니큼 반복

                                if (companyPlaneNum[p] == 1)
                                {//companyArray[destination, index_classify, j] 이 0 이상이면 

                                    pair_sum += pair_score[p];
                                    calc_num = 1;
                                }
                            }

                            // This ends the passes once every airline is full.
                            if (calc_num == 0)
                            {

                                break;
                            }

                            float[] no = new float[25];

                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {

                                if (companyPlaneNum[p] == 1)
                                {

                                    if (pair_sum != 0)
                                    {

                                        // Demand is shared in proportion to `pair_score`. Example:
                                        // scores 3 and 1 with a sale of 100 give 75 and 25.
                                        no[p] = (pair_score[p] * sale) / pair_sum;
                                    }
                                    else
                                    {

                                        no[p] = 0;
                                    }
                                }
                                else
                                {

                                    no[p] = 0;
                                }
                            }

                            float left = 0;
                            calc_num = 0;
                            for (int p = 0; p < gl.TotalPlayerNum; p++)
                            {
                                if (companyPlaneNum[p] == 1)
                                {
                                    int value1 = companyArray[j, k, p];
                                    int value2 = gl.Route[p, value1].total_seat[k];// 해당 회사 공항의, 좌석 배분, 클래스 번호
                                    // Example: with a share of 75 and a score of 1.2, `value3` is
                                    // 90.
                                    float value3 = no[p] * score[p];                 // 수송 가능자 수    * 점수           
                                    if (passengerNum[p] < 1.6) //개인 취향 조정
                                    {

                                        // 0.03125 * 14 is 0.4375. A `passengerNum` of 0.6
                                        // therefore scales by 0.5625, and 1.0 scales by 0.7375.
                                        value3 *= 1 - (1.6f - passengerNum[p]) * 0.03125f * 14; // 만족도에 가중치
                                    }
                                    // Example: with `value3` at 90 and 80 seats, the route gets
                                    // 80. `left` then grows by 10 / 1.2 ≈ 8.3, `sale` drops by
                                    // (int)(80 / 1.2) = 66, and the airline leaves later passes.
                                    if (value3 > value2)
                                    {

                                        gl.Route[p, value1].passenger_class[k] = value2;
                                        left += (value3 - value2) / score[p];
                                        sale -= (int)(value2 / score[p]);
                                        companyPlaneNum[p] = 0;
                                    }
                                    else
                                    {

                                        // If a later pass runs, this count is overwritten with
                                        // that airline's share of the smaller remaining sale.
                                        gl.Route[p, value1].passenger_class[k] = (int)(value3);
                                        calc_num = 1;
                                    }
                                }
                            }

                            // The final adjustments run once the spilled demand is below 5 or no
                            // airline with free seats is left. If 20 passes end without either,
                            // they are skipped for this class.
                            if (left < 5 || calc_num == 0)
                            {
                                // Only airlines that took part get these adjustments; routes that
                                // filled up earlier are included as well.
                                for (int p = 0; p < gl.TotalPlayerNum; p++)
                                {
                                    if (calc[p] == 1)
                                    {
                                        int value1 = companyArray[j, k, p];
                                        int value2 = gl.Route[p, value1].total_seat[k];
                                        float plus = 1.0f;
                                        if (classify == 0)
                                        {
                                            if (gl.UserAirport[p, gl.Route[p, value1].city[0]].travel_agency == 1)
                                            {//여행사 매출 추가
                                                // For classify 0, having a travel agency at both
                                                // ends gives a 1.14 factor.
                                                plus += 0.07f;
                                            }
                                            if (gl.UserAirport[p, gl.Route[p, value1].city[1]].travel_agency == 1)
                                            {//여행사 매출 추가
                                                plus += 0.07f;
                                            }
                                        }
                                        gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * plus);

                                        if (gl.Route[p, value1].stop_over > 0)
                                        {
                                            // Example: 100 passengers become 114 with both
                                            // agencies, then (int)(114 * 1.1) = 125 with a
                                            // stopover.
                                            gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * 1.1f);
                                        }
                                        // Lounges affect only the two higher classes, and each end
                                        // adds 15%.
                                        if (k > 0)
                                        {
                                            if (gl.UserAirport[p, gl.Route[p, value1].city[0]].lounge == 1)
                                            {
                                                gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * 1.15f);
                                            }
                                            if (gl.UserAirport[p, gl.Route[p, value1].city[1]].lounge == 1)
                                            {
                                                gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * 1.15f);
                                            }
                                        }
                                        // The route's own seat count caps the result after all
                                        // bonuses. The disaster cut is applied after this cap.
                                        if (gl.Route[p, value1].passenger_class[k] > value2)
                                        {
                                            gl.Route[p, value1].passenger_class[k] = value2;
                                        }
                                        // Only the first disaster slot that matches either city is
                                        // applied.
                                        if (i == gl.DisasterCity[0] || j == gl.DisasterCity[0])
                                        {
                                            gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * (1 - gl.DisasterCityDownRate[0]));
                                        }
                                        else if (i == gl.DisasterCity[1] || j == gl.DisasterCity[1])
                                        {
                                            gl.Route[p, value1].passenger_class[k] = (int)(gl.Route[p, value1].passenger_class[k] * (1 - gl.DisasterCityDownRate[1]));
                                        }//지진발생한 국가면 승객 감소
                                    }
                                }
                                // This leaves the pass loop, since the counts for this class are
                                // final.
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
