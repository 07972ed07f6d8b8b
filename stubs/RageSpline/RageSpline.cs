// Stands in for RageSpline: a spline-shape renderer that keeps its points, fill and outline
// settings, vertex count, density and anti-aliasing width. RefreshMesh draws nothing; it only
// fills the mesh's vertex colours with the fill colour, which the scripts read back and reuse.
using System.Collections.Generic;
using UnityEngine;

public class RageSpline : MonoBehaviour
{
	public enum Outline { None, Loop, Free }
	public enum Fill { None, Solid, Gradient }

	public Outline outline = Outline.None;
	public Fill fill = Fill.Solid;
	public Color fillColor1 = Color.white;
	public Color outlineColor1 = Color.black;
	public Color outlineColor2 = Color.black;
	public float OutlineWidth = 1f;
	public float antiAliasingWidth = 1f;
	public int VertexDensity = 1;
	public int vertexCount = 32;
	public bool Visible = true;

	private readonly List<Vector3> points = new List<Vector3>();
	private MeshFilter meshFilter;

	public MeshFilter Mfilter {
		get {
			if (meshFilter == null) {
				meshFilter = GetComponent<MeshFilter>();
				if (meshFilter == null) {
					meshFilter = gameObject.AddComponent<MeshFilter>();
				}
			}
			return meshFilter;
		}
	}

	public void Awake() {
		RefreshMesh();
	}

	public int GetPointCount() {
		return points.Count;
	}

	public void AddPoint(int index, Vector3 position) {
		points.Insert(index, position);
	}

	public void RemovePoint(int index) {
		points.RemoveAt(index);
	}

	/// <summary>The control handles only shape the curve when drawn, so only the position is kept.</summary>
	public void SetPoint(int index, Vector3 position, Vector3 inControl, Vector3 outControl) {
		points[index] = position;
	}

	public void SetPoint(int index, Vector3 position, Vector3 inControl, Vector3 outControl, bool natural) {
		points[index] = position;
	}

	public Color GetFillColor1() {
		return fillColor1;
	}

	public void SetFillColor1(Color color) {
		fillColor1 = color;
	}

	public void SetOutline(Outline value) {
		outline = value;
	}

	public void SetOutlineColor1(Color color) {
		outlineColor1 = color;
	}

	public void SetOutlineColor2(Color color) {
		outlineColor2 = color;
	}

	public void SetVertexCount(int count) {
		vertexCount = count;
	}

	public float GetAntialiasingWidth() {
		return antiAliasingWidth;
	}

	public void SetAntialiasingWidth(float width) {
		antiAliasingWidth = width;
	}

	public void RefreshMesh() {
		RefreshMesh(true, true, true);
	}

	/// <summary>Gives the mesh a new vertex-colour array (one per vertex) in the fill colour.</summary>
	public void RefreshMesh(bool refreshFillTriangulation, bool refreshNormals, bool refreshPhysics) {
		Color32[] colors = new Color32[System.Math.Max(1, vertexCount)];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = fillColor1;
		}
		Mfilter.mesh.colors32 = colors;
	}
}
