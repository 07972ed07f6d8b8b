/*
 * Orders RageSpline components by their GameObject names, using string.CompareTo, which is
 * culture-sensitive.
 */
using System.Collections.Generic;

public class RagesplineByNameComparer : IComparer<RageSpline>
{
	public int Compare(RageSpline x, RageSpline y)
	{
		return x.gameObject.name.CompareTo(y.gameObject.name);
	}
}
