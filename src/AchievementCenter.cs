/*
 * Tracks endless-mode milestones and hero-set bonuses through the scene instance exposed as
 * Instance. InitMilestone loads the claimed-milestone bitmask from GlobalData, works out how many
 * milestones the best endless wave reaches, and raises the Milestone notice if any reached one is
 * unclaimed. OnMilestoneClaim sets a bit, saves the mask and grants heroes. RefreshHeroBonus
 * rebuilds every hero property mod from the bonus table.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementCenter : MonoBehaviour
{
  private int _milestoneReached;
  /// <summary>
  /// Bit id-1 is set once milestone id is claimed, so only ids 1 to 64 fit; id 3 maps to bit 2,
  /// mask 4.
  /// </summary>
  private long _milestoneClaimProgress;
  private ConfigLoader.Milestone _milestoneTemplate;
  private bool[] _isHeroBonusActive;
  private ConfigLoader.HeroBonus _heroBonusTemplate;

  public static AchievementCenter Instance { get; private set; }

  private void Awake()
  {
    Instance = this;
  }

  private void Start()
  {
  }

  public int GetMilestoneReached()
  {
    return _milestoneReached;
  }

  public void InitMilestone()
  {
    _milestoneClaimProgress = GlobalData.Instance.GetMilestoneClaimProgress();
    _milestoneReached = CalcMilestoneReached();
    CheckIfNotice();
  }

  private void CheckIfNotice()
  {
    if (_milestoneReached <= 0)
      return;
    for (int index = 1; index <= _milestoneReached; ++index)
    {
      if (!IsMilestoneClaimed(index))
      {
        NoticeCenter.Instance.SetNoticeOn(GlobalEnum.NoticeType.Milestone);
        break;
      }
    }
  }

  /// <summary>
  /// Returns how many leading milestones have a stageCount not above BestEndlessWave. With stage
  /// counts 10, 20 and 30 and a best wave of 25, it stops at index 2 and returns 2. If every
  /// milestone is passed, it returns the milestone count.
  /// </summary>
  private int CalcMilestoneReached()
  {
    for (int index = 0; index < ConfigLoader.GetMilestoneCount(); ++index)
    {
      if (GlobalData.Instance.BestEndlessWave < ConfigLoader.GetMilestone(index + 1).stageCount)
        return index;
    }
    return ConfigLoader.GetMilestoneCount();
  }

  public bool IsMilestoneClaimed(int id)
  {
    return id <= 64 && ((1L << id - 1) & _milestoneClaimProgress) != 0L;
  }

  public void OnMilestoneClaim(int id)
  {
    if (id > 64)
      return;
    _milestoneClaimProgress = _milestoneClaimProgress | 1L << id - 1;
    GlobalData.Instance.SetMilestoneClaimProgress(_milestoneClaimProgress);
    _milestoneTemplate = ConfigLoader.GetMilestone(id);
    for (int index = 0; index < _milestoneTemplate.rewardHeroIdList.Length; ++index)
    {
      GlobalData.Instance.AddHeroFromLottery(_milestoneTemplate.rewardHeroIdList[index]);
      // Level is read after AddHeroFromLottery. A hero still at level 0 or below is unlocked,
      // which uses one unit of the reward, so an amount of 3 unlocks the hero and adds 2
      // fragments; an owned hero gets all 3 as fragments.
      if (GlobalData.Instance.GetHeroState(_milestoneTemplate.rewardHeroIdList[index]).Level <= 0)
      {
        GlobalData.Instance.UnlockHero(_milestoneTemplate.rewardHeroIdList[index]);
        if (_milestoneTemplate.rewardAmountList[index] > 1)
          GlobalData.Instance.AddHeroFragment(_milestoneTemplate.rewardHeroIdList[index], _milestoneTemplate.rewardAmountList[index] - 1);
      }
      else
        GlobalData.Instance.AddHeroFragment(_milestoneTemplate.rewardHeroIdList[index], _milestoneTemplate.rewardAmountList[index]);
    }
    GlobalData.Instance.SetNewHeroSource("Milestone");
    UIController.Instance.CloseAndOpenPanel(new string[2]
    {
      "Main",
      "Milestone"
    }, "NewHero");
    NoticeCenter.Instance.CheckHeroNotice(true);
  }

  public bool IsHeroBonusActive(int id)
  {
    return _isHeroBonusActive[id - 1];
  }

  public void RefreshHeroBonus()
  {
    GlobalData.Instance.ClearHeroPropertyMod();
    // The flags are allocated only here, so IsHeroBonusActive needs this method to have run first.
    if (_isHeroBonusActive == null)
      _isHeroBonusActive = new bool[ConfigLoader.GetHeroBonusCount()];
    for (int index1 = 0; index1 < ConfigLoader.GetHeroBonusCount(); ++index1)
    {
      _heroBonusTemplate = ConfigLoader.GetHeroBonus(index1 + 1);
      if (HasAllHeroReq(_heroBonusTemplate.heroReqList))
      {
        _isHeroBonusActive[index1] = true;
        for (int index2 = 0; index2 < _heroBonusTemplate.affectedHeroList.Count; ++index2)
          GlobalData.Instance.AddHeroPropertyMod(_heroBonusTemplate.affectedHeroList[index2], new DataStructs.HeroPropertyMod((float) _heroBonusTemplate.addAttack, (float) _heroBonusTemplate.addDef, (float) _heroBonusTemplate.addHp));
      }
      else
        _isHeroBonusActive[index1] = false;
    }
    GlobalData.Instance.RefreshHeroBattlePower();
  }

  /// <summary>
  /// True only if every listed hero has a level above 0; an empty list counts as met.
  /// </summary>
  private bool HasAllHeroReq(List<int> reqList)
  {
    for (int index = 0; index < reqList.Count; ++index)
    {
      if (GlobalData.Instance.GetHeroState(reqList[index]).Level <= 0)
        return false;
    }
    return true;
  }
}
