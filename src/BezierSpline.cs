using UnityEngine;

/// <summary>
/// A chain of cubic curves through local-space control points: curve i uses points 3i to 3i+3,
/// so points holds 3 * CurveCount + 1 entries. Points returned are in world space.
/// </summary>
public class BezierSpline : MonoBehaviour {

	public Vector3[] points;

	[SerializeField]
	private bool loop;

	// Samples per curve used to measure arc length.
	const int LENGTH_STEPS = 20;

	/// <summary>
	/// A looped spline ends where it starts; turning the loop on moves the last point onto the
	/// first.
	/// </summary>
	public bool Loop {
		get { return loop; }
		set {
			loop = value;
			if (value) {
				points[points.Length - 1] = points[0];
			}
		}
	}

	public int CurveCount {
		get { return (points.Length - 1) / 3; }
	}

	/// <summary>
	/// t runs over the whole spline, each curve taking an equal share; it is clamped to 0..1.
	/// </summary>
	public Vector3 GetPoint (float t) {
		int i = FirstPointIndex(ref t);
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}

	public Vector3 GetVelocity (float t) {
		int i = FirstPointIndex(ref t);
		return transform.TransformPoint(
			Bezier.GetFirstDerivative(points[i], points[i + 1], points[i + 2], points[i + 3], t)
			) - transform.position;
	}

	public Vector3 GetDirection (float t) {
		return GetVelocity(t).normalized;
	}

	/// <summary>
	/// Turns a spline-wide t into the first point index of its curve and the t within that curve.
	/// </summary>
	int FirstPointIndex (ref float t) {
		int i;
		if (t >= 1f) {
			t = 1f;
			i = points.Length - 4;
		}
		else {
			t = Mathf.Clamp01(t) * CurveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return i;
	}

	/// <summary>
	/// The point at the given fraction (0..1) of the spline's arc length, so equal steps give
	/// evenly spaced points even where the curve speeds up. The length is measured over
	/// LENGTH_STEPS straight pieces per curve.
	/// </summary>
	public Vector3 GetPointByDistance (float distance) {
		int steps = CurveCount * LENGTH_STEPS;
		float[] lengths = new float[steps + 1];
		Vector3 prev = GetPoint(0f);
		for (int i = 1; i <= steps; ++i) {
			Vector3 point = GetPoint((float)i / steps);
			lengths[i] = lengths[i - 1] + Vector3.Distance(prev, point);
			prev = point;
		}

		float target = Mathf.Clamp01(distance) * lengths[steps];
		for (int i = 1; i <= steps; ++i) {
			if (lengths[i] >= target) {
				float piece = lengths[i] - lengths[i - 1];
				float f = piece > 0f ? (target - lengths[i - 1]) / piece : 0f;
				return GetPoint((i - 1 + f) / steps);
			}
		}
		return GetPoint(1f);
	}
}
