using UnityEngine;
using System.Collections.Generic;

public class BufferController : MonoBehaviour
{
	private List<Buffer> _bufferList = new List<Buffer>();
	
	private BuffEffector _targetEffector;

	private Dictionary<BuffEffector, GlobalEnum.BuffEffectType> _activeEffectorList = new Dictionary<BuffEffector, GlobalEnum.BuffEffectType>();

	/// <summary>
	/// Walked from the last buffer, since RemoveBuffer shrinks the list during this loop and the
	/// buffers before a removed one keep their index.
	/// </summary>
	void FixedUpdate()
	{
		for (int i = _bufferList.Count - 1; i >= 0; i--)
		{
			_bufferList[i].OnUpdate();
		}
	}

	private void RefreshActiveEffector()
	{
		// Rebuilt from the buffers still held, so a removed buffer's effectors are no longer active.
		_activeEffectorList.Clear();
		for (int j = 0; j < _bufferList.Count; j++) 
		{
			for (int i = 0; i < _bufferList[j].effectorList.Count; i++)
			{
				_targetEffector = _bufferList[j].effectorList[i];
				
				if (!_activeEffectorList.ContainsKey(_targetEffector))
				{
					_activeEffectorList.Add(_targetEffector, _targetEffector.effectType);
				}
			}
		}
		
		ApplyActiveEffector ();
	}

	private void ApplyActiveEffector()
	{

	}

	public bool CheckIfActive(BuffEffector effector)
	{
		return _activeEffectorList.ContainsKey (effector);
	}

	public void AddBuffer(int id)
	{
		_bufferList.Add (new Buffer (id, this));
		RefreshActiveEffector ();
	}

	public void RemoveBuffer(Buffer b)
	{
		if (_bufferList.Contains (b))
		{
			_bufferList.Remove(b);
		}
		
		RefreshActiveEffector ();
	}
}
