using System.IO;

public static class SettingsScript
{
	// the custom level (number 100) in the LEVEL<n>.txt format, read by MapState.BuildNew
	public static Stream CustomMap;
}
