using System;
using System.Collections.Generic;
using System.Windows;

namespace EoCUI.TEAnalyzer.VisController
{
    /// <summary>
    /// The minimap shape of a stats trigger: its outline on the world's X/Z plane and the level,
    /// gold and experience shown on it.
    /// </summary>
    public class PolygonData
    {
        public Guid TriggerGUID { get; set; }
        public string TriggerName { get; set; }
        public string Name { get { return TriggerName; } }
        public List<Point> Bounds { get; set; } = new List<Point>();
        public int Level { get; set; }
        public int Gold { get; set; }
        public int Exp { get; set; }
        public int ExpToNextLevel { get; set; }
        public bool HasError { get; set; }

        public bool Contains(double x, double z)
        {
            if (Bounds.Count == 0)
                return false;
            double minX = double.MaxValue, maxX = double.MinValue, minZ = double.MaxValue, maxZ = double.MinValue;
            foreach (Point p in Bounds)
            {
                minX = Math.Min(minX, p.X); maxX = Math.Max(maxX, p.X);
                minZ = Math.Min(minZ, p.Y); maxZ = Math.Max(maxZ, p.Y);
            }
            return x >= minX && x <= maxX && z >= minZ && z <= maxZ;
        }
    }
}
