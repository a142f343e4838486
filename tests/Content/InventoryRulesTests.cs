using System.Collections.Generic;
using System.Linq;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.storage;
using Xunit;
using static com.quaretra.superstar.client.model.type.CardGrade;
using Item = com.quaretra.superstar.app.control.contents.InventoryControl.CardItem;

namespace Tests.Content
{
	// The card inventory's rules that need no server: the list orders, the better-card rule, the group
	// slots, the intensify table and the R-card gauge, read as the inventory screen and its views read them.
	public class InventoryRulesTests : System.IDisposable
	{
		public void Dispose()
		{
			Fx.Drop();
		}

		static long[] Sorted(System.Comparison<Item> order)
		{
			List<Item> list = InventoryControl.CardMap.Values.ToList();
			list.Sort(order);
			return list.Select(i => i.ObjectID).ToArray();
		}

		[Fact]
		public void CardListOrdersNewestHighGradeAndLowGrade()
		{
			Fx.Catalog();
			// 1 and 6 are twins (C lv1, 20 stats); 4 is a C lv1 with 40 stats; 2 and 3 S at lv1 and lv3; 5 an R.
			Fx.Inventory(Fx.C(1, 1, C), Fx.C(2, 2, S), Fx.C(3, 3, S, 3), Fx.C(4, 4, C, 1, 30), Fx.C(5, 5, R), Fx.C(6, 6, C));
			Assert.Equal(new long[] { 6, 5, 4, 3, 2, 1 }, Sorted(InventoryControl.CompareWithNewest));
			// grade, then level, then stats, highest first; the newer twin first
			Assert.Equal(new long[] { 5, 3, 2, 4, 6, 1 }, Sorted(InventoryControl.CompareWithHighGrade));
			// the same keys lowest first (cheapest materials first); the older twin first
			Assert.Equal(new long[] { 1, 6, 4, 2, 3, 5 }, Sorted(InventoryControl.CompareWithLowGrade));
		}

		[Fact]
		public void BetterCardIsJudgedAgainstTheArtistsEquippedCard()
		{
			Fx.Catalog();
			// artist 1 wears card 1 (20 stats); cards 4 are artist 1's too; artist 2 wears nothing
			Fx.Inventory(Fx.C(1, 1, C, equip: true), Fx.C(2, 4, C, 1, 20), Fx.C(3, 4, C, 1, 5), Fx.C(4, 2, C));
			Assert.Same(Fx.Item(1), InventoryControl.GetEquippedCard(1));
			Assert.True(InventoryControl.IsBetterCard(Fx.Item(2)));
			Assert.False(InventoryControl.IsBetterCard(Fx.Item(3)));
			Assert.False(InventoryControl.IsBetterCard(Fx.Item(1)));
			Assert.True(InventoryControl.IsBetterCard(Fx.Item(4)));
			Assert.Null(InventoryControl.GetEquippedCard(2));
		}

		[Fact]
		public void GroupSlotsThemeLevelAndGradeFollowTheEquippedCards()
		{
			Fx.Catalog();
			Fx.Inventory(Fx.C(1, 1, B, equip: true), Fx.C(2, 2, A, equip: true), Fx.C(3, 3, C), Fx.C(4, 6, C));
			InventoryControl.GroupItem g = InventoryControl.FindToGroupItem(1);
			Assert.Same(g, InventoryControl.DisplayGroupList.Single());
			Assert.Equal(new[] { Fx.Item(1), Fx.Item(2), null }, new[] { g.CardItemList[0], g.CardItemList[1], g.CardItemList[2] });
			// two of three slots share theme 1: level 2 (level L needs 3 * L / 3 cards, rounded up)
			Assert.Equal(1, g.ThemeCode);
			Assert.Equal(2, g.ThemeLevel);
			// card 3 would complete theme 1 (level 3); card 6 (theme 2) stands alone (level 1)
			Assert.Equal(3, Fx.Item(3).ThemeLevel);
			Assert.Equal(1, Fx.Item(4).ThemeLevel);
			// the mean grade value over all slots, (2 + 3 + 0) / 3, lies in grade C's band
			Assert.Equal(0, g.GradeCode);
			Assert.Equal(100, g.GradeBonusValue);

			Fx.Inventory(Fx.C(1, 1, C));
			g = InventoryControl.FindToGroupItem(1);
			Assert.Equal(new[] { -1, 0, -1, 0 }, new[] { g.GradeCode, g.GradeBonusValue, g.ThemeCode, g.ThemeLevel });
			Assert.Null(InventoryControl.FindToGroupItem(9));
		}

		[Fact]
		public void IntensifyTableRowIsTheCardColumnTheMaterialAndTheSaleDividesThePrice()
		{
			Fx.Catalog();
			Fx.Rows<short, CardIntensifyData>("[{code:0,C1:0.5,C1Price:100,S5Price:150,R1Price:200},{code:29,R10:0.1,R10Price:900}]", v => v.code);
			CardIntensifyControl.Open();
			Fx.Inventory(Fx.C(1, 1, C), Fx.C(2, 2, S, 5), Fx.C(3, 3, R, 1), Fx.C(4, 4, R, 10), Fx.C(5, 5, C, 9));
			// a grade's levels run 5 (R: 10) from grade * 5; a level past the grade's top counts as its top
			Assert.Equal(new short[] { 0, 19, 20, 29, 4 }, new[] { 1, 2, 3, 4, 5 }.Select(i => Fx.Item(i).IntensifyCode).ToArray());
			Assert.Equal(0.5, CardIntensifyControl.Find(0, 0).Rate);
			Assert.Equal(new[] { 100, 150, 200 }, new[] { 1, 2, 3 }.Select(i => CardIntensifyControl.Find(Fx.Item(1).IntensifyCode, Fx.Item(i).IntensifyCode).Price));
			Assert.Equal(900, CardIntensifyControl.Find(29, 29).Price);
			Assert.Null(CardIntensifyControl.Find(1, 0));
			Assert.Null(CardIntensifyControl.Find(0, 30));

			// the price divisor of the sale running now (the largest), 1 without one
			Assert.Equal(1, InventoryControl.GetInensifyTime());
			Fx.Rows<short, IntensifyTimeData>("[{code:1,rate:2,startAt:" + Fx.Ms(-1) + ",endAt:" + Fx.Ms(1) + "},{code:2,rate:3,endAt:" + Fx.Ms(2) +
				"},{code:3,rate:5,endAt:" + Fx.Ms(-1) + "},{code:4,rate:4,startAt:" + Fx.Ms(1) + "}]", v => v.code);
			IntensifyTimeDataControl.Open();
			Assert.Equal(3, InventoryControl.GetInensifyTime());
		}

		[Fact]
		public void IntensifyIsRefusedBeforeSendingWhenRhythmPointsFallShort()
		{
			Fx.Catalog();
			Fx.Inventory(Fx.C(1, 1, C), Fx.C(2, 2, C));
			UserControl.Open(new Player { rhythmPoint = 74 });
			List<InventoryControl.INTENSIFY_RESULT> results = new List<InventoryControl.INTENSIFY_RESULT>();
			FastArray<Item> materials = new FastArray<Item>(1);
			materials.Add(Fx.Item(2));
			// each price is divided by the rate as the screen shows it: 101 / 2 + 51 / 2 = 75
			InventoryControl.Intensify(Fx.Item(1), materials, new List<int> { 101, 51 }, 2, (r, c) => results.Add(r));
			Assert.Equal(new[] { InventoryControl.INTENSIFY_RESULT.NotEnoughGold }, results);
			Assert.Equal(74, UserControl.RhythmPoint);
			Assert.Equal(2, InventoryControl.CardMap.Count);
			UserControl.Close();
		}

		[Fact]
		public void RCardGaugeFillsWithinEachTierAndTheTierColoursIt()
		{
			Fx.Catalog();
			InventoryControl.MinRCardScore = 100;
			InventoryControl.MaxRCardScore = 200;
			InventoryControl.MaxRCardTierRange = 25;
			Fx.Inventory(Fx.C(1, 1, R, 1, 100), Fx.C(2, 2, R, 1, 130), Fx.C(3, 3, R, 1, 200), Fx.C(4, 4, R, 1, 250), Fx.C(5, 5, S, 1, 50));
			var views = new[] { 1, 2, 3, 4, 5 }.Select(i => ViewControl.GetAbilityInfoViewData(Fx.Item(i))).ToArray();
			// 130 is 5 into its second tier; the top score fills the last tier; past the top counts as the top
			Assert.Equal(new[] { 0f, 0.2f, 1f, 1f }, views.Take(4).Select(v => v.barValue).ToArray());
			Assert.Equal(new[] { 1, 2, 4, 4, 0 }, views.Select(v => v.scoreColor).ToArray());
		}
	}
}
