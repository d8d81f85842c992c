// Stand-in for Stan's Assets' shared types: the singleton accessor and the result of a native call.
namespace SA.Common.Pattern
{
	public class Singleton<T> where T : class, new()
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
					instance = new T();
				return instance;
			}
		}
	}
}

namespace SA.Common.Models
{
	public class Result
	{
		public readonly bool IsSucceeded;

		public Result(bool isSucceeded)
		{
			IsSucceeded = isSucceeded;
		}
	}
}
