// Stands in for the old Clipper API (ClipperLib: Clipper, IntPoint, PolyType, ClipType,
// PolyFillType), only the union of clip polygons that the scripts ask for, handed on to the
// Clipper2 package (Clipper2Lib).
using System.Collections.Generic;
using Clipper2Lib;

namespace ClipperLib
{
	public struct IntPoint
	{
		public long X;
		public long Y;

		public IntPoint(long x, long y) {
			X = x;
			Y = y;
		}
	}

	public enum PolyType { ptClip }

	public enum ClipType { ctUnion }

	public enum PolyFillType { pftNonZero }

	public class Clipper
	{
		private readonly Paths64 clips = new Paths64();

		/// <summary>Copies the polygons, so the same list may then receive the solution.</summary>
		public bool AddPolygons(List<List<IntPoint>> polygons, PolyType type) {
			foreach (List<IntPoint> polygon in polygons) {
				Path64 path = new Path64();
				foreach (IntPoint point in polygon) {
					path.Add(new Point64(point.X, point.Y));
				}
				clips.Add(path);
			}
			return true;
		}

		/// <summary>
		/// Replaces the solution's contents with the outlines of the union. Collinear points are
		/// dropped, as the old API did.
		/// </summary>
		public bool Execute(ClipType clipType, List<List<IntPoint>> solution, PolyFillType subjFillType, PolyFillType clipFillType) {
			Clipper64 clipper = new Clipper64();
			clipper.PreserveCollinear = false;
			clipper.AddClip(clips);
			Paths64 result = new Paths64();
			bool ok = clipper.Execute(Clipper2Lib.ClipType.Union, FillRule.NonZero, result);
			solution.Clear();
			foreach (Path64 path in result) {
				List<IntPoint> polygon = new List<IntPoint>();
				foreach (Point64 point in path) {
					polygon.Add(new IntPoint(point.X, point.Y));
				}
				solution.Add(polygon);
			}
			return ok;
		}
	}
}
