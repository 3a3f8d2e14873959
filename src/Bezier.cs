/*
 * Samples a Bézier curve into segs+1 points with running arc lengths, then places objects along it
 * by distance travelled.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bezier : MonoBehaviour {

	public Vector3[] points;
	List<Vector3> control;
	float[] dist;
	int segs;


	public void init(List<Vector3> control, int segs) {

		this.control = control;
		this.segs = segs;

		dist = new float[segs+1];
		points = new Vector3[segs+1];

		float time = 0, step = 1.0f/segs;
		dist[0] = 0; points[0] = pointAt(0);
		for(int i=1;i<=segs;++i) {
			time += step;

			points[i] = pointAt(time);

			dist[i] = dist[i-1] + (points[i]-points[i-1]).magnitude;

		}

	}

	/// <summary>
	/// Uses de Casteljau's method on a copy of the control points: each pass interpolates
	/// neighbours by t. With three control points it takes two passes, leaving the curve point in
	/// v[0].
	/// </summary>
	Vector3 pointAt(float t) {

		List<Vector3> v = new List<Vector3>(control);

		for (int i=1; i<control.Count; ++i) {
			for (int j=0, lim=control.Count-i; j<lim; j++) {

				v[j] = v[j]*(1-t) + v[j+1]*t;
			}

		}

		return v[0];
	}

	public bool go(GameObject obj, float dist) {

		// Returns false for the last 20 units of the curve, so the binary search below never ends
		// on the final point and mid+1 stays in range. Creep treats false as having reached the
		// enemy base.
		if (dist > this.dist[segs]-20) return false;

		int l = 0, r = segs, mid;

		while (l<=r) {

			mid = (l+r)>>1;

			if (dist < this.dist[mid]) r = mid-1;
			else l = mid+1;
		}

		// After the search, r is the last index whose cumulative distance is at most dist. The
		// object is placed that far past points[r] toward points[r+1].
		mid = r;

		dist -= this.dist[mid];

		obj.transform.position = points[mid] + (points[mid+1] - points[mid]).normalized * dist;
		obj.transform.LookAt(points[mid+1]);

		return true;
	}
}
