// Stand-in for the Facebook SDK: the game only imports Facebook.Unity and Facebook.MiniJSON, so each
// namespace holds one empty type to exist.
namespace Facebook.Unity
{
	public static class FB
	{
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
	}
}
