/*
 * Orders UI labels alphabetically by their GameObject names, using string.CompareTo.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LabelByStringComparer : IComparer<UILabel>
{
    public int Compare(UILabel x, UILabel y)
    {
        return x.gameObject.name.CompareTo(y.gameObject.name);
    }
}
