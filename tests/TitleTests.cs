/*
 * Two tests start the player through the harness, drive it with keys and clicks, and check its
 * screen text and the tables in g.gl. The first swaps the current culture around start-up only. It
 * then compares one row of the city data file, parsed with the invariant culture, against the
 * loaded tables, and checks that the full version is off and offered. The second opens the quit
 * dialog with Escape, cancels it, opens it again and quits.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class TitleTests : Harness
{
    /// <summary>The tables are read alike on a device whose culture writes decimals with a comma.</summary>
    [Theory]
    [InlineData(".", ",")]
    [InlineData(",", ".")]
    public void TitleFillsTablesFromDataAndOffersFullVersionWithoutLicence(string decimal_separator, string group_separator)
    {
        // Cloning the invariant culture gives a writable copy that differs only in its separators,
        // so the two cases swap the decimal and group roles, such as a comma for decimals with a
        // dot for groups.
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = decimal_separator;
        culture.NumberFormat.NumberGroupSeparator = group_separator;
        var before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = culture;
        // The finally restores the culture, so the invariant parsing below and later tests never
        // run under the swapped separators.
        try { player.Start(); } finally { CultureInfo.CurrentCulture = before; }
        // The third line of the file, split on tabs, is checked against entry 2 of each table.
        var row = File.ReadAllLines(Path.Combine(Resources.Folder, "Data/city.txt"))[2].Split('\t');
        var gl = g.gl;
        Assert.Equal(int.Parse(row[0]), gl.City[2].country);
        Assert.Equal(float.Parse(row[2], CultureInfo.InvariantCulture), gl.City[2].location[0]);
        Assert.Equal(float.Parse(row[3], CultureInfo.InvariantCulture), gl.City[2].location[1]);
        Assert.Equal(row[1], gl.City[2].name);
        Assert.Equal(row[9], gl.AirportInfo[2].code);

        Assert.Equal(0, gl.FullVersion);
        var screen = Screen();
        Assert.Contains("[TitleVC/buttonFullVersion]", screen);
        Assert.DoesNotContain("Connecting", screen);
    }

    [Fact]
    public void BackKeyOpensQuitDialogWhoseQuitEndsTheProgram()
    {
        player.Start();
        Do("key Escape");
        Assert.Contains("Do you want to quit", Screen());
        // Cancel must remove the dialog, so the next Escape and click act on a new dialog.
        Do("click QuitVC(Clone)/ButtonCancel");
        Assert.Null(Player.Find("QuitVC(Clone)"));
        Do("key Escape", "click QuitVC(Clone)/ButtonQuit");
        Assert.True(player.Quit);
    }
}
