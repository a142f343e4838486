using System;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;
using Newtonsoft.Json;
using UnityEngine;

namespace Tests.Content
{
	// The card catalogue of these tests: group 1 with three member slots (artists 1..3); cards 1..3 of theme 1
	// and 4..6 of theme 2 for artists 1..3; a grade row per grade C..R: the card's grade value 1..5 and the
	// band of mean grade values that gives a group that grade.
	static class Fx
	{
		const string Tag = "Tests.Content";

		// A table as the asset load opens it, dropped with the others by Drop when the test ends.
		public static void Rows<K, V>(string json, Storage<K, V>.GetKeyCallback key) where V : class
		{
			Storage<K, V>.Open(JsonConvert.DeserializeObject<V[]>(json), key, Tag);
		}

		// Also closes the catalogue's controls and drops the images they queued with AssetControl.
		public static void Drop()
		{
			CardControl.Close();
			GroupControl.Close();
			ArtistControl.Close();
			AssetControl.ClearDownloadPaths();
			DisposeMap.DisposeAllByTag(Tag);
		}

		public static void Catalog()
		{
			Host.Reset();
			InventoryControl.Close();
			UserControl.Close();
			Rows<short, ArtistData>("[{code:1,group:1,orderIndex:0},{code:2,group:1,orderIndex:1},{code:3,group:1,orderIndex:2}]", v => v.code);
			Rows<short, GroupData>("[{code:1,equipableSlot:3,orderIndex:0}]", v => v.code);
			Rows<short, CardData>("[{code:1,theme:1,groupID:1,artistID:1},{code:2,theme:1,groupID:1,artistID:2},{code:3,theme:1,groupID:1,artistID:3}," +
				"{code:4,theme:2,groupID:1,artistID:1},{code:5,theme:2,groupID:1,artistID:2},{code:6,theme:2,groupID:1,artistID:3}]", v => v.code);
			Rows<short, CardGradeBonusData>("[{code:0,gradeValue:1,abilityValue:100,minGradeValue:1,maxGradeValue:2},{code:1,gradeValue:2,abilityValue:200,minGradeValue:2,maxGradeValue:3}," +
				"{code:2,gradeValue:3,abilityValue:300,minGradeValue:3,maxGradeValue:4},{code:3,gradeValue:4,minGradeValue:4},{code:4,gradeValue:5,minGradeValue:5}]", v => v.code);
			Rows<short, CardSellData>("[{code:0,price:50},{code:4,price:90},{code:20,price:500}]", v => v.code);
			ArtistControl.Open();
			GroupControl.Open();
			CardControl.Open();
			InventoryControl.MaxCardLevel = 5;
			InventoryControl.MaxRCardLevel = 10;
			InventoryControl.MaxThemeLevel = 3;
		}

		public static Card C(long id, short cardID, CardGrade grade, short level = 1, short score = 10, short energy = 10, bool equip = false)
		{
			return new Card { objectID = id, cardID = cardID, grade = grade, level = level, score = score, energy = energy, isEquip = equip };
		}

		// The cards as CardInventory.getCardList stores them, then the inventory as login opens it.
		public static void Inventory(params Card[] cards)
		{
			Storage<long, Card>.Open(cards, c => c.objectID, Tag);
			InventoryControl.Open();
		}

		public static InventoryControl.CardItem Item(long id)
		{
			return InventoryControl.CardMap[id];
		}

		// An asset row's term around now (epoch ms), as the server sends it.
		public static long Ms(double hoursFromNow)
		{
			return TimeControl.CurrentTimeMs + (long)(hoursFromNow * 3600000);
		}
	}
}
