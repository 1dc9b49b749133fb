using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Picks party members as targets once enabled, hands them to the SkillController, then deactivates
/// itself.
/// </summary>
public class HeroMember : MonoBehaviour
{
	public GlobalEnum.HeroMemberSearchType searchType;

	private List<GameObject> _heroList = new List<GameObject>();
	private SkillController _skillController;

	private List<GameObject> _resultList = new List<GameObject>();

	private int _amount;

	private GameObject _targetHero;

	private float _tempHpProportion;
	private float _minHpProportion;

	void Awake()
	{
		_skillController = transform.parent.parent.GetComponent<SkillController>();
	}

	void Start()
	{
		GetSkillPara();
	}

	void OnEnable()
	{
		// Each enable runs a single search; the object switches itself off afterwards. OnEnable
		// comes before Start, so the amount is read here.
		GetSkillPara();
		SendTargetListToSkillController();
	}

	public void GetSkillPara()
	{
		_amount = _skillController.GetSearchTargetAmount();

		// Guarantees at least one pick.
		if(_amount <= 0) {
			_amount = 1;
		}
	}
	
	private void SendTargetListToSkillController()
	{
		_heroList = HeroLeaderController.Instance.GetHeroList();

		_skillController.OnTargetGet(GetResultList());

		gameObject.SetActive(false);
	}

	private List<GameObject> GetResultList()
	{
		_heroList = HeroLeaderController.Instance.GetHeroList();
		_resultList.Clear();

		switch (searchType)
		{
		case GlobalEnum.HeroMemberSearchType.All:
			// Returns the leader's list itself, not a copy.
			return _heroList;

		case GlobalEnum.HeroMemberSearchType.Random:
			// Picks from a copy, so removing a pick stops repeats without changing the leader's
			// list; an amount above the hero count picks every hero.
			_heroList = new List<GameObject>(_heroList);
			for (int i = 0; i < _amount && _heroList.Count > 0; i++)
			{
				_targetHero = _heroList[UnityEngine.Random.Range(0, _heroList.Count)];
				_resultList.Add(_targetHero);
				_heroList.Remove(_targetHero);
			}

			return _resultList;


		case GlobalEnum.HeroMemberSearchType.LeastHpInProportion:
			// Keeps a single entry: the first hero seeds the minimum and any lower proportion
			// replaces it. Ties keep the earlier hero.
			for (int i = 0; i < _heroList.Count; i++)
			{
				if(_resultList.Count > 0) {
					_tempHpProportion = _heroList[i].GetComponent<HeroController>().GetHpInProportion();
					if(_tempHpProportion < _minHpProportion) {
						_resultList[0] = _heroList[i];
						_minHpProportion = _tempHpProportion;
					}
				}
				else {
					_resultList.Add(_heroList[i]);
					_minHpProportion = _resultList[0].GetComponent<HeroController>().GetHpInProportion();
				}
			}
			return _resultList;
			
		default:
			return _heroList;
		}
	}
}
