/*
 * Attribute holding fixed, read-only min and max bounds for a float range field.
 */
using UnityEngine;


// Define our Custom Attribute
public class MinMaxSliderAttribute : PropertyAttribute
{
	public readonly float min;
	public readonly float max;
	
	public MinMaxSliderAttribute(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}
