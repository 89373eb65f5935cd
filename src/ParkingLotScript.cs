/// <summary>
/// Parking lot states as read from ParkingLot.parkingLot_status (a bit per touched part, bit 0 the
/// centre "Cube").
/// </summary>
public static class ParkingLotScript
{
	public static class ParkingLotStatus
	{
		public const int DEFAULT = 1 << 0; // only the centre touched: parked right
		public const int START = 0;        // nothing touched
		public const int END = -1;         // never reached
	}
}
