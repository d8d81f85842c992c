/// @file Common.cs
/// @brief 공용 코드.
/// 프로젝트 내에서 사용되는 공용 코드입니다.
///
/// @version v1.0 / 2013-06-14

/// @addtogroup Common
/// @{

//------------------------------------------------[Enum Definitions]------------------------------------------------
/** @brief SpFlag.
		SpFlag를 나타냅니다. */
public enum SpFlag
{
	/// <summary>
	/// None is the default value zero, so a new instance has no flag set.
	/// </summary>
	None,
	JustCreated,
	MarkedForDestruction,
}

//------------------------------------------------[Interface Definitions]------------------------------------------------
/** @brief IRegisteredComponent.
	 IRegisteredComponent를 나타냅니다. */
public interface IRegisteredComponent
{
	/// <summary>
	/// Returns the base type used to group registered components, not necessarily the type of the
	/// object itself.
	/// </summary>
	System.Type GetRegisteredComponentBaseClassType ();
}

//------------------------------------------------[Interface Definitions]------------------------------------------------
/** @brief ISingletonMonoBehaviour.
	ISingletonMonoBehaviour를 나타냅니다. */
internal interface ISingletonMonoBehaviour
{
	/// <summary>
	/// Lets a caller check whether this instance is the designated singleton object before using
	/// it.
	/// </summary>
	bool isSingletonObject{ get; }
}

//------------------------------------------------[Interface Definitions]------------------------------------------------
/** @brief csSolrofenResult.
	 csSolrofenResult를 나타냅니다. */
public interface csSolrofenResult
{
	/// <summary>
	/// Result data as key and value pairs; the values are untyped, so readers must cast them.
	/// </summary>
	System.Collections.Generic.IDictionary<string, object> ResultDictionary { get; }
}

/// @} // Common
