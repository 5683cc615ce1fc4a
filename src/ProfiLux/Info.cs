/*
 * What the controller tells of itself: software, model, serial number, bus address, alarm state,
 * reminders and expansion cards, with the time they were read.
 */
using System;
using System.Collections.ObjectModel;

namespace PelneRex.ReefStatus.ProfiLux
{
    /// <summary>
    /// The parameterless constructor starts with empty collections, not null, so callers can add
    /// cards and reminders at once. The full constructor keeps the collections it is given by
    /// reference, not copies.
    /// </summary>
    public class Info
    {
        public Info()
        {
            ExpansionCards = new Collection<ExpansionCard>();
            Reminders = new Collection<Reminder>();
        }

        public Info(int version, DateTime softwareDate, ProductId productId, int serial, CurrentState state, int address, DateTime lastUpdate, Collection<ExpansionCard> expansionCards, Collection<Reminder> reminders)
        {
            SoftwareVersion = version;
            SoftwareDate = softwareDate;
            ProductId = productId;
            SerialNumber = serial;
            Alarm = state;
            DeviceAddress = address;
            LastUpdate = lastUpdate;
            // Formatted once here with the current culture's default date and time pattern.
            // Setting LastUpdate later does not change it, and the parameterless constructor
            // leaves it null.
            LastUpdateString = lastUpdate.ToString();
            ExpansionCards = expansionCards;
            Reminders = reminders;
        }

        public int SoftwareVersion { get; set; }

        public DateTime SoftwareDate { get; set; }

        public ProductId ProductId { get; set; }

        /// <summary>
        /// Maps ProductId to a Language text. Unknown, and any number cast into the enum that
        /// matches none of the three models, falls to the "Unknown" text.
        /// </summary>
        public string Model
        {
            get
            {
                switch (ProductId)
                {
                    case ProductId.ProfiLuxII:
                        return Language.GetString("ProfiLux II");
                    case ProductId.ProfiLuxPlusII:
                        return Language.GetString("ProfiLux Plus II");
                    case ProductId.ProfiLuxPlusIIEx:
                        return Language.GetString("ProfiLux Plus II Ex");
                    default:
                        return Language.GetString("Unknown");
                }
            }
        }

        public int SerialNumber { get; set; }

        public int DeviceAddress { get; set; }

        public CurrentState Alarm { get; set; }

        public DateTime LastUpdate { get; set; }

        public string LastUpdateString { get; set; }

        public Collection<ExpansionCard> ExpansionCards { get; set; }

        public Collection<Reminder> Reminders { get; set; }
    }

    /// <summary>
    /// Holds one expansion slot's type, version and valve type as plain numbers, without decoding
    /// them.
    /// </summary>
    public class ExpansionCard
    {
        public ExpansionCard()
        {
        }

        public ExpansionCard(int type, int version, int valveType)
        {
            Type = type;
            Version = version;
            ValveType = valveType;
        }

        public int Type { get; set; }

        public int Version { get; set; }

        public int ValveType { get; set; }
    }
}
