/*
 * Fires Animator triggers on this hero model's first child, using a stand trigger named after the
 * hero's configured animation type, followed by Walk when walking.
 */
using UnityEngine;

public class UIHeroModelController : MonoBehaviour {

	/// <summary>
	/// Must be set through SetId before either trigger method, because it selects the hero config.
	/// </summary>
	public int Id { get; private set; }

	public void SetId(int id) {
		Id = id;
	}

	public void SetToWalk() {
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Stand_" + ConfigLoader.GetHero(Id).animType);

		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Walk");
	}

	public void SetToStand() {
		transform.GetChild(0).GetComponent<Animator>().SetTrigger("Stand_" + ConfigLoader.GetHero(Id).animType);
	}
}
