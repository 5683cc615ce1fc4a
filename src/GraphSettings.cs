namespace PelneRex.ReefStatus
{
    /// <summary>
    /// One data item's graph settings as kept in settings.dat. Colour carries Data.Colour as an ARGB
    /// value through the file, since XmlSerializer cannot store a Color.
    /// </summary>
    public class GraphSettings
    {
        public GraphSettings()
        {
            Data = new GraphProperties();
        }

        public GraphSettings(string name)
            : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        public GraphProperties Data { get; set; }

        public int Colour { get; set; }
    }
}
