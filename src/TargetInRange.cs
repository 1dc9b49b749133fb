using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collects enemies that enter a sphere trigger, filters them by a cone around the caster's facing,
/// picks up to the skill's target amount and hands them to the skill controller once, then
/// deactivates itself.
/// </summary>
public class TargetInRange : MonoBehaviour {

	/******************************Variables*******************/
	//The reference to the skill controller on the skill GameObject
	private SkillController _skillController;
	//The collider used to search target
	private SphereCollider _collider;
	//SearchParameters can be get internal and need not to be set through outer function
	//The params are 0:Range 1:AngleRange
	private float[] _searchPara;
	//The amount of targets
	private int _amount;
	//The position vector of object to the center
	private Vector3 _deltaPosition;

	//The object and distance dictionary of target list
	private Dictionary<GameObject, float> _targetList = new Dictionary<GameObject, float>();
	//The list to record the result in GetResultTargetList()
	private List<GameObject> _resultList = new List<GameObject>();
	//The key list of _targetList
	private List<GameObject> _keys;
	//The list used to find shortest or longest or random
	private List<GameObject> _tempList = new List<GameObject>();
	//The front direction of caster
	private Vector3 _forwardDirection;
	//The y value of angle in caster
	private float _casterModelAngle;
	//Temp value for goto each step in getting target and record data
	private GameObject _temp;
	/*******************Functions*******************/

	//Get the reference of skill controller
	private void Awake() {
		// Assumes this object sits two levels below the SkillController in the hierarchy; any
		// other nesting leaves the reference null.
		_skillController = transform.parent.parent.GetComponent<SkillController> ();
	}

	//Get the search parameters of skill
	//Outer class need to call GetSkillPara to refresh the params
	private void Start () {
		GetSkillPara();
	}

	public void GetSkillPara()
	{
		_searchPara = _skillController.GetSearchPara ();
		_collider = gameObject.GetComponent<SphereCollider> ();
		// The sphere radius is the search range, index 0 of the search parameters.
		_collider.radius = _searchPara [0];
		_amount = _skillController.GetSearchTargetAmount();
		// A non-positive amount is treated as one target, so selection never returns an empty
		// choice for a valid list.
		if (_amount <= 0) {
			_amount = 1;
		}
	}

	//Record target when it is in range
	private void OnTriggerEnter(Collider other){
		if (other.gameObject.layer != (int)_skillController.GetSearchTargetType()) {
			return;
		}
		// The stored key is the parent object, so several colliders of one enemy count as one
		// target.
		if (!_targetList.ContainsKey (other.transform.parent.gameObject)) {
			// This distance is only provisional; PrepareTargetList recomputes it before any
			// selection uses it.
			_targetList.Add(other.transform.parent.gameObject,
			                                        Vector3.Distance(other.transform.position,transform.position));
		}
	}

	//Record target when it is out of range
	private void OnTriggerExit(Collider other){
		if (other.gameObject.layer != (int)_skillController.GetSearchTargetType()) {
			return;
		}
		if (_targetList.ContainsKey (other.transform.parent.gameObject)) {
			_targetList.Remove(other.transform.parent.gameObject);
		}
	}

	//LateUpdate is used to send target to skill controller at the even of every frame
	//Becuase Trigger function could be slow sometimes
	void LateUpdate () {
		// Nothing is sent until at least one target is recorded, so the search object stays active
		// while empty.
		if (_targetList.Count > 0) {
			SendTargetToSkillController ();
		}
	}

	//Prepare and then sned the target list to skill controller
	private void SendTargetToSkillController()
	{
		PrepareTargetList ();
		// If every recorded target falls outside the angle, the list is kept and the search
		// retries next frame.
		if (_tempList.Count == 0) {
			return;
		}
		//Send the target to skill controller
		_skillController.OnTargetGet (GetResultTargetList ());
		// Clearing before deactivation means a re-enabled search starts without stale targets.
		_targetList.Clear ();
		//Close the search range to make sure target is only get in one frame
		gameObject.SetActive (false);
	}

	//Test each target in list to find result
	private void PrepareTargetList()
	{
		// Keys are copied because the loop writes distances back into the dictionary while
		// iterating.
		_keys = new List<GameObject> (_targetList.Keys);
		_tempList.Clear ();
		//Get the searching direction
		_forwardDirection = GetForwardDirection ();
		for (int i = 0; i < _keys.Count; i++) {
			//If param = -1,it means we need not test the angle
			if(_searchPara[1] != -1.0f){
				_deltaPosition = _keys[i].transform.position - transform.position;
				// The parameter is a half-angle: a value of 45 accepts targets up to 45 degrees
				// either side, a 90 degree cone.
				if(Vector3.Angle(_forwardDirection,_deltaPosition) <= _searchPara[1]){
					_tempList.Add(_keys[i]);
					_targetList[_keys[i]] = Vector3.Distance(transform.position,_keys[i].transform.position);
				}
			}else{
				_tempList.Add(_keys[i]);
				_targetList[_keys[i]] = Vector3.Distance(transform.position,_keys[i].transform.position);
			}
		}
	}

	//Get the forward direction of caster
	private Vector3 GetForwardDirection()
	{
		// Facing comes from the y rotation of the first child of the caster, not from the caster
		// transform itself.
		_casterModelAngle = _skillController.transform.parent.GetChild (0).localEulerAngles.y;
		// Converts yaw to a flat direction: 0 degrees gives (0,0,1), 90 degrees gives (1,0,0).
		return new Vector3 (Mathf.Sin(_casterModelAngle*Mathf.PI/180.0f),0,Mathf.Cos(_casterModelAngle*Mathf.PI/180.0f));
	}

	//Choose the suitable way to get result list
	private List<GameObject> GetResultTargetList()
	{
		_temp = null;
		_resultList.Clear ();
		//Get the result by _skillController.GetTargetSelectType()
		switch (_skillController.GetSearchTargetSelectType ()) {
		case GlobalEnum.TargetSelectType.Random:
			return GetRandomTargetList();
		case GlobalEnum.TargetSelectType.Nearest:
			return GetNearestTargetList();
		case GlobalEnum.TargetSelectType.Farthest:
			return GetFarthestTargetList();
		case GlobalEnum.TargetSelectType.All:
			// Unlike the other modes this returns every target in range, ignoring both the cone
			// filter and the amount.
			return new List<GameObject>(_targetList.Keys);
		default:
			return GetNearestTargetList();
		}
	}

	//Random Get:get the target randomly
	private List<GameObject> GetRandomTargetList()
	{
		// When there are no more candidates than the amount, the filtered list itself is returned
		// without picking.
		if (_tempList.Count <= _amount) {
			return _tempList;
		}
		for (int i = 0; i < _amount; i++) {
			// Removing each pick from _tempList prevents the same target being drawn twice.
			_temp = _tempList[Random.Range(0,_tempList.Count)];
			//After get it,record and delete it
			_resultList.Add(_temp);
			_tempList.Remove(_temp);
		}
		return _resultList;
	}

	//Get the target in nearest distance
	private List<GameObject> GetNearestTargetList()
	{
		if (_tempList.Count <= _amount) {
			return _tempList;
		}
		// Keeps a running set of _amount entries and tracks in _temp the farthest one in it, which
		// is the entry replaced when a nearer candidate appears.
		for (int i = 0; i < _tempList.Count; i++) {
			//If the num of result is not more than _amount
			//Record the first data and than check
			//Notice:Every time this section will work,because it does not meet with the ending condition
			if(_resultList.Count<_amount){
				_resultList.Add(_tempList[i]);
				if(_temp == null){
					_temp = _tempList[i];
				}else{
					// Once the set is full, a candidate nearer than _temp swaps it out and the
					// farthest remaining entry becomes the new _temp.
					if(_targetList[_temp] < _targetList[_tempList[i]]) {
						_temp = _tempList[i];
						//GoTo check the other element to avoideing missing
						for(int j=0;j<_resultList.Count;j++){
							//If this element is already in result list
							//Check to if we should change the master element
							if(_targetList[_resultList[j]] > _targetList[_temp]) {
								_temp = _resultList[j];
							}
						}
					}
				}
			}else{
				//Check every data to make sure we get the small distance data to record
				if(_targetList[_temp] > _targetList[_tempList[i]]) {
					//Find out the new one,we should remove the old data
					_resultList.Remove(_temp);
					//Pre-check the next data after removing old result
					_temp = _tempList[i];
					//We should GoTo the result list to find out who should be the change master
					for(int j=0;j<_resultList.Count;j++){
						if(_targetList[_resultList[j]] > _targetList[_temp]) {
							_temp = _resultList[j];
						}
					}
					_resultList.Add(_tempList[i]);
				}
			}
		}
		return _resultList;
	}

	//Get the target in farthest distance
	private List<GameObject> GetFarthestTargetList()
	{
		if (_tempList.Count <= _amount) {
			return _tempList;
		}
		// Mirror of the nearest search: _temp tracks the nearest entry in the set, replaced when a
		// farther candidate appears.
		for (int i = 0; i < _tempList.Count; i++) {
			//If the num of result is not more than _amount
			//Record the first data and than check
			//Notice:Every time this section will work,because it does not meet with the ending condition
			if(_resultList.Count<_amount){
				_resultList.Add(_tempList[i]);
				if(_temp == null){
					_temp = _tempList[i];
				}else{
					if(_targetList[_temp] > _targetList[_tempList[i]]) {
						_temp = _tempList[i];
						//GoTo check the other element to avoideing missing
						for(int j=0;j<_resultList.Count;j++){
							//If this element is already in result list
							//Check to if we should change the master element
							if(_targetList[_temp] > _targetList[_resultList[j]]) {
								_temp = _resultList[j];
							}
						}
					}
				}
			}else{
				//Check every data to make sure we get the large distance data to record
				if(_targetList[_temp] < _targetList[_tempList[i]]) {
					//Find out the new one,we should remove the old data
					_resultList.Remove(_temp);
					//Pre-check the next data after removing old result
					_temp = _tempList[i];
					//We should GoTo the result list to find out who should be the change master
					for(int j=0;j<_resultList.Count;j++){
						if(_targetList[_temp] > _targetList[_resultList[j]]) {
							_temp = _resultList[j];
						}
					}
					_resultList.Add(_tempList[i]);
				}
			}
		}
		return _resultList;
	}
}
