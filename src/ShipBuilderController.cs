using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the edits of a ship builder session. Every edit pushes a new copy of the ship onto the
/// session's history, and the grid shows the history's current ship as builder modules.
/// </summary>
public class ShipBuilderController : MonoBehaviour
{
    public ShipBuilderGrid Grid;

    private ShipBuilderHistory history;
    private readonly List<GameObject> shownModules = new List<GameObject>();

    #region Session

    /// <summary>
    /// Starts the history with a copy of the blueprint and shows it on the grid.
    /// </summary>
    public void EnterShipBuilder(ShipBlueprint blueprint)
    {
        history = new ShipBuilderHistory(blueprint.Clone());
        ShowShip();
    }

    /// <summary>
    /// Removes the shown modules and returns the current blueprint.
    /// </summary>
    public ShipBlueprint ExitShipBuilder()
    {
        ClearShip();
        return history.CurrentBlueprint;
    }

    public ShipBlueprint GetCurrentBlueprint()
    {
        return history.CurrentBlueprint;
    }

    #endregion

    #region Edits

    public bool CanUndo
    {
        get { return history.UndoCount > 0; }
    }

    public bool CanRedo
    {
        get { return history.RedoCount > 0; }
    }

    public void Undo()
    {
        history.Undo();
        ShowShip();
    }

    public void Redo()
    {
        history.Redo();
        ShowShip();
    }

    /// <summary>
    /// Adds the module on a free grid cell next to the ship, if the profile has one left for it.
    /// </summary>
    public bool AddModule(ShipModuleBlueprint module, Point cell)
    {
        int half = Grid.Cells / 2;
        if (Mathf.Abs(cell.x) > half || Mathf.Abs(cell.y) > half || HasModule(cell) || !IsAttached(cell))
        {
            return false;
        }
        ShipBlueprint next = GetCurrentBlueprint().Clone();
        next.AddModule(module, cell);
        if (!Profiles.ModuleTracker.CanAfford(next))
        {
            return false;
        }
        Do(next);
        return true;
    }

    /// <summary>
    /// Removes the module on the cell; the root module stays.
    /// </summary>
    public bool RemoveModule(Point cell)
    {
        if (cell == Point.zero || !HasModule(cell))
        {
            return false;
        }
        ShipBlueprint next = null;
        foreach (ShipBlueprint.ModuleBlueprint module in GetCurrentBlueprint())
        {
            if (next == null)
            {
                next = ShipBlueprint.CreateFromScratch(module.Blueprint.Clone());
            }
            else if (module.Offset != cell)
            {
                next.AddModule(module.Blueprint, module.Offset);
            }
        }
        next.Name = GetCurrentBlueprint().Name;
        Do(next);
        return true;
    }

    public bool HasModule(Point cell)
    {
        foreach (ShipBlueprint.ModuleBlueprint module in GetCurrentBlueprint())
        {
            if (module.Offset == cell)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// How many modules of the name the ship uses, its root aside.
    /// </summary>
    public int CountOnShip(string moduleName)
    {
        int count = 0;
        foreach (ShipBlueprint.ModuleBlueprint module in GetCurrentBlueprint())
        {
            if (!module.IsRoot && module.Blueprint.Name == moduleName)
            {
                count++;
            }
        }
        return count;
    }

    private bool IsAttached(Point cell)
    {
        foreach (SnapDirection direction in System.Enum.GetValues(typeof(SnapDirection)))
        {
            if (HasModule(cell + Point.GetOffset(direction)))
            {
                return true;
            }
        }
        return false;
    }

    private void Do(ShipBlueprint next)
    {
        next.Saved = false;
        history.Do(next);
        ShowShip();
    }

    #endregion

    #region Grid display

    private void ShowShip()
    {
        ClearShip();
        foreach (ShipBlueprint.ModuleBlueprint module in GetCurrentBlueprint())
        {
            ShipModuleSB shown = module.Blueprint.CreateShipBuilderModule(Grid.transform);
            shown.transform.position = Grid.transform.position + ShipBuilderGrid.GetWorldOffset(module.Offset);
            shown.transform.rotation = module.Blueprint.OffsetRotation;
            shown.gameObject.name = module.Blueprint.Name;
            shownModules.Add(shown.gameObject);
        }
    }

    private void ClearShip()
    {
        foreach (GameObject shown in shownModules)
        {
            Destroy(shown);
        }
        shownModules.Clear();
    }

    #endregion
}
