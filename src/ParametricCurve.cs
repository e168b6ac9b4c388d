/*
 * Base type for curves sampled through GetPoint(t), with each subclass giving the shape.
 */
using UnityEngine;

public abstract class ParametricCurve {
	
	public abstract Vector3 GetPoint(float t);

}
