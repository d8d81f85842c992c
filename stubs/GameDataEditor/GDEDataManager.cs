// Stand-in for Game Data Editor: the game only imports the namespace, so it holds one empty type.
namespace GameDataEditor
{
	public static class GDEDataManager
	{
	}
}
