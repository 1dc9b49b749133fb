/*
 * Scrolls the main texture of the first material from global time and the speed set in the
 * inspector, and puts the original offset back when the object is destroyed.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour
{
	public Vector2 scrollSpeed;

	private Material _material;

	private Vector2 _originalOffset;
	private Vector2 _offset;

	void Awake()
	{
		_material = transform.GetComponent <Renderer> ().materials[0];

		_originalOffset = _material.GetTextureOffset ("_MainTex");
	}

	void Update ()
	{
		// Repeat keeps each offset in the range 0 to 1. For example, time 7 at speed 0.3 gives
		// 2.1, which becomes 0.1.
		_offset.x = Mathf.Repeat (Time.time * scrollSpeed.x, 1f);
		_offset.y = Mathf.Repeat (Time.time * scrollSpeed.y, 1f);
				
		_material.SetTextureOffset ("_MainTex", _offset);
	}

	void OnDestroy()
	{
		// The offset read in Awake is restored here.
		_material.SetTextureOffset ("_MainTex", _originalOffset);
	}
}
