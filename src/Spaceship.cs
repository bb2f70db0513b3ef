/*
 * Turns the object about z so its up axis follows the move from prevPos to nextPos. Acos yields 0
 * to 180 degrees, so a rightward move flips the sign; moving right gives -90.
 */
using PriveLio.Diagnostics;
using UnityEngine;

public class Spaceship : MonoBehaviour 
{
	public void Rotate(Vector3 prevPos, Vector3 nextPos)
	{
		//look하려는 방향을 구한다.
		Vector3	srcLook = new Vector3(0.0f, 1.0f, 0.0f);

		//회전 이각도를 구한다.
		float angle = 0.0f;

		Vector3	dstLook = nextPos - prevPos;
		dstLook.Normalize();
		float cosAngle = Vector3.Dot(srcLook, dstLook);
		angle = Mathf.Acos(cosAngle) * Mathf.Rad2Deg;

		//우측아래나 좌측아래로 갈때
		if( (srcLook - dstLook).x < 0.0f )
		{
			angle *= -1.0f;
		}

		transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
	}
}
