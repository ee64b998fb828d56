using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The computer opponent against the game's rules: its secret is three different digits, and its
/// guesses, judged by the match master, lead it to the player's numbers.
/// </summary>
[Collection("Engine")]
public class PCEnemyTests
{
	/// <summary>
	/// game_scene's manager object with the master, the HUD and the number pad, but no animation
	/// manager: ConfirmNums keeps the PC's judged guess and then stops at the missing animation
	/// manager, so the match does not move on and the PC's attack turns follow one another.
	/// </summary>
	private static GameManagerMaster StartPcAttack(int[] userNums)
	{
		Engine.Reset();
		Engine.RealTime = false;
		Engine.Log = s => { };
		Engine.LogError = s => { };
		Util.hasDataLoaded = false;
		EnemyDataManager.GetInstance().PCSetting();

		Engine.RegisterScene("game_scene", () =>
		{
			GameObject gm = new GameObject("GM");
			gm.tag = "GM";
			gm.AddComponent<GameManagerMaster>();
			gm.AddComponent<GameManagerCom>();
			gm.AddComponent<GameManagerSelect>();
		});
		Engine.LoadFirstScene("game_scene");

		GameManagerMaster master = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManagerMaster>();
		master.SetIsUserDefence(true);
		master.SetUserNum(userNums);
		return master;
	}

	[Fact]
	public void ThePcKeepsThreeDifferentDigits()
	{
		Engine.Reset();
		for (int i = 0; i < 100; i++)
		{
			int[] nums = new GameObject("PCEnemy").AddComponent<PCEnemy>().GetNums();

			Assert.Equal(3, nums.Distinct().Count());
			Assert.All(nums, n => Assert.InRange(n, 0, 9));
		}
	}

	[Fact]
	public void ThePcFindsThePlayersNumbersFromTheResultsOfItsGuesses()
	{
		for (int game = 0; game < 20; game++)
		{
			int[] secret = GameUtil.MakeRandomNumThree();
			GameManagerMaster master = StartPcAttack(secret);
			PCEnemy pc = master.GetPcEnemy();

			int turns = 0;
			bool found = false;
			while (!found && turns < 15)
			{
				pc.PlayMatch();
				// Three cards, each after at most 4 s of thought.
				Engine.Run(13f);

				GameResultData result = master.GetEnemyResultData(turns);
				Assert.NotNull(result);
				found = result.GetTotalHr() == 3;
				turns++;
			}

			// A game gives the PC at most 15 attacks; guessing blind would rarely find one of the 720
			// secrets in them.
			Assert.True(found, "not found: " + string.Join(",", secret));
		}
	}
}
