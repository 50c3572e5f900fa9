/*
 * Drives the Sweet Garden tree scene through the lobby icon, the engine's frame runner and the
 * test server, checking water costs, growth depth, weighted fruit draws, the rain shower and the
 * grow test tool. The helpers act on shared singletons. EnterTree must come after
 * World.StartToLobby; it closes the entry offer and returns the live scene. SeedRoll must come
 * just before Grow, so the scene's fruit draw uses the seeded sequence. CollectLastFruitAndPlant
 * expects a full tree whose last fruit is open. Each test begins with World.Fresh, optionally
 * editing the user record first.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;
using Status = ButtonPlantStatus.Status;

public class GretelsTreeTests
{
	static PopupManager Popups { get { return MonoSingleton<PopupManager>.Instance; } }

	static PlayerDataManager P { get { return World.Player; } }

	/// <summary>
	/// Presses the Sweet Garden lobby icon and waits until the scene manager's current scene is the
	/// tree scene. Three more frames let the entry popup open: none while a tutorial plays, the
	/// pack offer otherwise. All popups are then closed, so the caller starts on a bare scene.
	/// </summary>
	static SceneGretelsTree EnterTree()
	{
		World.Lobby.listLobbyIcons[(int)LobbyIconType.SweetGarden].GetComponent<LobbyIconSweetGarden>().OnPressButton();
		Assert.True(Engine.RunUntil(() => MonoSingleton<SceneControlManager>.Instance.CurrentScene is SceneGretelsTree));
		Engine.RunFrames(3);
		Assert.Equal(Tutorial.IsTutorialPlaying ? PopupType.PopupNone : PopupType.PopupGretelsPack, Popups.CurrentPopupType);	// the entry offer
		World.CloseAllPopups();
		return (SceneGretelsTree)MonoSingleton<SceneControlManager>.Instance.CurrentScene;
	}

	// Seeds Random so that the scene's fruit roll (its second draw, over the row's total weight 100) is this one.
	static void SeedRoll(int roll)
	{
		// The loop has no upper bound and stops at the first seed whose second Range(0, 100) draw
		// equals roll, so a roll outside 0..99 would never end it.
		for (int s = 0; ; s++)
		{
			Random.InitState(s);
			// The first draw is thrown away to mirror the scene, which draws once before the fruit
			// roll.
			Random.Range(0, 100);
			if (Random.Range(0, 100) == roll)
			{
				// Re-seeding with the found seed rewinds the generator, so the scene's own two
				// draws reproduce the same values.
				Random.InitState(s);
				return;
			}
		}
	}

	/// <summary>
	/// Presses the plant-or-grow button and runs six seconds of game time, so the grow and its
	/// fruit are done before the caller asserts.
	/// </summary>
	static void Grow(SceneGretelsTree scene)
	{
		scene.OnPressButtonTreePlantOrGrow();
		Engine.RunSeconds(6);
	}

	static TutorialBlockerEvent Tutorial { get { return MonoSingleton<UIManager>.Instance.tutorialBlockerEvent; } }

	// Closing the full tree's last fruit popup resets the tree and shows Plant for 0 there; the base tree is planted again.
	static void CollectLastFruitAndPlant(SceneGretelsTree scene)
	{
		// Fruit buttons are indexed by step minus 2, so index 2 is the step-4 fruit, the last one
		// of a four-step tree.
		scene.ButtonFruits[2].OnPressButton();
		Assert.True(Engine.RunUntil(() => World.Popup<PopupRewardItems>() != null));
		World.Popup<PopupRewardItems>().OnEventClose();
		Assert.True(scene.ButtonTreePlantOrGrow.gameObject.activeSelf);
		// Comparing both values as one array reports status and cost together when the check
		// fails.
		Assert.Equal(new object[] { Status.Plant, "0" }, new object[] { scene.ButtonTreePlantOrGrow.CurrentStatus, scene.ButtonTreePlantOrGrow.TextCost.text });
		scene.OnPressButtonTreePlantOrGrow();
		Engine.RunFrame();
		// Picks the base tree in the tree list popup; three seconds let the planting finish.
		World.Popup<PopupTreeList>().ObjBaseTreeItem.GetComponentInChildren<Button>().onClick.Invoke();
		Engine.RunSeconds(3);
	}

	[Fact]
	public void PlantWaterCollectCoinFruitPackOfferRainShowerAndBack()
	{
		// Water 100, 20 star candy and the tree tutorial not yet done, so entry starts the
		// tutorial on a full tree.
		StandInUser user = World.Fresh(u => { u.myinfo.water = 100; u.myinfo.star_candy = 20; u.extra_info["is_tree_tutorial"] = 0; });
		World.StartToLobby();
		LobbyManager lobby = World.Lobby;
		Assert.True(SceneGretelsTree.IsEnableContents());
		SceneGretelsTree scene = EnterTree();

		CollectLastFruitAndPlant(scene);	// the first-time tutorial's full tree and its 220 water
		Assert.False(Tutorial.IsTutorialPlaying);
		// Planting took 5 star candy (20 to 15), although the button showed 0, and depth is now 1.
		Assert.Equal(new[] { 15, 1 }, new[] { P.StarCandyCount, P.CurrentTreeDepth });
		Assert.True(scene.CurrentTreeObject.StepObjects[0].activeSelf);
		Assert.Equal(Status.Start, scene.ButtonTreePlantOrGrow.CurrentStatus);
		Assert.Equal("10", scene.ButtonTreePlantOrGrow.TextCost.text);

		SeedRoll(59);	// the last roll of the first fruit (coins) of row 1's 60/30/10
		Grow(scene);
		// 100 starting water plus the tutorial's 220 is 320; the depth-1 grow costs 10, leaving
		// 310.
		Assert.Equal(new[] { 310, 2 }, new[] { P.WaterCount, P.CurrentTreeDepth });
		Assert.True(scene.CurrentTreeObject.StepObjects[1].activeSelf);
		Assert.Equal("2/4", scene.TreeGage.TextStep.text);
		Assert.Equal("x20", scene.ButtonFruits[0].TextCount.text);

		scene.ButtonFruits[0].OnPressButton();
		Assert.True(Engine.RunUntil(() => World.Popup<PopupRewardItems>() != null));
		// The server's user record and the client both hold 1000 plus the 20 coins.
		Assert.Equal(new[] { 1020, 1020 }, new[] { user.myinfo.coin, P.Coin });
		Assert.Equal("20", World.Popup<PopupRewardItems>().textCounts[0].text);
		World.Popup<PopupRewardItems>().OnEventClose();
		Assert.Empty(P.OpenedTreeFruitsRewards);

		// 310 minus 300 leaves 10, below the depth-2 cost of 15, so the press opens the pack offer
		// instead of growing and depth stays 2.
		P.DecreaseWater(300);
		scene.OnPressButtonTreePlantOrGrow();
		Assert.Equal(PopupType.PopupGretelsPack, Popups.CurrentPopupType);
		Assert.True(World.Popup<PopupGretelsPack>().ObjPacks[0].activeSelf);
		Assert.Equal(2, P.CurrentTreeDepth);
		World.CloseAllPopups();

		scene.TurnOnRainShower();
		// Under the shower the grow is free, so water stays 10 while depth reaches 3.
		Grow(scene);
		Assert.Equal(new[] { 10, 3 }, new[] { P.WaterCount, P.CurrentTreeDepth });
		// The fourth step fills the tree; collecting and replanting takes another 5 star candy, 15
		// to 10.
		Grow(scene);
		CollectLastFruitAndPlant(scene);
		Assert.Equal(new[] { 10, 1 }, new[] { P.StarCandyCount, P.CurrentTreeDepth });

		scene.OnPressButtonBack();
		Engine.RunFrames(3);
		Assert.Equal(SceneType.Lobby, World.Scene);
		// Back returns to the very same lobby instance, not a rebuilt one.
		Assert.Same(lobby, World.Lobby);
		World.NoScriptExceptions();
	}

	// Row k of a tree's table prices the water at depth k; the gauge shows depth/steps; a full tree without fruits is reset on entry;
	// a stored tree without a prefab shows as tree 1.
	[Theory]
	[InlineData(1, 0, 40, 0, Status.Plant, "0", "0/4")]
	[InlineData(5, 4, 40, 4, Status.Start, "30", "4/5")]
	[InlineData(5, 4, 29, 4, Status.Disabled, "30", "4/5")]
	[InlineData(1, 4, 40, 0, Status.Plant, "0", "0/4")]
	[InlineData(99, 2, 40, 2, Status.Start, "15", "2/4")]
	public void EntryShowsTheButtonAndGaugeForTheDepth(int tree, int depth, int water, int shownDepth, Status status, string cost, string gauge)
	{
		World.Fresh(u => u.myinfo.water = water);
		World.StartToLobby();
		// The stored tree and depth are written before entry. Tree 1 at depth 4, full with no open
		// fruits, comes back as depth 0 and Plant. Tree 99 shows tree 1's four steps, priced 15 at
		// depth 2.
		P.SetGretelsTreeStatus(tree, depth);
		SceneGretelsTree scene = EnterTree();
		Assert.Equal(shownDepth, P.CurrentTreeDepth);
		Assert.Equal(status, scene.ButtonTreePlantOrGrow.CurrentStatus);
		Assert.Equal(cost, scene.ButtonTreePlantOrGrow.TextCost.text);
		Assert.Equal(gauge, scene.TreeGage.TextStep.text);
		// At depth 0 there is no step object, so the short-circuit skips the index.
		Assert.True(shownDepth == 0 || scene.CurrentTreeObject.StepObjects[shownDepth - 1].activeSelf);
		// A disabled button turns to Start in the frame after the water covers the cost.
		P.RewardServerItem(ServerItemIndex.Water, 10, AppEventManager.ItemEarnedBy.Metagame__x__Tree_Reward);
		Engine.RunFrame();
		// In the 5/4/29 case, 29 water is below the 30 cost; the 10 reward makes 39, so the button
		// turns to Start.
		Assert.Equal(status == Status.Disabled ? Status.Start : status, scene.ButtonTreePlantOrGrow.CurrentStatus);
		World.NoScriptExceptions();
	}

	// Growing into depth d rolls over row d-1's cumulative weights; collecting asks the server for coins only.
	[Theory]
	[InlineData(1, 60, 21, 5, "x5")]
	[InlineData(1, 90, 22, 1, "x1")]
	[InlineData(2, 0, 1, 30, "30")]
	public void GrowingDrawsAFruitByWeightAndCollectingGrantsIt(int depth, int roll, int item, int count, string shown)
	{
		World.Fresh(u => u.myinfo.water = 40);
		World.StartToLobby();
		P.SetGretelsTreeStatus(1, depth);
		SceneGretelsTree scene = EnterTree();
		// Expected water after one grow: growing from depth 1 costs 10, from depth 2 costs 15.
		int water = P.WaterCount - (depth == 1 ? 10 : 15);
		// Roll 60 passes row 1's coin weight 60 into its 30 band, giving item 21 x5. Roll 90 falls
		// in the last 10 band, giving item 22 x1. From depth 2, roll 0 gives row 2's first fruit,
		// 30 coins.
		SeedRoll(roll);
		Grow(scene);
		TreeFruitReward fruit = Assert.Single(P.OpenedTreeFruitsRewards);
		Assert.Equal(new[] { depth + 1, item, count }, new[] { fruit.step, fruit.rewardItemIndex, fruit.rewardValue });
		Assert.Equal(water, P.WaterCount);

		// Balances and the request count are taken before collecting, so only the fruit's effect
		// is measured.
		int coin = P.Coin, star = P.StarCandyCount, requests = GameHost.Server.Requests.Count;
		// The fruit from growing into depth+1 sits at button index depth-1, by the step-minus-2
		// indexing.
		scene.ButtonFruits[depth - 1].OnPressButton();
		Assert.True(Engine.RunUntil(() => World.Popup<PopupRewardItems>() != null));
		Assert.Equal(shown, World.Popup<PopupRewardItems>().textCounts[0].text);
		// Only the balance for the item id rises: 1 is coins, 21 water, 22 star candy.
		Assert.Equal(new[] { item == 1 ? coin + count : coin, item == 21 ? water + count : water, item == 22 ? star + count : star },
			new[] { P.Coin, P.WaterCount, P.StarCandyCount });
		// A server request goes out only for coins; water and star candy are granted without one.
		Assert.Equal(item == 1, GameHost.Server.Requests.Count > requests);
		Assert.Empty(P.OpenedTreeFruitsRewards);
		World.NoScriptExceptions();
	}

	// The shower lasts 3 grows with 10+ star candy, else 6; it waters for free meanwhile.
	[Theory]
	[InlineData(15, false)]
	[InlineData(5, true)]
	public void RainShowerWatersFreeUntilItsCount(int starCandy, bool stillRaining)
	{
		// Starting with 0 water shows that every grow under the shower was free.
		World.Fresh(u => { u.myinfo.water = 0; u.myinfo.star_candy = starCandy; });
		World.StartToLobby();
		// Tree 5 at depth 1 leaves room for three grows, up to depth 4.
		P.SetGretelsTreeStatus(5, 1);
		SceneGretelsTree scene = EnterTree();
		scene.TurnOnRainShower();
		for (int i = 0; i < 3; i++)
		{
			Grow(scene);
		}
		Assert.Equal(new[] { 0, 4 }, new[] { P.WaterCount, P.CurrentTreeDepth });
		// With 15 star candy the shower's 3 grows are used up, so it ends and the background turns
		// white again; with 5 it has 3 of its 6 left.
		Assert.Equal(stillRaining, SceneGretelsTree.isRainShower);
		Assert.Equal(stillRaining ? Color.blue : Color.white, scene.bgImage.color);
		World.NoScriptExceptions();
	}

	[Fact]
	public void UserActionIsOpenForFruitsPlantingOrAffordableWater()
	{
		// 15 water and 5 star candy sit exactly at the depth-2 cost and the cheapest tree's price,
		// so taking one of each later flips both checks.
		World.Fresh(u => { u.myinfo.water = 15; u.myinfo.star_candy = 5; });
		World.StartToLobby();
		// Sets the stored tree status, then asks the static check, which reads the player's state.
		Func<int, int, bool> at = (tree, depth) => { P.SetGretelsTreeStatus(tree, depth); return SceneGretelsTree.IsEnableUserAction(); };
		Assert.True(at(8, 0));	// 5 star candy covers the cheapest tree, not tree 8's 25
		Assert.True(at(1, 2));	// 15 water, row 2 costs 15
		Assert.False(at(1, 4));	// full grown
		Assert.False(at(99, 1));
		// One open fruit alone makes the action available, whatever the water.
		P.OpenedTreeFruitsRewards.Add(new TreeFruitReward(2, 1, 20));
		Assert.True(at(99, 1));
		P.OpenedTreeFruitsRewards.Clear();
		P.DecreaseWater(1);
		P.DecreaseStarCandy(1);
		// 14 water is below 15, and 4 star candy is below the cheapest tree.
		Assert.False(at(1, 2));
		Assert.False(at(1, 0));
	}

	/// <summary>
	/// Asserts the labelled GUI button exists before clicking it, then runs the given seconds.
	/// </summary>
	static void Click(string label, float seconds)
	{
		Assert.Contains(label, Engine.GuiButtons);
		Engine.ClickGuiButton(label);
		Engine.RunSeconds(seconds);
	}

	[Fact]
	public void TestToolCreatesATreeGrowsItAndTheLastGrowResets()
	{
		World.Fresh();
		// Loads the grow-animation test scene directly; Grow with no tree leaves depth at 0.
		Engine.LoadScene(GameHost.TestGrowAnimationScene);
		Engine.RunFrames(2);
		TestGrowAnimationSceneGretelsTree tool = UnityEngine.Object.FindObjectOfType<TestGrowAnimationSceneGretelsTree>();
		Click("Grow", 0.1f);
		Assert.Equal(0, P.CurrentTreeDepth);

		Click("Create Tree - 1", 1.5f);
		TreeObject tree = tool.CurrentTreeObject;
		Assert.Equal(1, P.CurrentTreeDepth);
		Assert.True(tree.StepObjects[0].activeSelf);
		// The first step produces no fruit effect.
		Assert.Null(tree.transform.Find("EffectPrefabFruitsProduce_0(Clone)"));
		for (int depth = 2; depth <= 4; depth++)
		{
			Click("Grow", 1.5f);
			Assert.Equal(depth, P.CurrentTreeDepth);
			Assert.True(tree.StepObjects[depth - 1].activeSelf);
			Assert.False(tree.StepObjects[depth - 2].activeSelf);
			// Each grow shows only the new step and spawns a fruit-produce effect whose index is
			// depth minus 2.
			Assert.NotNull(tree.transform.Find("EffectPrefabFruitsProduce_" + (depth - 2) + "(Clone)"));
			Engine.RunSeconds(1);
		}

		Click("Grow", 1);
		Assert.Equal(0, P.CurrentTreeDepth);
		Assert.Null(tool.CurrentTreeObject);
		// The old tree object was destroyed; Unity's overloaded == reports a destroyed object as
		// null.
		Assert.True(tree == null);
		// Grown to the last step and reset while the grow animations still wait: no fruits open.
		Click("Create Tree - 1", 0.1f);
		Click("Grow", 0.1f);
		Click("Grow", 0.1f);
		Click("Grow", 0.1f);
		// Two seconds let the queued grow animations run out after the reset.
		Click("Grow", 2);
		Assert.Null(tool.CurrentTreeObject);
		World.NoScriptExceptions();
	}
}
