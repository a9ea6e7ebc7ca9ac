/*
 * Copies four settings of the sibling Breakable into private fields on save and writes them back
 * on load, so its break state can be restored.
 */
using UnityEngine;

/// <summary>
/// Breakable Memento.
/// 
/// This Memento stores the break state and settings of a Breakable object.
/// </summary>

[RequireComponent(typeof(Breakable))]
[AddComponentMenu("Persistency/Memento/Breakable Memento")]
public class BreakableMemento : Memento {
	private Breakable target;
	private bool mementoNotYetCollided;
	private float mementoImpactForceThreshold;
	private Breakable.BreakableMethod mementoMethod;
	private Vector3 mementoSize;
	
	public override void Awake() {
		// RequireComponent guarantees a Breakable here, and target is set before base.Awake runs.
		target = GetComponent(typeof(Breakable)) as Breakable;
		
		base.Awake();	
	}
	
	public override void LoadMemento()
	{	
		base.LoadMemento();
				
		target.notYetCollided = this.mementoNotYetCollided;
		target.impactForceThreshold = this.mementoImpactForceThreshold;
		target.breakableMethod = this.mementoMethod;
		target.desiredSize = this.mementoSize;
	}
	
	/// <summary>
	/// The copies are taken before the base call, while loading calls the base first.
	/// </summary>
	public override void SaveMemento()
	{
		this.mementoNotYetCollided = target.notYetCollided;
		this.mementoImpactForceThreshold = target.impactForceThreshold;
		this.mementoMethod = target.breakableMethod;
		this.mementoSize = target.desiredSize;
		
		base.SaveMemento();
	}
}
