/*
 * Component on a stage block prefab. It locates the block's gate controller under Entrance/Gates
 * and its Terrain root in Awake, then passes gate commands straight through to it. It also relays
 * terrain state strings to attached delegates and places a key at a random reference point on
 * key-gated stages.
 */
using UnityEngine;
using LitJson;

public class StageBlockController : MonoBehaviour
{
    private GateController                   _gateController;
    private Transform                        _terrainRoot;

    public GlobalEnum.StageType              stageType;
    public GlobalEnum.NextGateType           nextGateType;
    
    public int                               Id { get; private set; }
    
    public Transform[]                       keyRefs;
    
    public DataStructs.MonsterInfoStruct[]   monsterInfo;

    //DELEGATES
    public delegate void OnTerrainState(string state);
    /// <summary>
    /// Multicast: every delegate attached through AttachSetTerrainState receives each state string.
    /// </summary>
    private OnTerrainState                   _setTerrainState;
    //---------

    public void SetStageId(int id)
    {
        Id = id;
    }

    #region DELEGATE RELATED
    public void AttachSetTerrainState(OnTerrainState del)
    {
        _setTerrainState += del;
    }
    #endregion
    
    void Awake()
    {
        _gateController = transform.Find("Entrance/Gates").GetComponent<GateController>();
        _terrainRoot    = transform.Find("Terrain");
    }

    public void SetTerrainState(string state)
    {
        _setTerrainState(state);
    }
    
    public Vector3 GetPosForNextStage()
    {
        // The block's ExitDummy child marks where the following stage is placed.
        return transform.Find("ExitDummy").position;    
    }  
    
    public void OpenGate(int index, bool isDirectOpen=false)
    {
        // The index is passed unchanged to GateController.OpenGate, which treats it as 1-based.
        _gateController.OpenGate(index, isDirectOpen);
    }

    public void ResetGates() 
    {
        _gateController.ResetGates();
    }

	public void SetGatesByNextGateType(GlobalEnum.NextGateType type)
	{
		_gateController.SetGatesByNextGateType(type);
	}
    
    public void GenerateKey()
    {
        // Only key-gated stages spawn a key.
        if (nextGateType != GlobalEnum.NextGateType.Key)
        {
            return;
        }
        CollectableController.Instance.GenerateKeyAt(GetRandomKeyPos());
    }

    private Transform GetRandomKeyPos()
    {
        // The integer Random.Range excludes its upper bound, so any of the keyRefs can be chosen
        // and none past the end.
        return keyRefs[Random.Range(0, keyRefs.Length)];
    }
    
    private Transform GetRandomTerrain()
    {
        // Picks one Terrain child uniformly at random.
        return _terrainRoot.GetChild(Random.Range(0, _terrainRoot.childCount));
    }
}
