using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using I2.Loc;
using DynamicTextForUnity;

// Small helpers the scene builders share: plain objects, texts, terms, menu buttons and option rows.
public static class SceneKit
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null, float x = 0, float y = 0) where T : Component
	{
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	public static Localize Term(GameObject parent, string term)
	{
		var l = Add<Localize>("Term " + term, parent);
		l.Term = term;
		return l;
	}

	public static DynamicText Text(GameObject parent, string name = "Text")
	{
		return Add<DynamicText>(name, parent);
	}

	public static ButtonNormal Button(GameObject parent, string name, string term, FocusGuardianNormal guardian, float y, float x = 0)
	{
		var b = Add<ButtonNormal>(name, parent, x, y);
		b.FocusGuardian = guardian;
		b.dynamicLabel = Text(b.gameObject, "Label");
		b.localizationTerm = Term(b.gameObject, term);
		b.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 48, 1);
		guardian.possibleFocusHolders.Add(b);
		return b;
	}

	/// <summary>Links the items top to bottom through selectOnUp/selectOnDown; the last leads down to the first.</summary>
	public static void Chain(params MenuItemInterface[] items)
	{
		for (int i = 0; i < items.Length; i++) {
			items[i].selectOnDown = items[(i + 1) % items.Length];
			items[(i + 1) % items.Length].selectOnUp = items[i];
		}
	}

	public static FocusGuardianNormal Guardian(GameObject screen, string name, MenuAnimationControllerUniversal anim)
	{
		var g = Add<FocusGuardianNormal>(name, screen);
		g.animationController = anim;
		return g;
	}

	public static MenuAnimationControllerUniversal Anim(GameObject parent, string name, GameObject screen)
	{
		var a = Add<MenuAnimationControllerUniversal>(name, parent);
		a.ScreenParent = screen;
		a.useBlackBorder = false;
		a.animationDurationAppearTotal = 0.2f;
		a.animationDurationDisappearTotal = 0.2f;
		a.longerAnimationDurationAppearTotal = 0.4f;
		a.longerAnimationDurationDisappearTotal = 0.4f;
		a.onlyPauseMoveRightDisappearContinueDuration = 0.2f;
		a.objectsMovingRight.Add(Obj("Slider", screen));
		a.objectsMovingRightMoveDistances.Add(800);
		return a;
	}

	/// <summary>
	/// One option row: the spinner, its arrows and texts, one term per option and the data
	/// controller (a component on the row itself).
	/// </summary>
	public static OptionCircler Row<T>(GameObject parent, string name, FocusGuardianNormal guardian, float y, params string[] optionTerms) where T : DataController
	{
		var row = Add<OptionCircler>(name, parent, 0, y);
		row.focusGuardian = guardian;
		row.buttonLeft = Arrow(row.gameObject, true);
		row.buttonLeft.optionCircler = row;
		row.buttonRight = Arrow(row.gameObject, false);
		row.buttonRight.optionCircler = row;
		row.descriptiveText = Text(row.gameObject, "Description");
		row.descriptiveTextLocalization = Term(row.gameObject, "Options/" + name);
		row.choiceText = Text(row.gameObject, "Choice");
		foreach (var t in optionTerms) {
			row.optionLocalizations.Add(Term(row.gameObject, t));
		}
		row.dataController = row.gameObject.AddComponent<T>();
		row.gameObject.AddComponent<BoxCollider>().size = new Vector3(300, 40, 1);
		guardian.possibleFocusHolders.Add(row);
		return row;
	}

	public static OptionCirclerButon Arrow(GameObject owner, bool left)
	{
		var a = Add<OptionCirclerButon>(left ? "Left" : "Right", owner, left ? -100 : 100);
		// In front of the owner's collider, so a click or touch reaches the arrow.
		a.transform.localPosition += new Vector3(0, 0, -1);
		a.isLeftButton = left;
		a.spline = a.gameObject.AddComponent<RageSpline>();
		a.gameObject.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		return a;
	}

	/// <summary>
	/// A row whose data controller takes an options list of the given values, else of every value of
	/// the enum in order; the first is the standard one.
	/// </summary>
	public static OptionCircler EnumRow<T, E>(GameObject parent, string name, FocusGuardianNormal guardian, float y, Action<T, List<E>> setOptions, params E[] order) where T : DataController where E : struct, Enum
	{
		var values = order.Length > 0 ? order.ToList() : Enum.GetValues(typeof(E)).Cast<E>().ToList();
		var row = Row<T>(parent, name, guardian, y, values.Select(v => "Option/" + v).ToArray());
		setOptions((T)row.dataController, values);
		return row;
	}

	public static string[] Terms(string prefix, int count)
	{
		return Enumerable.Range(0, count).Select(i => prefix + i).ToArray();
	}
}
