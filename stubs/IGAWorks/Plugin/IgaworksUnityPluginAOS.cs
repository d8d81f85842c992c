// Stand-in for the IGAWorks Android plugin (AdBrix analytics, LiveOps popups): every call does nothing.
public static class IgaworksUnityPluginAOS
{
	public static void InitPlugin()
	{
	}

	public static class Common
	{
		public static void startApplication()
		{
		}

		public static void startSession()
		{
		}

		public static void endSession()
		{
		}

		public static void setUserId(string userId)
		{
		}
	}

	public static class LiveOps
	{
		public static void initialize()
		{
		}

		public static void requestPopupResource()
		{
		}

		public static void resume()
		{
		}

		public static void showPopUp(string spaceKey)
		{
		}
	}

	public static class Adbrix
	{
		public static void buy(string productKey)
		{
		}

		public static void retention(string activityName)
		{
		}
	}
}
