/*
 * Integer grid coordinate held as a value type, with equality on both components, vector
 * arithmetic, and conversion from Unity vectors by truncating their x and y. GetOffset maps each
 * of the eight snap directions to a unit step, so adding it to a point gives the neighbouring
 * cell.
 */
using System;
using UnityEngine;

public struct Point {
	public int x;
	public int y;
	
	public Point(int x, int y) {
		this.x = x;
		this.y = y;
	}

	public Point(Point point)
	{
		this.x = point.x;
		this.y = point.y;
	}

	/// <summary>
	/// The cast truncates toward zero, so (2.7, -1.2) becomes (2, -1).
	/// </summary>
	public Point(Vector2 position)
	{
		this.x = (int)position.x;
		this.y = (int)position.y;
	}

	/// <summary>
	/// Same truncation as the Vector2 form; z is dropped.
	/// </summary>
	public Point(Vector3 position)
	{
		this.x = (int)position.x;
		this.y = (int)position.y;
	}

	public static Point zero {
		get {
			return new Point(0, 0);
		}
	}

	public override bool Equals (object obj)
	{
		return this == (Point)obj;
	}

	/// <summary>
	/// Hashes only x; points equal under == share x, so equal points still share a hash.
	/// </summary>
	public override int GetHashCode ()
	{
		return x.GetHashCode();
	}
	
	public override string ToString ()
	{
		return "(" + this.x + ", "+ this.y + ")";
	}

	public static Point GetOffset(SnapDirection direction)
	{
		switch (direction)
		{
			case SnapDirection.Right:
				return new Point(1, 0);
			case SnapDirection.TopRight:
				return new Point(1, 1);
			case SnapDirection.Top:
				return new Point(0, 1);
			case SnapDirection.TopLeft:
				return new Point(-1, 1);
			case SnapDirection.Left:
				return new Point(-1, 0);
			case SnapDirection.BottomLeft:
				return new Point(-1, -1);
			case SnapDirection.Bottom:
				return new Point(0, -1);
			case SnapDirection.BottomRight:
				return new Point(1, -1);
		}
		throw new ArgumentException("Invalid enum value");
	}
	
	public static bool operator == (Point lhs, Point rhs) {
		return (lhs.x == rhs.x && lhs.y == rhs.y);
	}

	public static bool operator != (Point lhs, Point rhs) {
		return !(lhs == rhs);
	}
	
	public static Point operator + (Point lhs, Point rhs) {
		return new Point(lhs.x + rhs.x, lhs.y + rhs.y);
	}

	public static Point operator - (Point lhs, Point rhs) {
		return new Point(lhs.x - rhs.x, lhs.y - rhs.y);
	}

	public static Point operator * (Point lhs, int scalar) {
		return new Point(lhs.x * scalar, lhs.y * scalar);
	}

	public static Point operator * (int scalar, Point rhs) {
		return new Point(rhs.x * scalar, rhs.y * scalar);
	}

	/// <summary>
	/// Integer division truncates toward zero, so (-3, 5) / 2 gives (-1, 2); a zero scalar throws
	/// DivideByZeroException.
	/// </summary>
	public static Point operator /(Point lhs, int scalar) {
		return new Point(lhs.x / scalar, lhs.y / scalar);
	}
}
