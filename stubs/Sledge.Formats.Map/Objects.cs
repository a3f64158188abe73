// Replacement for the map-format library Sledge.Formats.Map, which no registry serves: the project's own code,
// written from what src/UnityMapTools calls. The objects of a map: entities, brushes (solids) and faces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Sledge.Formats.Map.Objects
{
    public class Map
    {
        public Entity Worldspawn { get; set; }
    }

    public abstract class MapObject
    {
        public List<MapObject> Children { get; } = new List<MapObject>();

        // This object and every object below it that matches.
        public List<MapObject> Find(Predicate<MapObject> matcher)
        {
            List<MapObject> found = Children.SelectMany(child => child.Find(matcher)).ToList();
            if (matcher(this)) found.Insert(0, this);
            return found;
        }
    }

    public class Entity : MapObject
    {
        public string ClassName { get; set; }
        public int SpawnFlags { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    public class Surface
    {
        public Vector3 UAxis { get; set; }
        public Vector3 VAxis { get; set; }
        public float XShift { get; set; }
        public float YShift { get; set; }
        public float XScale { get; set; }
        public float YScale { get; set; }
    }

    public class Face : Surface
    {
        public string TextureName { get; set; }
        public List<Vector3> Vertices { get; } = new List<Vector3>();

        // The face's plane, in double precision: points p with Dot(Normal, p) <= Distance are inside the brush.
        internal Point Normal;
        internal double Distance;
        internal double DistanceTo(Point p) => Point.Dot(Normal, p) - Distance;
    }

    public class Solid : MapObject
    {
        public List<Face> Faces { get; } = new List<Face>();

        // Gives each face its polygon: a large square on its plane, clipped by the other faces' planes. The
        // vertices run clockwise seen from outside the brush.
        public void ComputeVertices()
        {
            foreach (Face face in Faces)
            {
                Point u = Point.Cross(face.Normal, Math.Abs(face.Normal.Z) > 0.9 ? new Point(1, 0, 0) : new Point(0, 0, 1));
                u = u.Normalized * 1e6;
                Point v = Point.Cross(u, face.Normal), center = face.Normal * face.Distance;
                List<Point> polygon = new List<Point> {center + u + v, center - u + v, center - u - v, center + u - v};
                foreach (Face other in Faces.Where(other => other != face)) polygon = clip(polygon, other);

                face.Vertices.Clear();
                face.Vertices.AddRange(polygon.Select(p => new Vector3((float) p.X, (float) p.Y, (float) p.Z)));
            }
        }

        // Keeps the part of the polygon inside the plane.
        private static List<Point> clip(List<Point> polygon, Face plane)
        {
            const double epsilon = 1e-4;
            List<Point> kept = new List<Point>();
            for (int i = 0; i < polygon.Count; i++)
            {
                Point a = polygon[i], b = polygon[(i + 1) % polygon.Count];
                double da = plane.DistanceTo(a), db = plane.DistanceTo(b);
                if (da <= epsilon) kept.Add(a);
                if (da < -epsilon && db > epsilon || da > epsilon && db < -epsilon) kept.Add(a + (b - a) * (da / (da - db)));
            }

            return kept;
        }
    }

    internal readonly struct Point
    {
        public readonly double X, Y, Z;
        public Point(double x, double y, double z) => (X, Y, Z) = (x, y, z);
        public static Point operator +(Point a, Point b) => new Point(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point operator -(Point a, Point b) => a + b * -1;
        public static Point operator *(Point a, double s) => new Point(a.X * s, a.Y * s, a.Z * s);
        public static double Dot(Point a, Point b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Point Cross(Point a, Point b) => new Point(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        public Point Normalized => this * (1 / Math.Sqrt(Dot(this, this)));
    }
}
