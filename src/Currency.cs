using System.Globalization;

/// <summary>Money and counts with thousands separators; prices in the tables are in thousands.</summary>
public static class Currency
{
    public static string currency(long value)
    {
        return value.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string currencyL(long value)
    {
        return currency(value);
    }

    public static string currencyLDollor(long value)
    {
        return "$" + currency(value);
    }

    /// <summary>A value in thousands of dollars, e.g. 12345 gives "$12,345K".</summary>
    public static string currencyDollorK(long value)
    {
        return "$" + currency(value) + "K";
    }
}
