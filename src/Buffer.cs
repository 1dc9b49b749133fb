/*
 * Times one buff from its skill row. Each update adds the frame time and removes the buff once its
 * duration is reached. When a positive period is set, each elapsed period evokes every effector
 * periodically. Removal goes through the controller, which drops the buffer and rebuilds its
 * active effector set.
 */
using UnityEngine;
using System.Collections.Generic;

public class Buffer
{
	private BufferController _bufferController;

	private List<BuffEffector> _effectorList = new List<BuffEffector>();

	private float _duration;
	private float _timeSinceStart;

	private float _periodInterval;
	private float _timeSinceLast;

	public List<BuffEffector> effectorList
	{
		get
		{
			return _effectorList;
		}
	}

	public Buffer(int id, BufferController controller)
	{
		_timeSinceLast = 0;
		_timeSinceStart = 0;
		// Lasts and evokes as its skill row says, as a skill's team buffer does.
		ConfigLoader.Skill skillTemplate = ConfigLoader.GetSkill(id);
		_duration = (float)skillTemplate.duaration;
		_periodInterval = (float)skillTemplate.period;

		_bufferController = controller;
	}

	public void OnApply()
	{
		
	}

	public void OnUpdate()
	{
		_timeSinceStart += Time.deltaTime;
		// The end check runs before the period check, so a buffer removed in this frame can still
		// evoke once during the same update.
		CheckIfEnd ();
		
		if(_periodInterval > 0)
		{
			_timeSinceLast += Time.deltaTime;
			
			CheckIfEvoke();
		}
	}

	private void CheckIfEvoke()
	{
		if (_timeSinceLast >= _periodInterval)
		{
			// Subtracting the period instead of zeroing keeps the leftover time. With a period of
			// 1 and 1.3 s elapsed, 0.3 s already counts toward the next evoke.
			_timeSinceLast -= _periodInterval;
			
			OnEvoke (GlobalEnum.BuffEvokeOccasion.Periodic);
		} 
	}

	private void CheckIfEnd()
	{
		if (_timeSinceStart >= _duration)
		{
			OnRemove();
		}
	}

	public void OnEvoke(GlobalEnum.BuffEvokeOccasion occasion)
	{
		for (int i= 0; i<_effectorList.Count; i++)
		{
			_effectorList[i].OnEvoke(occasion);
		}
	}

	public void OnRemove()
	{
		_bufferController.RemoveBuffer (this);
	}
}
