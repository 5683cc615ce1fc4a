/*
 * Two plain property holders: GraphProperties says how a graph is shown (colour, visibility, name,
 * units, range), and Stats holds the maximum, minimum, average and standard deviation that
 * OleDataAccess.GetStats fills in.
 */
using System;
using System.Drawing;

namespace PelneRex.ReefStatus
{
    public class GraphProperties
    {
        public Color Colour
        { get; set; }
        public bool Display
        { get; set; }
        public string DisplayName
        { get; set; }
        public string Units
        { get; set; }
        public GraphRange Range
        { get; set; }
    }

    public class Stats
    {
        public double Max
        { get; set; }
        public double Min
        { get; set; }
        public double Average
        { get; set; }
        public double StdDeviation
        { get; set; }
    }
}
