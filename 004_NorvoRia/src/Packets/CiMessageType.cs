namespace NorvoRia.Packets {

  /// <summary>
  /// Message types of the control interface; requests and replies share one numbering.
  /// </summary>
  public enum CiMessageType : ushort {
    EmptyMessage = 0,

    GetOnlineDevices = 1,
    StartMobilityMonitoringCommunication = 2,
    StopMobilityMonitoringCommunication = 3,
    GetTinyMeshPacketPath = 4,
    ReadServerConfiguration = 5,
    WriteServerConfiguration = 6,
    ReinitializeServerConfiguration = 7,
    GetServerVersion = 8,
    TestDBConnectionString = 9,

    OnlineDevicesResponse = 0x81,
    TinyMeshPathResponse = 0x84,
    ReadServerConfigurationResponse = 0x85,
    WriteServerConfigurationResponse = 0x86,
    ReinitializeServerConfigurationResponse = 0x87,
    ServerVersionResponse = 0x88,
    TestDBConnectionStringResponse = 0x89,

    IrregularPeriodicReportNotification = 0x100
  }

  public enum ClientToServerMessageType : ushort {
    GetOnlineDevices = CiMessageType.GetOnlineDevices,
    StartMobilityMonitoringCommunication = CiMessageType.StartMobilityMonitoringCommunication,
    StopMobilityMonitoringCommunication = CiMessageType.StopMobilityMonitoringCommunication,
    GetTinyMeshPacketPath = CiMessageType.GetTinyMeshPacketPath,
    ReadServerConfiguration = CiMessageType.ReadServerConfiguration,
    WriteServerConfiguration = CiMessageType.WriteServerConfiguration,
    ReinitializeServerConfiguration = CiMessageType.ReinitializeServerConfiguration,
    GetServerVersion = CiMessageType.GetServerVersion,
    TestDBConnectionString = CiMessageType.TestDBConnectionString
  }

  public enum ServerToClientMessageType : ushort {
    IrregularPeriodicReportNotification = CiMessageType.IrregularPeriodicReportNotification
  }

  public enum CiErrorCode : byte {
    NoError = 0,
    UnknownMessageType = 1,
    InvalidArguments = 2,
    DeviceNotFound = 3
  }

}
