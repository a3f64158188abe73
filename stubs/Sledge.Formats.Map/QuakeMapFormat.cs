// Replacement for the map-format library Sledge.Formats.Map, which no registry serves: the project's own code,
// written from what src/UnityMapTools calls. Reads Quake .map files, in the standard and the Valve 220 form.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using Sledge.Formats.Map.Objects;

namespace Sledge.Formats.Map.Formats
{
    public class QuakeMapFormat
    {
        // Quake's texture axes: a face takes the U and V axes of the first of these directions closest to its normal.
        private static readonly Point[][] _baseAxes =
        {
            new[] {new Point(0, 0, 1), new Point(1, 0, 0), new Point(0, -1, 0)},
            new[] {new Point(0, 0, -1), new Point(1, 0, 0), new Point(0, -1, 0)},
            new[] {new Point(1, 0, 0), new Point(0, 1, 0), new Point(0, 0, -1)},
            new[] {new Point(-1, 0, 0), new Point(0, 1, 0), new Point(0, 0, -1)},
            new[] {new Point(0, 1, 0), new Point(1, 0, 0), new Point(0, 0, -1)},
            new[] {new Point(0, -1, 0), new Point(1, 0, 0), new Point(0, 0, -1)},
        };

        // The first entity of the file is the worldspawn; every other entity becomes one of its children.
        public Objects.Map ReadFromFile(string path)
        {
            Objects.Map map = new Objects.Map();
            Entity entity = null;
            Solid solid = null;
            foreach (string rawLine in File.ReadLines(path))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("\""))
                {
                    string[] quoted = line.Split('"');
                    entity.Properties[quoted[1]] = quoted[3];
                    continue;
                }

                int comment = line.IndexOf("//", StringComparison.Ordinal);
                if (comment >= 0) line = line.Substring(0, comment).Trim();
                if (line == "{" && entity == null)
                {
                    entity = new Entity();
                    if (map.Worldspawn == null) map.Worldspawn = entity;
                    else map.Worldspawn.Children.Add(entity);
                }
                else if (line == "{") entity.Children.Add(solid = new Solid());
                else if (line.StartsWith("(")) solid.Faces.Add(readFace(line));
                else if (line == "}" && solid != null) solid = null;
                else if (line == "}")
                {
                    entity.ClassName = entity.Properties.GetValueOrDefault("classname");
                    entity.SpawnFlags = int.Parse(entity.Properties.GetValueOrDefault("spawnflags", "0"));
                    entity = null;
                }
            }

            return map;
        }

        // ( x y z ) ( x y z ) ( x y z ) TEXTURE [ ux uy uz shift ] [ vx vy vz shift ] rotation scaleX scaleY
        // ( x y z ) ( x y z ) ( x y z ) TEXTURE shiftX shiftY rotation scaleX scaleY
        private static Face readFace(string line)
        {
            int pointsEnd = line.IndexOf(')', line.IndexOf(')', line.IndexOf(')') + 1) + 1);
            double[] p = numbers(line.Substring(0, pointsEnd).Replace('(', ' ').Replace(')', ' '));
            string[] rest = line.Substring(pointsEnd + 1).Trim().Split((char[]) null, 2, StringSplitOptions.RemoveEmptyEntries);
            double[] n = numbers(rest[1].Replace('[', ' ').Replace(']', ' '));

            Point p0 = new Point(p[0], p[1], p[2]), p1 = new Point(p[3], p[4], p[5]), p2 = new Point(p[6], p[7], p[8]);
            Point normal = Point.Cross(p0 - p1, p2 - p1).Normalized;
            Face face = new Face {TextureName = rest[0], Normal = normal, Distance = Point.Dot(normal, p1)};
            if (rest[1].Contains('['))
            {
                (face.UAxis, face.XShift, face.VAxis, face.YShift) = (vector(n[0], n[1], n[2]), (float) n[3], vector(n[4], n[5], n[6]), (float) n[7]);
                (face.XScale, face.YScale) = ((float) n[9], (float) n[10]);
                return face;
            }

            // The rotation turns both axes in the plane of their two non-zero components, as Quake does.
            Point[] axes = _baseAxes.OrderByDescending(a => Point.Dot(normal, a[0])).First();
            double angle = n[2] * Math.PI / 180, sin = Math.Sin(angle), cos = Math.Cos(angle);
            int s = axes[1].X != 0 ? 0 : axes[1].Y != 0 ? 1 : 2, t = axes[2].X != 0 ? 0 : axes[2].Y != 0 ? 1 : 2;
            Vector3[] turned = axes.Skip(1).Select(axis =>
            {
                double[] c = {axis.X, axis.Y, axis.Z};
                (c[s], c[t]) = (cos * c[s] - sin * c[t], sin * c[s] + cos * c[t]);
                return vector(c[0], c[1], c[2]);
            }).ToArray();
            (face.UAxis, face.VAxis, face.XShift, face.YShift) = (turned[0], turned[1], (float) n[0], (float) n[1]);
            (face.XScale, face.YScale) = ((float) n[3], (float) n[4]);
            return face;
        }

        private static double[] numbers(string text) => text.Split((char[]) null, StringSplitOptions.RemoveEmptyEntries)
            .Select(word => double.Parse(word, CultureInfo.InvariantCulture)).ToArray();

        private static Vector3 vector(double x, double y, double z) => new Vector3((float) x, (float) y, (float) z);
    }
}
