/*
 * Logs two checks at start: that parsing "01" gives 1, and a percentage reduction done in
 * BigInteger arithmetic.
 */
using UnityEngine;

public class csTestNumberDigit : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		string tString = "01";
		int t = int.Parse (tString);

        Debug.Log(t.ToString());

        BigInteger tTime = new BigInteger(100);

        float tEnergyConsume = 18.0f;
        float tEnergyConsumeRate = 1.0f - tEnergyConsume / 100.0f;
        BigInteger tEnergyRate = new BigInteger((int)(tEnergyConsumeRate * 100.0f));
        // Multiplying before dividing keeps the result: 100 * 82 / 100 gives 82, whereas dividing
        // 82 by 100 first would truncate to 0.
        tTime = tTime * tEnergyRate / new BigInteger(100);

        Debug.Log(tEnergyConsumeRate + "  " + tTime.ToString());
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
