using System.Collections.Generic;
using UnityEngine;

public class AchievementCenter : MonoBehaviour
{
  private int _milestoneReached;
  private long _milestoneClaimProgress;
  private ConfigLoader.Milestone _milestoneTemplate;
  private bool[] _isHeroBonusActive;
  private ConfigLoader.HeroBonus _heroBonusTemplate;

  public static AchievementCenter Instance { get; private set; }

  private void Awake()
  {
    AchievementCenter.Instance = this;
  }

  private void Start()
  {
  }

  public int GetMilestoneReached()
  {
    return this._milestoneReached;
  }

  public void InitMilestone()
  {
    this._milestoneClaimProgress = GlobalData.Instance.GetMilestoneClaimProgress();
    this._milestoneReached = this.CalcMilestoneReached();
    this.CheckIfNotice();
  }

  private void CheckIfNotice()
  {
    if (this._milestoneReached <= 0)
      return;
    for (int index = 1; index <= this._milestoneReached; ++index)
    {
      if (!this.IsMilestoneClaimed(index))
      {
        NoticeCenter.Instance.SetNoticeOn(GlobalEnum.NoticeType.Milestone);
        break;
      }
    }
  }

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
    return id <= 64 && ((1L << id - 1) & this._milestoneClaimProgress) != 0L;
  }

  public void OnMilestoneClaim(int id)
  {
    if (id > 64)
      return;
    this._milestoneClaimProgress = this._milestoneClaimProgress | 1L << id - 1;
    GlobalData.Instance.SetMilestoneClaimProgress(this._milestoneClaimProgress);
    this._milestoneTemplate = ConfigLoader.GetMilestone(id);
    for (int index = 0; index < this._milestoneTemplate.rewardHeroIdList.Length; ++index)
    {
      GlobalData.Instance.AddHeroFromLottery(this._milestoneTemplate.rewardHeroIdList[index]);
      if (GlobalData.Instance.GetHeroState(this._milestoneTemplate.rewardHeroIdList[index]).Level <= 0)
      {
        GlobalData.Instance.UnlockHero(this._milestoneTemplate.rewardHeroIdList[index]);
        if (this._milestoneTemplate.rewardAmountList[index] > 1)
          GlobalData.Instance.AddHeroFragment(this._milestoneTemplate.rewardHeroIdList[index], this._milestoneTemplate.rewardAmountList[index] - 1);
      }
      else
        GlobalData.Instance.AddHeroFragment(this._milestoneTemplate.rewardHeroIdList[index], this._milestoneTemplate.rewardAmountList[index]);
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
    return this._isHeroBonusActive[id - 1];
  }

  public void RefreshHeroBonus()
  {
    GlobalData.Instance.ClearHeroPropertyMod();
    if (this._isHeroBonusActive == null)
      this._isHeroBonusActive = new bool[ConfigLoader.GetHeroBonusCount()];
    for (int index1 = 0; index1 < ConfigLoader.GetHeroBonusCount(); ++index1)
    {
      this._heroBonusTemplate = ConfigLoader.GetHeroBonus(index1 + 1);
      if (this.HasAllHeroReq(this._heroBonusTemplate.heroReqList))
      {
        this._isHeroBonusActive[index1] = true;
        for (int index2 = 0; index2 < this._heroBonusTemplate.affectecHeroList.Count; ++index2)
          GlobalData.Instance.AddHeroPropertyMod(this._heroBonusTemplate.affectecHeroList[index2], new DataStructs.HeroPropertyMod((float) this._heroBonusTemplate.addAttack, (float) this._heroBonusTemplate.addDef, (float) this._heroBonusTemplate.addHp));
      }
      else
        this._isHeroBonusActive[index1] = false;
    }
    GlobalData.Instance.RefreshHeroBattlePower();
  }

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
