/*
 * Plain serializable holder for date, time-zone and service-response fields, all public so a
 * serializer can fill them.
 */
namespace LanleRex {
	[System.Serializable]
	public class WorldClock {
		public string currentDateTime;
		public string utcOffset;
		public string dayOfTheWeek;
		public string timeZoneName;
		public long currentFileTime;
		public string ordinalDate;
		public string serviceResponse;
	}
}
