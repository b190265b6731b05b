/*
 * Keeps a grid of MapCell views in step with the game map's sectors. Setup runs on enable and on
 * each LocationChanged message. It creates cells until there is one per sector, then gives the
 * i-th cell the i-th sector in ascending id order. It marks the player's sector as current and
 * passes the mini-map flag on to each cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Controller;
using Model;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class Map : MessageSystem.MessagingBehaviour
{
    public RectTransform Panel;
    public MapCell CellPrefab;

    public List<MapCell> cells;
    public bool isMiniMap;

    public override void OnEnable()
    {
        base.OnEnable();
        Setup();
    }

    [MessageSystem.Subscribe]
    public void OnGameEvent(Controller.Game.Event e)
    {
        switch (e)
        {
            case Controller.Game.Event.LocationChanged:
                {
                    Setup();
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException("e", e, null);
        }
    }

    public void Setup()
    {
        if (Panel == null || CellPrefab == null) return;
        if (Model.Game.instance == null || Model.Game.instance.State == Model.Game.GameState.Init) return;
        var sectors = Controller.Game.Instance.GameModel.Map.Sectors.OrderBy(s => s.id).ToList();

        // Tops up the cell pool; cells created by earlier calls are reused.
        while (cells.Count < sectors.Count)
        {
            var cell = Instantiate(CellPrefab, Panel);
            cells.Add(cell);
        }

        for (var i = 0; i < sectors.Count; i++)
        {
            var cell = cells[i];

            var layout = cell.GetComponent<LayoutElement>();
            // Each cell's layout priority is its index in the id-sorted order, so three sectors
            // give priorities 0, 1 and 2.
            layout.layoutPriority = i; 

            cell.Setup(sectors[i], Controller.Game.Instance.Player().sector == sectors[i].id, isMiniMap);
        }
    }
}
