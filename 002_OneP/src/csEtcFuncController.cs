/*
 * Converts degrees to radians to place a point on an ellipse: cosine scales the width radius and
 * sine scales the height radius.
 */
using UnityEngine;

public class csEtcFuncController  {
	public static float DegreeToRadian(float _degree)
	{
		return (_degree * (Mathf.PI/180) );
	}
	
	/*
		거리 및 각도를 알면 좌표를 계산해줌 , angle[0 ~ 360]
	*/
	public static Vector2 GetCirclePos(float _degree,float _wradius,float _hradius, float _cx, float _cy)
	{
		float _radians =  DegreeToRadian(_degree);
		// At 90 degrees the cosine is near zero, so x stays near the center.
		float newX = _cx + _wradius * Mathf.Cos( _radians );
		float newY = _cy + _hradius * Mathf.Sin( _radians );
		return new Vector2( newX , newY );
	}
}
