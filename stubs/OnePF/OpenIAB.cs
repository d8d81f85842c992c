// Stand-in for OnePF OpenIAB billing: the game only imports the namespace, so it holds one empty type
// (nothing can be bought through it).
namespace OnePF
{
	public static class OpenIAB
	{
	}
}
