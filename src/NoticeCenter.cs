/*
 * Shows or hides a mark on main-menu buttons for each notice type. Awake sizes both arrays from
 * the NoticeType name count, finds every mark by hierarchy path and hides them all. Start then
 * runs both checks once, and the Check methods decide on or off through SetNoticeOn and
 * SetNoticeOff.
 */
using UnityEngine;
using System;

public class NoticeCenter : MonoBehaviour {
    // For Singleton
    public static NoticeCenter Instance { get; private set; }

    /// <summary>
    /// Indexed by (int)NoticeType, so this relies on the enum values running 0, 1, 2 with no gaps.
    /// </summary>
    private bool[] _hasNotices;
    private GameObject[] _noticeMarks;

    private TimeSpan _lastFreePackTS;
    private TimeSpan _nowTS;
    private TimeSpan _freePackCDTS;
    #region Unity Methods
    void Awake() {
        // For Singleton
        Instance = this;

        _hasNotices = new bool[Enum.GetNames(typeof(GlobalEnum.NoticeType)).Length];
        _noticeMarks = new GameObject[_hasNotices.Length];
        AttachNoticeMark(GlobalEnum.NoticeType.Hero);
        AttachNoticeMark(GlobalEnum.NoticeType.Video);
        AttachNoticeMark(GlobalEnum.NoticeType.Milestone);

        // Every flag starts false, so hiding every mark here keeps marks and flags in agreement.
        for(int i = 0; i < _noticeMarks.Length; i++) {
            _noticeMarks[i].SetActive(false);
        }
    }

    public void AttachNoticeMark(GlobalEnum.NoticeType type) {
        switch(type) {
            case GlobalEnum.NoticeType.Hero:
                _noticeMarks[(int)type] = transform.Find("UIFgRoot/Main/Buttons/Hero/NoticeMark").gameObject;
                break;
            case GlobalEnum.NoticeType.Video:
                _noticeMarks[(int)type] = transform.Find("UIFgRoot/Main/Buttons/Video/NoticeMark").gameObject;
                break;
            case GlobalEnum.NoticeType.Milestone:
                _noticeMarks[(int)type] = transform.Find("UIFgRoot/Main/Milestone/NoticeMark").gameObject;
                break;
        }
    }

    void Start() {
        // Passing false skips the hero bonus refresh on this first check.
        CheckHeroNotice(false);
        CheckVideoNotice();
    }
    #endregion

    #region Check Methods
    public void CheckHeroNotice(bool doRefreshHeroBonus = true) {
        if (GlobalData.Instance.CheckIfHasHeroToLevelUp()) {
            SetNoticeOn(GlobalEnum.NoticeType.Hero);
        }
        else {
            SetNoticeOff(GlobalEnum.NoticeType.Hero);
        }
        if(doRefreshHeroBonus) {
            AchievementCenter.Instance.RefreshHeroBonus();
        }
    }

    public void CheckVideoNotice() {
        // Never watch video before
        if (GlobalData.Instance.GetLastFreePack() < 0) {
            SetNoticeOn(GlobalEnum.NoticeType.Video);
            return;
        }
        _lastFreePackTS = new TimeSpan(GlobalData.Instance.GetLastFreePack());
        _nowTS = new TimeSpan(DateTime.Now.Ticks);
        // The cooldown is freePackCD hours, built from the hours argument of TimeSpan.
        _freePackCDTS = new TimeSpan(GlobalData.Instance.freePackCD, 0, 0);
        // Time error, now is slower than last time
        // Maybe user is changing the date, or watching the ads video just now
        if (_nowTS <= _lastFreePackTS) {
            SetNoticeOff(GlobalEnum.NoticeType.Video);
            return;
        }
        // Reach cool down time
        if (_nowTS - _lastFreePackTS >= _freePackCDTS) {
            SetNoticeOn(GlobalEnum.NoticeType.Video);
        } 
        // Free Pack is still cooling down.
        else {
            SetNoticeOff(GlobalEnum.NoticeType.Video);
        }
    }
    #endregion

    #region Public Methods
    public void SetNoticeOn(GlobalEnum.NoticeType type) {
        // The flag guards the SetActive call so repeated calls with the same state do nothing.
        if(!_hasNotices[(int)type]) {
            _hasNotices[(int)type] = true;
            _noticeMarks[(int)type].SetActive(true);
        }
    }

    public void SetNoticeOff(GlobalEnum.NoticeType type) {
        if(_hasNotices[(int)type]) {
            _hasNotices[(int)type] = false;
            _noticeMarks[(int)type].SetActive(false);
        }
    }
    #endregion
}
