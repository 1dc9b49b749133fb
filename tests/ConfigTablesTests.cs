using System.Linq;
using Xunit;

[Collection("Game")]
public class ConfigTablesTests
{
    [Fact]
    public void TablesLoadedByGlobalDataGiveWhatTheGameDerives()
    {
        Assert.NotNull(GlobalData.Instance);
        // Endless stages: a run never repeats the previous one.
        Assert.Equal(1002, ConfigLoader.GetRandomEndlessStage(1001));
        Assert.Equal(1001, ConfigLoader.GetRandomEndlessStage(1002));
        Assert.Equal((int)GlobalEnum.StageType.Endless, ConfigLoader.GetStageConfig(1001).stageType);
        // Lottery pools in subLottery order with their weight sums.
        Assert.Equal(2, ConfigLoader.GetLotteryList(0).Count);
        Assert.Equal(100, ConfigLoader.GetSumWeight(0));
        Assert.Equal(new[] { 0, 1, 2 }, ConfigLoader.GetLotteryList(1).Select(l => l.para));
        Assert.Equal(100, ConfigLoader.GetSumWeight(1));
        // Achievement types 1..20, one claim slot each.
        Assert.Equal(20, ConfigLoader.GetAchievementTypeCount());
        Assert.Equal(1000L, ConfigLoader.GetLastAchievementOfType((int)GlobalEnum.AchievementType.AccumCoin).value);
        // ";;" lists parsed in parallel.
        Assert.Equal(new[] { 3, 6 }, ConfigLoader.GetMilestone(2).rewardHeroIdList);
        Assert.Equal(new[] { 2, 1 }, ConfigLoader.GetMilestone(2).rewardAmountList);
        Assert.Equal(new[] { 1, 5, 7 }, ConfigLoader.GetHeroBonus(1).heroReqList);
        Assert.Equal(new[] { 9, 10, 7 }, ConfigLoader.GetHeroBonus(3).affectedHeroList);
        // Emblem arrays filled from the per-level columns; quality buckets from the hero rows.
        Assert.Equal(40, ConfigLoader.GetEmblem(2).GetPriceValue(3));
        Assert.Equal(0.0, ConfigLoader.GetEmblem(2).GetEffectValue(0));
        Assert.Equal(new[] { 7, 8 }, ConfigLoader.GetHeroesInQuality(2));
    }
}
