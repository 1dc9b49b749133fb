/*
 * Holds one buff effect's type. An evoke returns at once when the owning controller already counts
 * this effector as active, and it does nothing else.
 */
using UnityEngine;

public class BuffEffector
{
	public GlobalEnum.BuffEffectType effectType
	{
		get;
		private set;
	}

	private BufferController _bufferController;

	public BuffEffector(int id, BufferController controller)
	{
		_bufferController = controller;
	}

	public void OnEvoke(GlobalEnum.BuffEvokeOccasion occasion)
	{
		if (_bufferController.CheckIfActive (this))
		{
			return;
		}
	}
}
