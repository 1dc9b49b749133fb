using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles dragging heroes between the starting slots and the owned-hero list, and keeps
/// _startHeroIds in step with the models.
/// </summary>
public class UIHeroSelectDragListener : MonoBehaviour {

	public static UIHeroSelectDragListener Instance { get; private set; }

	private Camera _uiCamera;
	private Camera _mainSceneCamera;
	private Camera _heroCamera;

	private Vector3 _inputPos;
	private Collider2D[] _hit;

	private Transform _targetHero;
	private bool _isDragging = false;


	// Whether the dragging hero is out or inside the scroll view
	private bool _isOut = false;


	/// <summary>
	/// Index 0 is the leader slot; a value of 0 or less marks an empty slot.
	/// </summary>
	private int[] _startHeroIds = new int[5];


	private Transform _startHeroRoot;
	private Transform _availableHeroRoot;
	private ScrollRect _availableHeroScrollRect;


	private Transform _overlapStartHeroSlot;
	private Transform _overlapPanel;


	private int _startHeroIndex;
	private int _targetHeroId;


	// Is the dragging implemented on a panel in available heroes?
	// If so, the dragging hero should/may be assigned as a hero in StartHero
	// If it's in a StartHero, it should be put back to its slot
	private bool _isDraggingToStartHero;


	// Heroes are sorted by their quality
	private List<ConfigLoader.Hero> _heroList;


	// As the starting hero dummies may be invisible, mouse listening won't function
	// We have to wait a while unitl the available heroes go back and make the invisible dummies float
	private bool _isListening;

	private bool _doWait = true;

	public void SetDoWait(bool isActive) {
		_doWait = isActive;
	}


	private Transform _draggingHero;
	private Transform _startHeroDummyForDraggingHero;


	public void SaveStartHeroes() {
		GlobalData.Instance.SetStartHeroes(_startHeroIds);
	}


	/// <summary>
	/// Only slot 0 counts as the leader.
	/// </summary>
	public bool HasLeader() {
		return _startHeroIds[0] > 0;
	}


	private Transform _bg;
	private Transform _targetInfo;


	private void Awake() {
		Instance = this;

		_uiCamera = UIFgController.Instance.transform.Find("Camera").GetComponent<Camera>();
		_mainSceneCamera = UIModelController.Instance.GetMainSceneCamera();
		_heroCamera = UIModelController.Instance.GetHeroCamera();


		_startHeroRoot = transform.Find("Start");
		_availableHeroRoot = transform.Find("Available/List");
		
		_availableHeroScrollRect = transform.Find("Available").GetComponent<ScrollRect>();
		
		
		_heroList = new List<ConfigLoader.Hero>(ConfigLoader.GetHeroes());
		// Sorts by quality, highest first; child i of the available list shows _heroList[i], so
		// this order must match InitiateAvailableHeroes.
		_heroList.Sort((ConfigLoader.Hero h1, ConfigLoader.Hero h2) => (h2.quality.CompareTo(h1.quality)));
		
		
		AttachButtons();
		InitiateAvailableHeroes();
	}


	private void OnEnable() {
		_startHeroIds = GlobalData.Instance.GetStartHeroes();


		RefreshAvailableHeroes();

		// _doWait is consumed once: turning it off skips the 1.1 s delay only for the next enable.
		if (_doWait) {
			_isListening = false;
			StartCoroutine(WaitAndStartListen());
		}
		else {
			_doWait = true;
			ResetStartHeroInfo();
			_isListening = true;
			InitiateStartHeroes();
		}
	}



	public void SetListening(bool isActive) {
		_isListening = isActive;

		// May be invisible
		if (!isActive) {
			Reset();
		}
	}


	private IEnumerator WaitAndStartListen() {
		ResetStartHeroInfo();

		// The 1.1 s delay has to cover the time the models take to move back, or the start slots
		// would be placed while their dummies are still invisible.
		yield return new WaitForSeconds(1.1f);

		_isListening = true;

		InitiateStartHeroes();
	}

	private void AttachButtons() {
		for (int i = 0; i < _availableHeroRoot.childCount; i++) {
			// Copies the loop index so that each listener keeps its own value instead of sharing
			// the loop variable.
			int index = i;
			_availableHeroRoot.GetChild(i).GetComponent<Button>().onClick.AddListener(delegate { OnAvailableHeroClick(index); });
		}

		for (int i = 0; i < _startHeroRoot.childCount; i++) {
			int index = i;
			_startHeroRoot.GetChild(i).Find("Button").GetComponent<Button>().onClick.AddListener(delegate { OnStartHeroClick(index); });
		}
	}


	private void Update() {
		if (!_isListening) {
			return;
		}


		if (Input.GetMouseButtonDown(0)) {
			_inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);

			_targetHero = TryGetTargetHeroAt(_inputPos);

			if (_targetHero != null) {
				if (_isDraggingToStartHero) {
					// Get the corresponding hero id of the dummy
					_targetHeroId = _heroList[GlobalMethods.GetIdByPanelName(_targetHero.name) - 1].id;
				}
				else {
					_targetHeroId = _startHeroIds[GlobalMethods.GetIdByPanelName(_targetHero.name) - 1];
				}


				// Dragging only begins on a slot that holds a hero; an empty start slot (id 0)
				// stays a plain click.
				if (_targetHeroId > 0) {
					_isDragging = true;
					_isOut = false;
				}
			}
		}

		if (Input.GetMouseButtonUp(0)) {
			if (_targetHero == null) {
				return;
			}


			_inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);

			// In any case, the hero will be back to its slot
			UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.FallOnGround);


			if (_isDraggingToStartHero) {
				_overlapStartHeroSlot = CheckOverStartHeroAt(_inputPos);

				if (_overlapStartHeroSlot != null) {
					// If dragged to StartHero, make it a starting hero (and the selected starting hero will be back to available heroes)
					_startHeroIndex = GlobalMethods.GetIdByPanelName(_overlapStartHeroSlot.name) - 1;

					SetStartHero(_startHeroIndex, _targetHeroId);


					RefreshAvailableHeroes();
				}
				else {
					Reset();

					RefreshAvailableHeroes();
				}
			}
			// Dragged from a starting hero
			else {
				_overlapPanel = CheckOverlapTypeAt(_inputPos);


				if (_overlapPanel != null) {
					if (_overlapPanel.tag == "AvailableHero" || _overlapPanel.tag == "AvailableHeroBg") {
						// Only assigned heroes will get here, they will be switched with the touched available hero

						// The index where the dragged starting hero is at
						_startHeroIndex = GlobalMethods.GetIdByPanelName(_targetHero.name) - 1;

						// Prevent setting all start heroes at null
						if (_startHeroIndex > 0) {
							// The starting slot will be set at null
							SetStartHero(_startHeroIndex, 0);

							RefreshAvailableHeroes();
						}
						else {
							_startHeroDummyForDraggingHero.GetComponent<UIMainHeroDummy>().AttachHero(_draggingHero);

							UIControllerHero.Instance.ShowNoLeaderWarning();
						}
					}
					else {
						// Two heroes should switch

						// This is the index where the dragging target hero at
						_startHeroIndex = GlobalMethods.GetIdByPanelName(_overlapPanel.name) - 1;

						// Moves the hero from the drop slot into the dragged slot first, then puts
						// the dragged hero into the drop slot; if the order were reversed, the
						// drop slot's id would already be overwritten.
						SetStartHero(GlobalMethods.GetIdByPanelName(_targetHero.name) - 1, _startHeroIds[_startHeroIndex]);

						SetStartHero(_startHeroIndex, _targetHeroId);
					}
				}
				else if (_isOut) {
					// Dropped over nothing, so the model goes back to the dummy it was detached
					// from.
					_startHeroDummyForDraggingHero.GetComponent<UIMainHeroDummy>().AttachHero(_draggingHero);
				}
			}


			Reset();
		}



		if (_isDragging) {
			_inputPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);

			if (!_isOut) {
				// The model is only taken from the pool once the pointer leaves the hero's own
				// panel, so a simple tap never moves a model.
				if (CheckIfOutAt(_inputPos)) {
					_isOut = true;

					// From the pool of the Campus
					_draggingHero = UIModelController.Instance.GetHeroFromPool(_targetHeroId - 1);



					if (_isDraggingToStartHero) {
						_draggingHero.GetComponent<UIHeroModelController>().SetToWalk();

						_targetHero.gameObject.SetActive(false);
					}



					else {
						_startHeroDummyForDraggingHero = UIModelController.Instance.GetHeroDummy(GlobalMethods.GetIdByPanelName(_targetHero.name) - 1);
						// Detaches the model so the dummy's LateUpdate stops pinning it while it
						// is being dragged.
						_startHeroDummyForDraggingHero.GetComponent<UIMainHeroDummy>().AttachHero(null);
					}


					// Adding 100 on z puts the model 100 units in front of the hero camera.
					_draggingHero.position = _heroCamera.ScreenToWorldPoint(Input.mousePosition + new Vector3(0f, 0f, 100f));


					// Disable the scrollRect when dragging to draw a starting hero
					if (_isDraggingToStartHero) {
						// Stops the list from scrolling while a hero is being pulled out of it.
						_availableHeroScrollRect.enabled = false;
					}
				}
			}
			else {
				_draggingHero.position = _heroCamera.ScreenToWorldPoint(Input.mousePosition + new Vector3(0f, 0f, 100f));
			}
		}
	}

	private void Reset() {
		_targetHero = null;
		_isDragging = false;
		_isOut = false;


		// Turns scrolling back on in every case, including when no drag took place.
		_availableHeroScrollRect.enabled = true;
	}

	#region CheckOverlap

	// Return the target hero where there is a hero
	private Transform TryGetTargetHeroAt(Vector3 inputPos) {
		_hit = Physics2D.OverlapPointAll(inputPos);

		if (_hit.Length > 0) {
			for (int i = 0; i < _hit.Length; i++) {
				// The first matching collider decides the drag direction, which Update reads
				// straight after this call.
				if (_hit[i].tag == "AvailableHero") {
					_isDraggingToStartHero = true;

					return _hit[i].transform;
				}
				else if (_hit[i].tag == "StartHero") {
					_isDraggingToStartHero = false;

					return _hit[i].transform;
				}
			}
		}

		return null;
	}


	// If the dragging hero is out of his own panel
	private bool CheckIfOutAt(Vector3 inputPos) {
		_hit = Physics2D.OverlapPointAll(inputPos);

		if (_hit.Length > 0) {
			for (int i = 0; i < _hit.Length; i++) {
				if (_isDraggingToStartHero) {
					// When dragging from the list, the hero only counts as out once no list or
					// list-background collider is under the pointer.
					if (_hit[i].tag == "AvailableHero" || _hit[i].tag == "AvailableHeroBg") {
						// If he's dragging out a hero from AvailableHero, cast to StartHero requires
						// He should be always in the AnvailableHero zone
						// Turning a hero back to StartHero will be dealt in OnMouseUp
						return false;
					}
				}
				else {
					if (_hit[i].transform == _targetHero) {
						return false;
					}
				}
			}
		}

		return true;
	}

	// Casting to a starting hero
	private Transform CheckOverStartHeroAt(Vector3 inputPos) {
		_hit = Physics2D.OverlapPointAll(inputPos);

		if (_hit.Length > 0) {
			for (int i = 0; i < _hit.Length; i++) {
				if (_hit[i].tag == "StartHero") {
					return _hit[i].transform;
				}
			}
		}

		return null;
	}

	// Only for the available heroes
	// After this, dragging a starting hero to the available panel is possible.
	private Transform CheckOverlapTypeAt(Vector3 inputPos) {
		_bg = null;

		_hit = Physics2D.OverlapPointAll(inputPos);

		if (_hit.Length > 0) {
			for (int i = 0; i < _hit.Length; i++) {
				// Any collider other than the background wins; the background is returned only if
				// nothing else was hit.
				if (_hit[i].tag != "AvailableHeroBg") {
					return _hit[i].transform;
				}
				else {
					_bg = _hit[i].transform;
				}
			}
		}


		return (_bg != null) ? _bg : null;
	}
	#endregion


	#region StartHeroes
	// This method initiate StartHeroes and display them at target positions
	// This will also change the position of the camera as well as the start heroes
	// After that, their presentation is related to Update() of UIModelController, which will always make the heroes head to the targets
	private void InitiateStartHeroes() {
		for (int i = 0; i < _startHeroRoot.childCount; i++) {
			// Places each UI start slot on screen over its model dummy in the main scene.
			_startHeroRoot.GetChild(i).position = _uiCamera.ScreenToWorldPoint(_mainSceneCamera.WorldToScreenPoint(UIModelController.Instance.GetHeroDummy(i).position));
		}


		// Call this method anyway
		RefreshStartHeroInfo();
	}
	#endregion

	#region AvailableHeroes
	// Since we've sorted the _heroList, we can just initiate the mesh and attach the correct corner scripts
	private void InitiateAvailableHeroes() {
		for (int i = 0; i < _availableHeroRoot.childCount; i++) {
			// List children beyond the configured hero count are left empty.
			if (i >= ConfigLoader.GetHeroAmount()) {
				continue;
			}
			_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().AttachTargetHero(UIModelController.Instance.GetHeroFromPool(_heroList[i].id - 1));
			_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().SetInfo(_heroList[i].id);

			// _heroList[i] index should be equal to the index of the hero model from the pool in UIModelController
		}
	}
	private void RefreshAvailableHeroes() {
		// It's always [name]_[index + 1]
		for (int i = 0; i < _availableHeroRoot.childCount; i++) {
			// Prevent out of bound
			if (i >= ConfigLoader.GetHeroAmount()) {
				_availableHeroRoot.GetChild(i).gameObject.SetActive(false);
				continue;
			}


			// Shows owned heroes only; unowned ones are hidden along with their models.
			if (GlobalData.Instance.GetHeroState(_heroList[i].id).Level >= 0) {
				// Prevent from disabling those who are already activated
				_availableHeroRoot.GetChild(i).gameObject.SetActive(true);


				// Can't forget
				_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().RefreshBattlePower();

				// And the upgrading mark
				_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().SetLevelUpMark(GlobalData.Instance.GetHeroFragment(_heroList[i].id) >= ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_heroList[i].id).Level, ConfigLoader.GetHero(_heroList[i].id).quality));
			}
			else {
				_availableHeroRoot.GetChild(i).gameObject.SetActive(false);
				_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().ForceSetHeroVisible(false);
			}
		}


		// Then check the starting heroes
		for (int i = 0; i < _startHeroIds.Length; i++) {
			if (_startHeroIds[i] > 0) {
				// Get the corresponding index of the starting hero in the available hero list
				_availableHeroRoot.GetChild(_heroList.IndexOf(ConfigLoader.GetHero(_startHeroIds[i]))).gameObject.SetActive(false);
			}
		}


		// Set them at stand
		for (int i = 0; i < _availableHeroRoot.childCount; i++) {
			if (_availableHeroRoot.GetChild(i).gameObject.activeInHierarchy) {
				_availableHeroRoot.GetChild(i).GetComponent<UIHeroHeroDummy>().SetTargetHeroStand();
			}
		}
	}

	#endregion

	#region HelperMethods
	private void SetStartHero(int index, int id) {
		_startHeroIds[index]= id;

		// Keeps the models in step with the ids; RefreshStartHeroInfo then redraws the labels.
		UIModelController.Instance.AttachStartHero(index, id);

		RefreshStartHeroInfo();
	}


	private void RefreshStartHeroInfo() {
		// Set their infomations
		for (int i = 0; i < _startHeroRoot.childCount; i++) {
			_targetInfo = _startHeroRoot.GetChild(i).GetChild(0);


			// An id of 0 or less hides the slot's info panel.
			if (_startHeroIds[i] <= 0) {
				// Closed position
				_targetInfo.gameObject.SetActive(false);
			}

			else {
				_targetInfo.gameObject.SetActive(true);


				// Fill infomations

				_targetInfo.Find("Name").GetComponent<Text>().text = GlobalMethods.GetHeroNameByQuality(_startHeroIds[i]);
				_targetInfo.Find("ClassIcon").GetComponent<Image>().sprite = IconCenter.Instance.classIcons[ConfigLoader.GetHero(_startHeroIds[i]).heroClass];
				_targetInfo.Find("BattlePower").GetComponent<Text>().text = GlobalData.Instance.GetHeroState(_startHeroIds[i]).BattlePower.ToString();
				_targetInfo.Find("LevelUpMark").gameObject.SetActive(GlobalData.Instance.GetHeroFragment(_startHeroIds[i]) >= ConfigLoader.GetUpgradeReq(GlobalData.Instance.GetHeroState(_startHeroIds[i]).Level, ConfigLoader.GetHero(_startHeroIds[i]).quality));
			}
		}
	}

	private void ResetStartHeroInfo() {
		for (int i = 0; i < _startHeroRoot.childCount; i++) {
			_startHeroRoot.GetChild(i).GetChild(0).gameObject.SetActive(false);
		}
	}
	#endregion

	#region Event
	public void OnAvailableHeroClick(int index) {
		Reset();

		// Take index in account
		GlobalData.Instance.SetSelectedHeroId(_heroList[index].id);
		GlobalData.Instance.SetIsStartHeroSelected(false);

		UIFgController.Instance.ClosePanel("Hero");
		UIController.Instance.OpenPanel("HeroInfo");

		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIOpen);
	}


	public void OnStartHeroClick(int index) {
		// This behavior should be reset
		if (_isOut) {
			// A click can arrive at the end of a drag that detached the model; setting the same id
			// again reattaches it.
			SetStartHero(index, _startHeroIds[index]);
		}

		Reset();

		GlobalData.Instance.SetSelectedHeroId(_startHeroIds[index]);
		GlobalData.Instance.SetIsStartHeroSelected(true);


		UIFgController.Instance.ClosePanel("Hero");
		UIController.Instance.OpenPanel("HeroInfo");

		UISoundController.Instance.PlaySFX(GlobalEnum.UISFX.UIOpen);
	}
	#endregion
}
