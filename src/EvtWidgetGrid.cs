using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its buttons out in rows from its position: each item ItemWidth by ItemHeight, ItemSpacing
/// apart, as many to a row as its width holds.
/// </summary>
public class EvtWidgetGrid : EvtWidget
{
    public List<EvtButton> Items = new List<EvtButton>();
    public float ItemWidth;
    public float ItemHeight;
    public float ItemSpacing;

    public override void Draw()
    {
        int columns = Mathf.Max(1, Mathf.FloorToInt((width + ItemSpacing) / (ItemWidth + ItemSpacing)));
        for (int i = 0; i < Items.Count; i++)
        {
            Items[i].position = new Rect(
                x + (i % columns) * (ItemWidth + ItemSpacing),
                y + (i / columns) * (ItemHeight + ItemSpacing),
                ItemWidth,
                ItemHeight);
        }
        foreach (EvtButton item in Items.ToArray())
        {
            if (item.enabled)
            {
                item.Draw();
            }
        }
    }
}
