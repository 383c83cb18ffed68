/*
 * Checks two UI building blocks on a started player: a message box's Yes reaches its owner's
 * closeMessageYes while an OK does not, and a ScrollViewController calls UpdateUnit with items in
 * the positions its order gives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

public class EngineGroundTests : Harness
{
    class Owner : BaseObject
    {
        public readonly List<int> Yes = new List<int>();
        /// <summary>
        /// Records each index that reaches the Yes handler.
        /// </summary>
        protected override void closeMessageYes(int message_index) { Yes.Add(message_index); }
    }

    [Fact]
    public void YesOfAQuestionReachesItsOwnerAndOkOfAnInfoBoxDoesNot()
    {
        player.Start();
        var owner = new GameObject("Owner").AddComponent<Owner>();

        owner.showMessageBox(1, 26);
        Engine.Run(0.1f);
        Do("click MessageBoxVC(Clone)/buttonOK");
        Assert.Empty(owner.Yes);

        // Box type 3 offers Yes instead of OK, and its Yes passes index 8 back to the owner.
        owner.showMessageBox(3, 8);
        Engine.Run(0.1f);
        Assert.Null(Player.Find("MessageBoxVC(Clone)/buttonOK"));
        Do("click MessageBoxVC(Clone)/buttonYes");
        Assert.Equal(new[] { 8 }, owner.Yes);
        Assert.DoesNotContain("Message:", Screen());
    }

    class Row : ScrollViewUnit
    {
        public static readonly List<int> Shown = new List<int>();
        public override void UpdateUnit(int item) { Shown.Add(item); }
    }

    [Fact]
    public void ScrollViewShowsExactlyTheItemsOfItsOrder()
    {
        player.Start();
        var row = new GameObject("Row", typeof(Row));
        row.SetActive(false);
        var list = new GameObject("List").AddComponent<ScrollViewController>();
        list.unitPrefab = row;
        list.rectTrScrollLayer = (RectTransform)new GameObject("Layer").transform;
        Row.Shown.Clear();

        // An order gives each item's position: item 0 second, item 1 third, item 2 first.
        list.Init(null, list, 4, 0, new[] { 1, 2, 0 });
        Assert.Equal(new[] { 2, 0, 1 }, Row.Shown);

        Row.Shown.Clear();
        // The shown calls fit four rows at a time: items 5, 4, 3, 2 at positions 0 to 3, then,
        // after ScrollTo(2), items 3, 2, 1, 0 at positions 2 to 5.
        list.SetItemOrder(new[] { 5, 4, 3, 2, 1, 0 });
        list.ScrollTo(2);
        Assert.Equal(new[] { 5, 4, 3, 2, 3, 2, 1, 0 }, Row.Shown);
    }
}
