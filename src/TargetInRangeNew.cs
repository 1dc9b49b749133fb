using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scales a mesh trigger to the search range and sends every target inside it, with no angle filter
/// or per-amount selection.
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class TargetInRangeNew : MonoBehaviour 
{

	/***********************Variables**********************/

	/// <summary>
	/// 在找到目标之后是否要将该脚本对应的碰撞关闭
	/// 可用于多次询问SKC 
	/// </summary>
	public bool doNotCloseAfterTargetSent;

	/// <summary>
	/// 已发送目标
	/// </summary>
	private bool _hasTargetSent = false;

	/// <summary>
	/// 绑定的SKC
	/// </summary>
	private SkillController _skillController;

	/// <summary>
	/// 绑定的碰撞体
	/// </summary>
	private MeshCollider _collider;

	/// <summary>
	/// 技能相关参数
	/// </summary>
	private float[] _searchPara;

	/// <summary>
	/// 技能最大目标量
	/// </summary>
	private int _amount;

	/// <summary>
	/// 已经被触发器进入过的目标
	/// 在SKC中存储的血量是副本
	/// 当血量发生变化时会触发事件
	/// 此处即可进行统一判定
	/// </summary>
	private List<GameObject> _targetList = new List<GameObject>();



	/***************************Functions*******************************/

	/// <summary>
	/// 初始化 绑定SKC
	/// </summary>
	private void Awake()
	{
		// Relies on the same two-level parent layout as TargetInRange to find the SkillController.
		_skillController = transform.parent.parent.GetComponent<SkillController>();
	}

	/// <summary>
	/// 初始化，读取SKC传来的技能参数
	/// </summary>
	void Start () 
	{
		GetSkillPara();
	}

	/// <summary>
	/// 激活脚本时重置状态
	/// 包含各类Attack_Effect等的使用
	/// </summary>
	private void OnEnable()
	{
		// Reactivation clears old targets and allows one fresh send, which is what lets the object
		// be reused for repeated searches.
		if(_targetList.Count > 0)
		{
			_targetList.Clear();
		}
		_hasTargetSent = false;
	}

	/// <summary>
	/// 从绑定的SKC读取参数
	/// </summary>
	public void GetSkillPara()
	{
		_searchPara = _skillController.GetSearchPara();
		_collider = gameObject.GetComponent<MeshCollider>();
		// X and Z scale set the search range; the fixed Y of 30 makes the volume tall enough to
		// catch targets regardless of height.
		transform.localScale = new Vector3(_searchPara[0],30,_searchPara[0]);
		_amount = _skillController.GetSearchTargetAmount();
		if(_amount <= 0)
		{
			_amount = 1;
		}
	}

	/// <summary>
	/// 当进入触发器时记录目标
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		//层级不是触发器所寻找的则不继续判定
		if(other.gameObject.layer != (int)_skillController.GetSearchTargetType())
		{
			return;
		}

		//记录目标
		if(!_targetList.Contains(other.transform.parent.gameObject))
		{
			_targetList.Add(other.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// 当退出触发器时删除记录
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if(other.gameObject.layer != (int)_skillController.GetSearchTargetType())
		{
			return;
		}

		if(_targetList.Contains(other.transform.parent.gameObject))
		{
			_targetList.Remove(other.transform.parent.gameObject);
		}
	}

	/// <summary>
	/// 取范围内目标List发送给SKC
	/// 放在LateUpdate里是为了确保能读到Enter函数内的数据
	/// </summary>
	private void LateUpdate () 
	{
		// Guarantees a single send per activation, even when the object is kept active after
		// sending.
		if(_hasTargetSent)
		{
			return;
		}

		if(_targetList.Count > 0)
		{
			SendTargetToSkillController();
		}
	}

	/// <summary>
	/// 发送目标至SKC
	/// </summary>
	private void SendTargetToSkillController()
	{
		_hasTargetSent = true;
		//此时_targetList存储的一定都是符合条件的
		//直接发送即可
		_skillController.OnTargetGet(_targetList,this);
		
		//在SKC要求该目标搜索范围不参加之后判断是否保留搜索范围
		if(!doNotCloseAfterTargetSent)
		{
			gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// 将存储的目标表传递出去并撤除对应搜索脚本
    /// </summary>
    /// <returns>存储的目标表</returns>
	public List<GameObject> GetTargetList()
    {
        // Deactivating here triggers OnEnable's clear on the next activation, not now, so the
        // returned list stays filled.
        gameObject.SetActive(false);
        return _targetList;
    }
}
