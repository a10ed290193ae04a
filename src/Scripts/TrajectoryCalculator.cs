/*
 * Each frame computes the launch angle, in radians, that reaches a point xDist across and yDist up
 * at the given velocity, taking the high or low arc according to loft.
 */
using UnityEngine;

public class TrajectoryCalculator : MonoBehaviour {
	public float xDist;
	public float yDist;
	public float velocity;
	public float angle;
	public bool loft = true;


	void Update () {
		angle = CalculateAngle(xDist, yDist, velocity, loft);
	}
	public float CalculateAngle(float xDist, float yDist, float velocity, bool loft) { 
		// calculating gravity  for quadratic equation
		float gravity = -Physics.gravity.y;
		//quadratic equation
		float root = Mathf.Pow (velocity, 4) - gravity * (gravity * Mathf.Pow (xDist, 2) + 2 * yDist * Mathf.Pow (velocity, 2));
		// calculating the angle of the cannon
		float calculation1 = (Mathf.Pow (velocity, 2) + Mathf.Sqrt (root)) / (gravity * xDist);
		// A negative root means no real solution at this speed, so Sqrt returns NaN.
		float calculation2 = (Mathf.Pow (velocity, 2) - Mathf.Sqrt (root)) / (gravity * xDist);
		print (calculation1);
		print (calculation2);

		float angle1 = Mathf.Atan (calculation1);
		float angle2 = Mathf.Atan (calculation2);
		float angle;

		// Atan is increasing, so the larger angle is the steeper, lofted arc.
		if (loft) {
			angle = Mathf.Max(angle1, angle2);
		}else{
			angle = Mathf.Min(angle1, angle2);
		}

		return angle;
	}

}
