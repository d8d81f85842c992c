using System;

/// <summary>
/// Server addresses and build values. The server base URL is the setting ONEP_SERVER (environment
/// variable), read on each use; http://localhost:7780 when unset.
/// </summary>
public class csStaticGameSetting
{
    public static string Valvivel_API_Server
    {
        get { return Environment.GetEnvironmentVariable("ONEP_SERVER") ?? "http://localhost:7780"; }
    }

    public static string Valvivel_VersionCheck
    {
        get { return Valvivel_API_Server + "/check/version.json"; }
    }

    public static string Valvivel_ServerCheck
    {
        get { return Valvivel_API_Server + "/check/server.json"; }
    }

    public static string APPLICATION_BUILD_DEVICE_TYPE = "A";

    public static int APPLICATION_BUILD_VERSION = 1;
}
