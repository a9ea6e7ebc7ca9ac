/*
 * Turns a ship blueprint into a live object: it instantiates the "Ship" prefab from Resources and
 * creates each module under it at its grid offset. It then raises the whole object so the lowest
 * renderer bottom sits at the requested height, and calls Build on its CompositeBuilder.
 * CreateShip also stores the blueprint and offset on a ShipIdentifier. The start-effect variant
 * returns the bare object and hands the offset back through an out parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipAssembler {
	public static ShipIdentifier CreateShip(ShipBlueprint shipBlueprint, Vector3 position) {
		var shipCompositeBuilder = CreateShipObject();
		
		List<ShipModule> modules = new List<ShipModule>();
		foreach(ShipBlueprint.ModuleBlueprint m in shipBlueprint) {
			ShipModule shipModule = m.Blueprint.CreateInGameModule(shipCompositeBuilder.transform);
			shipModule.transform.localPosition = ShipBuilderGrid.GetWorldOffset(m.Offset);
			modules.Add(shipModule);
		}

		ShipIdentifier shipIdentifier = shipCompositeBuilder.GetComponent<ShipIdentifier>();
		if (shipIdentifier == null) {
			shipIdentifier = shipCompositeBuilder.gameObject.AddComponent<ShipIdentifier>();
		}
		shipIdentifier.Blueprint = shipBlueprint;
		
		// The prefab was spawned at the origin, so this measures how far the modules reach below
		// it before final placement; z is then forced to 0.
		float offsetY = GetHeightOffset(shipCompositeBuilder.transform.position.y, modules);
		shipCompositeBuilder.transform.position = new Vector3(position.x, position.y + offsetY, 0);
		shipIdentifier.OffsetY = offsetY;
		shipCompositeBuilder.Build();
		return shipIdentifier;
	}

	public static GameObject CreateShipForStartEffect(ShipBlueprint shipBlueprint, Vector3 position, out float heightOffset) {
		var shipCompositeBuilder = CreateShipObject();
		
		List<ShipModule> modules = new List<ShipModule>();
		foreach(ShipBlueprint.ModuleBlueprint m in shipBlueprint) {
			ShipModule shipModule = m.Blueprint.CreateInGameModule(shipCompositeBuilder.transform);
			shipModule.transform.localPosition = ShipBuilderGrid.GetWorldOffset(m.Offset);
			modules.Add(shipModule);
		}

		heightOffset = GetHeightOffset(shipCompositeBuilder.transform.position.y, modules);
		shipCompositeBuilder.transform.position = new Vector3(position.x, position.y + heightOffset, 0);
		shipCompositeBuilder.Build();
		return shipCompositeBuilder.gameObject;
	}

	/// <summary>
	/// Starting from objectY keeps the result non-negative. With objectY 0 and a lowest bound of
	/// -1.5 it returns 1.5; if nothing reaches below objectY it returns 0. A module without its own
	/// renderer contributes every child renderer instead.
	/// </summary>
	public static float GetHeightOffset(float objectY, List<ShipModule> modules) {
		float minHeight = objectY;
		foreach(ShipModule module in modules) {
			if (module.renderer == null) {
				Component[] renderers = module.GetComponentsInChildren(typeof(Renderer));
				foreach (Renderer r in renderers) {
					minHeight = Mathf.Min(minHeight, r.bounds.min.y);
				}
			}
			else {
				minHeight = Mathf.Min(minHeight, module.renderer.bounds.min.y);
			}
		}
		return objectY - minHeight;
	}
    
	private static CompositeBuilder CreateShipObject() {
		var compositePrefab = Resources.Load("Ship");
		var gameObject = GameObject.Instantiate(compositePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		return gameObject.GetComponent(typeof(CompositeBuilder)) as CompositeBuilder;
	}
}
