/// <summary>Fleet and route helpers of the monthly turn (the computer rivals and the passenger model).</summary>
public static class Function
{
    public static void MakeArrayIndex()
    {
    }

    public static void AddPlaneForAI(int user, int model, int flag)
    {
    }

    public static void RemovePlane(int user, int plane_arr_idx)
    {
    }

    public static void AddPlaneOnExistRoute(int user, int route_arr_idx, int plane_arr_idx)
    {
    }

    public static int CheckRouteInTwoCity(int user, int city_a, int city_b, int classify)
    {
        return 0;
    }

    public static void AddNewRoute(int user, int classify, int[] cities, int plane_arr_idx)
    {
    }

    public static void AddNewStopoverRoute(int user, int classify, int[] cities, int plane_arr_idx)
    {
    }

    public static int GetBasicPassenger(int classify, int city_i, int city_j, int distance)
    {
        return 0;
    }
}
