/*
 * Returns Unity's SystemInfo.deviceUniqueIdentifier as the device ID.
 */
using UnityEngine;

public static class DeviceIDManager {
	public static string GetDevideID() {
		string deviceId = string.Empty;

		deviceId = SystemInfo.deviceUniqueIdentifier;
		
		return deviceId;
	}
}
