using UnityEngine;

/// <summary>Fleet and route helpers of the monthly turn (the computer rivals and the passenger model).</summary>
public static class Function
{
    // Class fare multipliers (economy, business, first), as in Route.CheckFare and AIPlayer.
    private static readonly float[] ClassFareRatio = { 1.0f, 2.5f, 5.0f };

    // A new plane's lifetime in turns, as a player's purchase (ConfirmBuyPlane) sets it.
    private const int NewPlaneLifetime = 2400;

    // Delivery time of a fleet purchase, as a player's normal order (ConfirmBuyPlane) sets it.
    private const int FleetOrderStatus = 3;

    // Monthly demand per unit of city-weight product. Passengers weigh business plus tourism
    // level; cargo weighs business plus a quarter of tourism and is about a tenth of passengers
    // (the quest targets use the same 10:1 ratio).
    private const float PassengerDemandRate = 0.064f;
    private const float CargoDemandRate = 0.016f;
    private const float CargoTourWeight = 0.25f;

    /// <summary>
    /// Rebuilds the plane id and route id lookups of every company from the live slots.
    /// </summary>
    public static void MakeArrayIndex()
    {
        Global gl = g.gl;

        for( int i = 0; i < gl.TotalPlayerNum; i++ )
        {
            gl.ResetPlaneArrayIndex( i );
            gl.ResetRouteArrayIndex( i );
        }
    }

    /// <summary>
    /// Appends a new plane of the model to the company's fleet and pays its price. flag 1 is a
    /// replacement put on a route at once, so it is delivered now (order_status 0); flag 0 is a
    /// fleet purchase that arrives like a player's normal order. The caller sets route_idx for
    /// flag 1.
    /// </summary>
    public static void AddPlaneForAI(int user, int model, int flag)
    {
        Global gl = g.gl;
        int p = gl.PlaneNum[user];
        Global.plane plane = gl.Plane[user, p];
        Global.plane_info info = gl.PlaneInfo[model];

        // Ids follow the player's numbering: the first plane is 1, each new one the last id plus 1.
        if( p == 0 )
        {
            plane.idx = 1;
        }
        else
        {
            plane.idx = gl.Plane[user, p - 1].idx + 1;
        }

        plane.model = model;
        plane.route_idx = -1;
        // Same satisfaction as a player's purchase of the model this turn (OrderPlaneVC).
        plane.satisfaction = (int)(info.preference * 1000f / (gl.TurnNum / 12f + 40f));
        plane.value = info.price;
        plane.sell_price = 0;
        plane.lifetime_left = NewPlaneLifetime;

        // The default cabin a player gets for a model with no saved layout (OrderPlaneVC).
        if( info.classnum == 0 )
        {
            plane.seat_num[0] = info.max_payload;
            plane.seat_num[1] = 0;
            plane.seat_num[2] = 0;
            for( int i = 0; i < 3; i++ )
            {
                plane.seat_pitch[i] = 0;
                plane.seat_classify[i] = 0;
            }
        }
        else
        {
            if( info.classnum == 1 )
            {
                plane.seat_num[0] = info.max_payload;
                plane.seat_num[1] = 0;
                plane.seat_num[2] = 0;
            }
            else if( info.classnum == 2 )
            {
                plane.seat_num[0] = (int)(info.max_payload * 0.8f);
                plane.seat_num[1] = (int)(info.max_payload * 0.2f / gl.SeatRatio[1]);
                plane.seat_num[2] = 0;
            }
            else
            {
                plane.seat_num[0] = (int)(info.max_payload * 0.7f);
                plane.seat_num[1] = (int)(info.max_payload * 0.2f / gl.SeatRatio[1]);
                plane.seat_num[2] = (int)(info.max_payload * 0.1f / gl.SeatRatio[2]);
            }
            for( int i = 0; i < 3; i++ )
            {
                plane.seat_pitch[i] = (int)(gl.MinSeatPitch[i] * 1.2f);
                plane.seat_classify[i] = 0;
            }
        }

        // No engine or coating option, so the model's own performance.
        plane.engine = 0;
        plane.coating = 0;
        plane.flight_range = info.flight_range;
        plane.speed = info.speed;
        plane.fuel_efficiency = info.fuel_efficiency;
        plane.renovated_turn = 0;

        if( flag == 1 )
        {
            plane.order_status = 0;
        }
        else
        {
            plane.order_status = FleetOrderStatus;
        }

        gl.CompanyCash[user] -= info.price;
        gl.User[user].buyplane_exp += info.price;

        gl.PlaneArrayIndex[user][plane.idx] = p;
        gl.PlaneNum[user]++;
    }

    /// <summary>
    /// Deletes the plane in the slot and moves the later planes down one slot. Routes refer to
    /// planes by id, not by slot, so only the id lookup has to be rebuilt. The caller handles the
    /// cash and the route the plane was on.
    /// </summary>
    public static void RemovePlane(int user, int plane_arr_idx)
    {
        Global gl = g.gl;

        for( int k = plane_arr_idx; k < gl.PlaneNum[user] - 1; k++ )
        {
            gl.CopyPlaneData( user, k, k + 1 );
        }
        gl.PlaneNum[user]--;

        gl.ResetPlaneArrayIndex( user );
    }

    /// <summary>
    /// Puts a spare plane in the route's first free plane slot and flies it as much as it can: the
    /// route's schedule grows by the plane's maximum, and that many slots are taken at both ends
    /// (the caller has checked that both airports have room).
    /// </summary>
    public static void AddPlaneOnExistRoute(int user, int route_arr_idx, int plane_arr_idx)
    {
        Global gl = g.gl;
        Global.route route = gl.Route[user, route_arr_idx];

        for( int k = 0; k < 5; k++ )
        {
            if( route.plane_idx[k] < 0 )
            {
                route.plane_idx[k] = gl.Plane[user, plane_arr_idx].idx;
                gl.Plane[user, plane_arr_idx].route_idx = route.idx;

                int add_schedule = gl.GetMaxSchedule( route.city[0], route.city[1], gl.Plane[user, plane_arr_idx].speed );
                route.schedule += add_schedule;
                for( int e = 0; e < 2; e++ )
                {
                    gl.UserAirport[user, route.city[e]].owned_slot += add_schedule;
                    gl.UserAirport[user, route.city[e]].used_slot += add_schedule;
                    gl.AirportInfo[route.city[e]].used_slot += add_schedule;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns 1 when the company already flies a route of this classify between the two cities,
    /// in either direction (a stop-over leg counts), and 0 otherwise.
    /// </summary>
    public static int CheckRouteInTwoCity(int user, int city_a, int city_b, int classify)
    {
        Global gl = g.gl;

        for( int r = 0; r < gl.RouteNum[user]; r++ )
        {
            if( gl.Route[user, r].classify != classify )
            {
                continue;
            }

            if( (gl.Route[user, r].city[0] == city_a && gl.Route[user, r].city[1] == city_b)
                || (gl.Route[user, r].city[0] == city_b && gl.Route[user, r].city[1] == city_a) )
            {
                return 1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Opens a direct route from cities[0] to cities[1] flown by the plane, with the plane's
    /// maximum schedule. The caller updates RouteSum and the cargo warehouses.
    /// </summary>
    public static void AddNewRoute(int user, int classify, int[] cities, int plane_arr_idx)
    {
        Global gl = g.gl;
        int schedule = gl.GetMaxSchedule( cities[0], cities[1], gl.Plane[user, plane_arr_idx].speed );

        int route_idx = AddRouteLeg( user, classify, cities[0], cities[1], plane_arr_idx, schedule, 0 );
        gl.Plane[user, plane_arr_idx].route_idx = route_idx;
    }

    /// <summary>
    /// Opens a stop-over route cities[0] - cities[1] - cities[2] as two consecutive legs
    /// (stop_over 1 and 2) flown by the same plane with the same schedule. The plane is tied to
    /// the first leg's id, as a player's stop-over route does. The caller updates RouteSum.
    /// </summary>
    public static void AddNewStopoverRoute(int user, int classify, int[] cities, int plane_arr_idx)
    {
        Global gl = g.gl;
        int schedule = gl.GetMaxScheduleStopOver( cities[0], cities[1], cities[2], gl.Plane[user, plane_arr_idx].speed );

        int route_idx = AddRouteLeg( user, classify, cities[0], cities[1], plane_arr_idx, schedule, (int)Global.stop_over_type.stop_1 );
        AddRouteLeg( user, classify, cities[1], cities[2], plane_arr_idx, schedule, (int)Global.stop_over_type.stop_2 );
        gl.Plane[user, plane_arr_idx].route_idx = route_idx;
    }

    /// <summary>
    /// Base monthly demand between two cities before events, season and the class split: the
    /// product of the two cities' weights times a distance factor. Air travel gains on ground
    /// travel up to 1000 km and then thins out slowly with distance. Examples: New York - London
    /// (5570 km) gives about 40000 passengers or 4000 tons; two cities of weight 100 at 1500 km
    /// give about 480 passengers.
    /// </summary>
    public static int GetBasicPassenger(int classify, int city_i, int city_j, int distance)
    {
        Global gl = g.gl;

        float weight_i;
        float weight_j;
        float rate;
        if( classify == 0 )
        {
            weight_i = gl.City[city_i].busi_level + gl.City[city_i].tour_level;
            weight_j = gl.City[city_j].busi_level + gl.City[city_j].tour_level;
            rate = PassengerDemandRate;
        }
        else
        {
            weight_i = gl.City[city_i].busi_level + gl.City[city_i].tour_level * CargoTourWeight;
            weight_j = gl.City[city_j].busi_level + gl.City[city_j].tour_level * CargoTourWeight;
            rate = CargoDemandRate;
        }

        // 0.49 at 150 km, 1 from 1000 km on.
        float short_factor = 0.4f + 0.6f * Mathf.Clamp01( distance / 1000.0f );
        // 0.82 at 1000 km, 0.51 at 5570 km, 0.34 at 15000 km.
        float long_factor = Mathf.Sqrt( 2000.0f / (distance + 2000.0f) );

        return (int)(rate * weight_i * weight_j * short_factor * long_factor);
    }

    /// <summary>
    /// Writes one leg at Route[user, RouteNum] the way a player's new route is written
    /// (SelectService), takes the leg's slots and the counter and office it needs at both ends,
    /// and returns the new route id.
    /// </summary>
    private static int AddRouteLeg(int user, int classify, int city0, int city1, int plane_arr_idx, int schedule, int stop_over)
    {
        Global gl = g.gl;
        int r = gl.RouteNum[user];
        Global.route route = gl.Route[user, r];

        // Ids start at 1 and each new one is the previous slot's id plus 1.
        if( r == 0 )
        {
            route.idx = 1;
        }
        else
        {
            route.idx = gl.Route[user, r - 1].idx + 1;
        }

        route.classify = classify;
        route.cs = 0;
        route.cs_user_idx = 0;
        route.cs_route_idx = 0;
        route.cs_company_name = string.Empty;
        route.city[0] = city0;
        route.city[1] = city1;
        // The airport index counts a city's airports; rivals use the first one, as a player's
        // route does when the airport has no owned slot yet (PlanetManager).
        route.airport[0] = 0;
        route.airport[1] = 0;

        route.plane_idx[0] = gl.Plane[user, plane_arr_idx].idx;
        for( int k = 1; k < 5; k++ )
        {
            route.plane_idx[k] = -1;
        }

        route.schedule = schedule;

        // Fares start at the base fare of each class; Route.CheckFare zeroes the classes the plane
        // has no seats in.
        int basic_fare = gl.GetBasicFare( city0, city1, classify );
        for( int k = 0; k < 3; k++ )
        {
            if( classify == 0 || k == 0 )
            {
                route.fare_base[k] = (int)(basic_fare * ClassFareRatio[k]);
            }
            else
            {
                route.fare_base[k] = 0;
            }
            route.fare[k] = route.fare_base[k];
        }

        // Passenger routes start on the rivals' first service level for the distance band (sets 1,
        // 3 and 5 serve the one, two and three meals the band needs), as AIPlayer later adjusts it.
        if( classify == 0 )
        {
            int distance = gl.GetDistance( city0, city1 );
            int distance_class;
            if( distance <= 5000 )
            {
                distance_class = 0;
            }
            else if( distance <= 10000 )
            {
                distance_class = 1;
            }
            else
            {
                distance_class = 2;
            }
            route.cabin_service_set = 1 + distance_class * 2;
            route.service_satisfaction = gl.getServiceSatisfaction( city0, city1, user, route.cabin_service_set );
        }
        else
        {
            route.cabin_service_set = 0;
            route.service_satisfaction = 0;
        }

        route.satisfaction = 0;
        route.fare_income = 0;
        route.additional_income = 0;
        route.personal_exp = 0;
        route.depreciation_exp = 0;
        route.flight_exp = 0;
        route.slot_exp = 0;
        route.fuel_exp = 0;
        route.maintenance_exp = 0;
        for( int k = 0; k < 3; k++ )
        {
            route.occupancy_class[k] = 0;
            route.passenger_class[k] = 0;
            route.total_seat[k] = 0;
        }
        for( int k = 0; k < 13; k++ )
        {
            route.occupancy[k] = 0;
            route.passenger[k] = 0;
            route.profit[k] = 0;
        }
        route.start_turn = gl.TurnNum;
        route.stop_over = stop_over;
        route.favorite = 0;

        gl.RoutePre[user, r].schedule = 0;
        gl.RoutePre[user, r].cabin_service_set = 0;
        for( int k = 0; k < 3; k++ )
        {
            gl.RoutePre[user, r].fare[k] = 0;
            gl.RoutePre[user, r].occupancy_class[k] = 0;
        }

        // The leg uses its schedule of slots at each end, as a slot request takes them
        // (SlotManager), plus a counter and an office so the airport can serve it.
        for( int e = 0; e < 2; e++ )
        {
            int c = route.city[e];
            gl.UserAirport[user, c].owned_slot += schedule;
            gl.UserAirport[user, c].used_slot += schedule;
            gl.AirportInfo[c].used_slot += schedule;
            if( gl.UserAirport[user, c].counter == 0 )
            {
                gl.UserAirport[user, c].counter = 1;
            }
            if( gl.UserAirport[user, c].office == 0 )
            {
                gl.UserAirport[user, c].office = 1;
            }
            gl.UserCity[user, c].exist = 1;
        }

        gl.RouteArrayIndex[user][route.idx] = r;
        gl.RouteNum[user]++;

        return route.idx;
    }
}
