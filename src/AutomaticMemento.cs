/*
 * Applies stored mementos to its own GameObject once, on Awake.
 */
using UnityEngine;

[AddComponentMenu("Persistency/Memento/Automatic Memento")]
public class AutomaticMemento : MonoBehaviour {
		
	void Awake () {
		MementoManager.ApplyMementosToObject(this.gameObject);
	}
	
}
