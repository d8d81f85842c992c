// Stand-in for the Google Play Games plugin: the game only imports the namespace, so it holds one empty type.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
	}
}
