namespace NorvoRia.Data_Objects
{
	/// <summary>
	/// Name of a device as driver type, driver version and serial number, written
	/// "DDD.NN.SSSS" (e.g. "090.01.0001").
	/// </summary>
	public class DeviceName
	{
		private readonly ushort driverTypeId;
		private readonly ushort driverVersion;
		private readonly uint serialNumber;

		public DeviceName(ushort driverTypeId, ushort driverVersion, uint serialNumber)
		{
			this.driverTypeId = driverTypeId;
			this.driverVersion = driverVersion;
			this.serialNumber = serialNumber;
		}

		public override string ToString()
		{
			return driverTypeId.ToString("D3") + "." + driverVersion.ToString("D2") + "." + serialNumber.ToString("D4");
		}
	}
}
