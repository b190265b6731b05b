using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model
{
    /// <summary>
    /// A grid of sectors numbered row by row, all Open at the start.
    /// </summary>
    public class Map
    {
        public int width;
        public int height;
        public List<Sector> Sectors = new List<Sector>();

        public Map(int width, int height)
        {
            this.width = width;
            this.height = height;
            for (var y = 0; y < height; y++)
            {
                for (var x = 0; x < width; x++)
                {
                    Sectors.Add(new Sector { id = y * width + x, x = x, y = y, state = Sector.State.Open });
                }
            }
        }

        /// <summary>
        /// The id of any sector, whatever its state.
        /// </summary>
        public int RandomSector()
        {
            return LocalUtils.RandomElement(Sectors).id;
        }

        /// <summary>
        /// The neighbours inside the grid, as their exits lie from position 0 to 1: west, the
        /// vertical one (down from even rows, up from odd rows), east.
        /// </summary>
        public List<Sector> ConnectedSectors(Sector sector)
        {
            var connected = new List<Sector>();
            if (sector.x > 0)
            {
                connected.Add(Sectors[sector.id - 1]);
            }

            var vertical = sector.y % 2 == 0 ? sector.y + 1 : sector.y - 1;
            if (vertical < height)
            {
                connected.Add(Sectors[sector.id + (vertical - sector.y) * width]);
            }

            if (sector.x < width - 1)
            {
                connected.Add(Sectors[sector.id + 1]);
            }

            return connected;
        }

        public void CloseWarningSectors()
        {
            Sectors.Where(s => s.state == Sector.State.Warning).ToList().ForEach(s => s.state = Sector.State.Closed);
        }

        /// <summary>
        /// Warns that many random Open sectors, always leaving one Open.
        /// </summary>
        public void SetWarningForSectors(int count)
        {
            var open = Sectors.Where(s => s.state == Sector.State.Open).Shuffle().ToList();
            open.Take(Math.Min(count, open.Count - 1)).ToList().ForEach(s => s.state = Sector.State.Warning);
        }

        public void PrintAllMaps()
        {
            for (var y = 0; y < height; y++)
            {
                Debug.Log(string.Join(" ", Sectors.Where(s => s.y == y).Select(s => s.state.ToString())));
            }
        }
    }
}
