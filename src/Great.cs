using UnityEngine;

public class Great : MonoBehaviour {

	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator> ();

		// The event sits at the clip's end so GreatEnd runs once the first clip finishes.
		AnimationEvent evt = new AnimationEvent ();
		evt.time = animator.runtimeAnimatorController.animationClips [0].length;
		evt.functionName = "GreatEnd";
		// Each Start adds another event to the shared clip, so later instances can receive
		// GreatEnd more than once.
		animator.runtimeAnimatorController.animationClips [0].AddEvent (evt);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void GreatEnd() {
		gameObject.SetActive (false);
	}
}
