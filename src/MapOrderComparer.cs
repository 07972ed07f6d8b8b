/*
 * Orders maps ascending by the per-mode order field chosen at construction; MapManager sorts each
 * presenter list with one instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MapOrderComparer : IComparer<Map>
{
	public MapOrderCompareType type;
	public enum MapOrderCompareType
	{
		arena,
		trails,
		goal,
		rain
	}
	public MapOrderComparer(MapOrderCompareType type)
	{
		this.type = type;
	}
	/// <summary>
	/// An unmatched type returns 0, treating all maps as equal. List.Sort is unstable, so maps with
	/// equal order values keep no guaranteed relative order.
	/// </summary>
	int IComparer<Map>.Compare(Map x, Map y)
	{
		switch (type)
		{
			case MapOrderCompareType.arena:
				return (x.arenaOrder.CompareTo(y.arenaOrder));
			case MapOrderCompareType.trails:
				return (x.trailsOrder.CompareTo(y.trailsOrder));
			case MapOrderCompareType.rain:
				return (x.rainOrder.CompareTo(y.rainOrder));
			case MapOrderCompareType.goal:
				return (x.goalOrder.CompareTo(y.goalOrder));
		}
		return 0;
	}
}
