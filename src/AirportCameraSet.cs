/*
 * Three parallel tables of read-only vectors share the same seven facility names, so a facility's
 * position, rotation and zoom are read through the same field name in each table. The fields are
 * static readonly rather than const because Vector3 is a struct and C# only allows constants of
 * built-in types.
 */
using UnityEngine;

/// <summary>Where the airport camera stands, turns and zooms to show each facility.</summary>
public static class AirportCameraSet
{
    /// <summary>
    /// Every position lies on the ground plane with y 0, and x and z stay between -35 and 40.
    /// </summary>
    public static class CamPosition
    {
        public static readonly Vector3 Branch = new Vector3(-20f, 0f, 10f);
        public static readonly Vector3 FuelTank = new Vector3(30f, 0f, -15f);
        public static readonly Vector3 Hotel = new Vector3(-35f, 0f, 25f);
        public static readonly Vector3 Limousine = new Vector3(-10f, 0f, 30f);
        public static readonly Vector3 Maintenance = new Vector3(40f, 0f, 10f);
        public static readonly Vector3 Travel = new Vector3(-25f, 0f, 35f);
        public static readonly Vector3 Warehouse = new Vector3(35f, 0f, -30f);
    }

    /// <summary>
    /// Each rotation turns about the y axis only, in Euler degrees from 0 to 360, so Limousine's
    /// 350 is a 10-degree turn the other way from 0.
    /// </summary>
    public static class CamRotation
    {
        public static readonly Vector3 Branch = new Vector3(0f, 30f, 0f);
        public static readonly Vector3 FuelTank = new Vector3(0f, 120f, 0f);
        public static readonly Vector3 Hotel = new Vector3(0f, 10f, 0f);
        public static readonly Vector3 Limousine = new Vector3(0f, 350f, 0f);
        public static readonly Vector3 Maintenance = new Vector3(0f, 90f, 0f);
        public static readonly Vector3 Travel = new Vector3(0f, 20f, 0f);
        public static readonly Vector3 Warehouse = new Vector3(0f, 150f, 0f);
    }

    /// <summary>
    /// Every zoom vector has x 0, a positive y from 10 to 20 and a negative z from -25 to -45;
    /// Branch and Travel share (0, 12, -30), and FuelTank and Warehouse share (0, 15, -35).
    /// </summary>
    public static class CamZoom
    {
        public static readonly Vector3 Branch = new Vector3(0f, 12f, -30f);
        public static readonly Vector3 FuelTank = new Vector3(0f, 15f, -35f);
        public static readonly Vector3 Hotel = new Vector3(0f, 18f, -40f);
        public static readonly Vector3 Limousine = new Vector3(0f, 10f, -25f);
        public static readonly Vector3 Maintenance = new Vector3(0f, 20f, -45f);
        public static readonly Vector3 Travel = new Vector3(0f, 12f, -30f);
        public static readonly Vector3 Warehouse = new Vector3(0f, 15f, -35f);
    }
}
