// Stand-in for the RenbeVik.Ads package: the game only imports the namespace, so it holds one empty type.
namespace RenbeVik.Ads
{
	public static class AdsManager
	{
	}
}
