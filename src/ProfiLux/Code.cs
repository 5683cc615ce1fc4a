/*
 * The codes of the controller's data items, as Protocol reads and writes them. Each block keeps
 * the spacing that Protocol's comments describe: probe slots 20 codes apart, reminders 12 apart
 * with their eight text codes inside the block, measurements 4 apart, L port types 3 apart, dosing
 * pump parameter blocks 3 apart, S port types and states in ranges of 16 and 8.
 */
namespace PelneRex.ReefStatus.ProfiLux
{
    public enum Code
    {
        // Device info
        SOFTWAREVERSION = 1,
        PRODUCTID = 2,
        SERIALNUMBER = 3,
        ISALARM = 4,
        SOFTWAREDATE = 5,
        ADDRESS = 6,

        // Three expansion card slots in each range
        EXPANSIONCARDTYPE = 10,
        EXPANSIONCARDVERSION = 13,
        EXPANSIONVALVETYPE = 16,

        // Four reminders of 12 codes each: the day count, then eight text codes
        REMINDERFIRST = 100,
        REMINDERTEXT = 101,

        // Eight probe slots of 20 codes each
        SENSORTYPE = 200,
        SENSORCALIBRATIONOFFSET = 201,
        SENSORGROUPTYPE = 202,
        SENSORSAMPLERTYPE = 203,
        SENSORSAMPLERSOURCETYPE = 204,
        SENSORALARMENABLE = 205,
        SENSORNOMINALVALUE = 206,
        SENSORALARMDEVIATION = 207,

        // One measurement per probe slot, 4 codes apart
        MEASUREMENT_TOTAL = 400,

        // Level sensors
        LEVEL0STATE = 440,
        LEVEL1STATE = 441,
        LEVEL2STATE = 442,
        LEVEL_ACTSTATE1 = 443,
        LEVEL_ACTSTATE2 = 444,

        // S ports: types and states of the first 16 and the next 8
        SPORTTYPEPART1 = 500,
        SPORTTYPEPART2 = 516,
        SPORTBASESTATE1 = 530,
        SPORTBASESTATE2 = 546,

        // Dosing pump parameter blocks of 3 codes each
        SPORTDOSING320PARA1 = 600,
        SPORTDOSING320PARA3 = 602,

        // L ports: types 3 codes apart, then one state each
        LPORTTYPE = 620,
        LPORTBASESTATE = 650,

        // Stored data records
        MEASUREMENT_SAMPLESOURCEMASK = 700,
        MEASUREMENT_LASTSAMPLETIME = 701,
        MEASUREMENT_LASTSAMPLEDATE = 702,
        MEASUREMENT_NEWDATACOUNT = 703,
        MEASUREMENT_SAMPLEPERIOD = 704,
        MEASUREMENT_GETDATARECORD = 705,
        MEASUREMENT_INCREADDATAPOINTER = 706,

        // Display, view, faceplate keys and storms
        GETDISPLAYLINE1 = 800,
        GETDISPLAYLINE2 = 801,
        PROFILUXVIEW = 802,
        SENDKEY = 803,
        THUNDERSTORM_MANUSTART = 804,
    }
}
