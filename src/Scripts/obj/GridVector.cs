/*
 * Integer x and y pair used as a grid coordinate.
 */
using UnityEngine;



public struct GridVector{
	public int x;
	public int y;
	
	public GridVector(int _x, int _y)
	{
		x = _x;
		y = _y;
	}
}
