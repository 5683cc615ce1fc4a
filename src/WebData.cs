/*
 * Carries one graph's display values for a web page. The constructor copies the graph name,
 * display name and units, builds a label with the units in parentheses when there are units (for
 * example "Temperature (°C)"), and stores the value text. ShortName and Device stay unset.
 */
namespace PelneRex.ReefStatus
{
    public class WebData
    {
        public WebData()
        {
        }

        public WebData(GraphSettings graph, string valueText)
        {
            this.Name = graph.Name;
            this.DisplayName = graph.Data.DisplayName;
            this.Units = graph.Data.Units;
            if (string.IsNullOrEmpty(this.Units))
            {
                this.NameWithUnits = this.DisplayName;
            }
            else
            {
                this.NameWithUnits = this.DisplayName + " (" + this.Units + ")";
            }

            this.ValueString = valueText;
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string NameWithUnits { get; set; }

        public string Units { get; set; }

        public string ValueString { get; set; }

        public string ShortName { get; set; }

        public string Device { get; set; }
    }
}
