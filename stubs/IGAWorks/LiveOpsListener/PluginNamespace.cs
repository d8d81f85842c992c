// Stand-in for the IGAWorks plugin namespace IgaworksUnityPluginAOS, imported by IgawLiveOpsPopupUnityEventListener.cs.
namespace IgaworksUnityPluginAOS
{
	static class PluginNamespace
	{
	}
}
