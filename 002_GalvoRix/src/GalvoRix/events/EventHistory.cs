/*
 * Plain data record of one camera temperature event: the readings, emissivity, fever range bounds
 * and unit choices, with no logic of its own.
 */
using System;

namespace GalvoRix.events
{
    class EventHistory
    {
        public int CamIdx { get; set; }
        public DateTime EventDateTime { get; set; }
        public bool UseDeviceMaxValue { get; set; }
        public bool UseCUnit { get; set; }
        public decimal FeverRangeMin { get; set; }
        public decimal FeverRangeHigh { get; set; }
        public double CurrentTemp { get; set; }
        public double MaxTemp { get; set; }
        public double Emissivity { get; set; }
    }
}
