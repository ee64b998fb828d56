/*
 * Checks how AniSceneManager reads scene text and how it picks among a scene's variants. Each test
 * builds its own FreshAniSceneManager, so no scene data leaks in from the shared instance. It
 * feeds lines through SplitData and reads them back through GetSceneDataList. A line list starts
 * with the scene name, and each "SceneStart" marker opens a variant whose object rows follow it.
 * Destroy clears what was loaded so that the same lines can be split again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AniSceneTests
{
	/// <summary>
	/// A manager of its own, apart from the shared instance.
	/// </summary>
	private class FreshAniSceneManager : AniSceneManager
	{
	}

	// objType#missionType#position xyz#rotation xyz#scale xyz#playMode#delay#duration#dFactor#aFactor
	// #objectType#spriteType#aniName#scriptName#next#aniTime; delay and duration are frames at 60 a second.
	private const string Row = "SPRITE#null#1#2#3#null#null#null#null#2#null#1#60#90#5#0#null#EFFECT#Eff_Ball#Ani/Eff_Ball_Move#1#null";

	[Fact]
	public void SplitDataReadsAnObjectRowIntoAniSceneData()
	{
		AniSceneManager manager = new FreshAniSceneManager();
		manager.SplitData(new List<string> { "SCENE_PIT", "SceneStart", Row });

		// The second argument picks the variant; with a single SceneStart, index 0 is the only
		// one.
		AniSceneData data = manager.GetSceneDataList(AniSceneNameType.SCENE_PIT, 0)[0];

		// Traced from the row: position is 1,2,3; three null rotation fields give zero; scale
		// null,2,null reads as 1,2,1; playMode 1 is the loop; a delay of 60 gives a start of 60/60
		// = 1 second and (60+90)/60 = 2.5 seconds for the end; dFactor 5 is the depth; a null
		// objectType reads as NONE; next 1 is the dissolve flag.
		Assert.Equal(AniSceneNameType.SCENE_PIT, data.GetSceneNameType());
		Assert.Equal(AniSceneObjectType.SPRITE, data.GetAniSceneObjType());
		Assert.Equal(new Vector3(1, 2, 3), data.GetPosition());
		Assert.Equal(Vector3.zero, data.GetRotation());
		Assert.Equal(new Vector3(1, 2, 1), data.GetScale());
		Assert.Equal(1, data.GetLoop());
		Assert.Equal(1f, data.GetStartTime(), 3);
		Assert.Equal(2.5f, data.GetEndTime(), 3);
		Assert.Equal(5, data.GetDepth());
		Assert.Equal(ObjectType.NONE, data.GetObjType());
		Assert.Equal(SpriteType.EFFECT, data.GetSprType());
		Assert.Equal("Eff_Ball", data.GetSprName());
		Assert.Equal("Ani/Eff_Ball_Move", data.GetAniClipName());
		Assert.Equal(1, data.IsDissolve());
	}

	[Fact]
	public void GetSceneDataListUsesEveryVariantOnceBeforeRepeating()
	{
		const int variants = 8;
		List<string> lines = new List<string> { "SCENE_BAT" };
		for (int i = 0; i < variants; i++)
		{
			lines.Add("SceneStart");
			lines.Add(Row);
		}
		AniSceneManager manager = new FreshAniSceneManager();
		manager.SplitData(lines);

		// The set compares lists by reference, so eight entries after eight calls means every call
		// returned a different variant's list.
		HashSet<List<AniSceneData>> firstRound = new HashSet<List<AniSceneData>>();
		for (int i = 0; i < variants; i++)
		{
			firstRound.Add(manager.GetSceneDataList(AniSceneNameType.SCENE_BAT));
		}
		Assert.Equal(variants, firstRound.Count);

		// All three are used, so the statuses start over and any of them may come next.
		Assert.Contains(manager.GetSceneDataList(AniSceneNameType.SCENE_BAT), firstRound);
	}

	[Fact]
	public void AfterDestroyTheSameSceneFileLoadsAgain()
	{
		AniSceneManager manager = new FreshAniSceneManager();
		List<string> lines = new List<string> { "SCENE_PIT", "SceneStart", Row };
		manager.SplitData(lines);

		manager.Destroy();
		// After Destroy the same lines are accepted again and give back the same sprite name.
		manager.SplitData(lines);

		Assert.Equal("Eff_Ball", manager.GetSceneDataList(AniSceneNameType.SCENE_PIT)[0].GetSprName());
	}
}
