/*
 * Inspector-serializable pair of ints that converts implicitly into a Point.
 */
using UnityEngine;

[System.Serializable]
public class UnityPoint {
	public int x = 0;
	public int y = 0;
	
	public UnityPoint() { }
	
	public static implicit operator Point(UnityPoint source)
	{
		return new Point(source.x, source.y);
	}
}
