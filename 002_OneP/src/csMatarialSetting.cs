using UnityEngine;

/// <summary>
/// A material left on the field (by junk broken without a robot); a scavenger robot or a tap takes it
/// into storage.
/// </summary>
public class csMatarialSetting : MonoBehaviour
{
	public string mMatKey = string.Empty;
	public int mCount = 1;

	public void ButtonActionGetItem()
	{
		csGameInfoController.GetGameInfoController().AddMaterialInfo(mMatKey, mCount);
		csJunkController.GetJunkController().RemoveMaterial(this.gameObject);
		Destroy(this.gameObject);
	}
}
