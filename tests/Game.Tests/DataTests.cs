using System.Linq;
using Xunit;

// The rules of the game data that the tower jobs rest on.
public class DataTests : StartTest
{
	[Fact]
	public void FloorsAreBuiltWithStairsAPortalABossEveryFifthAndTheDevilKingOnTheLast()
	{
		TowerData tower = new TowerData(TowerOriginalData.dict["tower01"]);
		TowerOriginalData original = tower.GetOriginal();
		Assert.Equal(FloorTileType.DownStair, tower.tileData[TowerData.downStairPos].tileType);
		Assert.Equal(FloorTileType.UpStair, tower.tileData[TowerData.upStairPos].tileType);
		Assert.Single(tower.tileData, t => t.tileType == FloorTileType.TownPotal);
		Assert.False(tower.IsBossExist() || tower.IsDevilKingExist());

		tower.BuildNewFloor(4);
		Assert.Equal(FloorTileType.Boss, tower.tileData[TowerData.bossPos].tileType);
		Assert.Contains(tower.tileData[TowerData.bossPos].mobID, original.bossMobList);

		tower.BuildNewFloor(original.maxFloor - 1);
		Assert.True(tower.IsDevilKingExist());
		Assert.Equal(MobGradeType.DevilKing, MobOriginalData.dict[tower.tileData[TowerData.bossPos].mobID].gradeType);
		Assert.DoesNotContain(tower.tileData, t => t.tileType == FloorTileType.UpStair);
		Assert.All(tower.tileData.Where(t => t.tileType == FloorTileType.Mob), t => Assert.Contains(t.mobID, original.mobList));
	}

	[Fact]
	public void AMobFilterNamesItsTowersAndTheirFloorRanges()
	{
		MobOriginalData mob = new MobOriginalData { filter = "tower01(1-2,5),tower02" };
		Assert.True(mob.IsFilterOk("tower01", 4));
		Assert.False(mob.IsFilterOk("tower01", 2));
		Assert.True(mob.IsFilterOk("tower02", 7));
	}
}
