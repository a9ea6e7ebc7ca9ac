/*
 * Linear undo/redo stack of blueprints in which activeIndex marks the current entry; Do appends
 * and drops any redo tail, while Undo and Redo only move the index.
 */
using System.Collections.Generic;

public class ShipBuilderHistory {

	private List<ShipBlueprint> history;
	private int activeIndex;
	
	public ShipBuilderHistory(ShipBlueprint startShip) : this() {
		Do (startShip);
	}
	
	public ShipBuilderHistory() {
		history = new List<ShipBlueprint>();
		activeIndex = -1;
	}
	
	/// <summary>
	/// Needs a non-empty history; after Clear or the parameterless constructor, activeIndex is -1.
	/// </summary>
	public ShipBlueprint CurrentBlueprint {
		get { return history[activeIndex]; }
	}
	
	public int UndoCount {
		get { return activeIndex; }
	}

	public int RedoCount {
		get { return history.Count - activeIndex - 1; }
	}

	public int ActiveIndex {
		get { return activeIndex; }
	}
	
	/// <summary>
	/// With [A, B, C] and active index 1 after one Undo, Do(D) removes C, giving [A, B, D] with
	/// active index 2.
	/// </summary>
	public void Do(ShipBlueprint ship) {
		if (RedoCount > 0) {
			history.RemoveRange(activeIndex + 1, RedoCount);
		}
		
		history.Add(ship);
		activeIndex = history.Count - 1;
	}
	
	public void Undo() {
		if (activeIndex > 0) {
			--activeIndex;
		}
	}
	
	public void Redo() {
		if (RedoCount > 0) {
			++activeIndex;
		}
	}
	
	public void UndoAll() {
		activeIndex = 0;
	}
	
	public void RedoAll() {
		activeIndex += RedoCount;
	}
	
	public void Clear() {
		history.Clear();
		activeIndex = -1;
	}
}
