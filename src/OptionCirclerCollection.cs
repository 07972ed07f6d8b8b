using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The rule modifier spinners of one mode's options page.
/// </summary>
public class OptionCirclerCollection : MonoBehaviour {

	public List<OptionCircler> circlers = new List<OptionCircler>();
}
