using System.Collections.Generic;
using System.Drawing;

namespace CRM.Integracao.Utils
{
    /// <summary>
    /// Classe responsável pelo algoritmo de 
    /// simplificação de linhas Douglas-Peucker
    /// </summary>
    public class DouglasPeucker
    {
        /// <summary>
        /// Simplifica uma poliline, ou polígono
        /// recebido
        /// </summary>
        /// <param name="Points">Pontos da poliline, ou polígono a ser simplificado</param>
        /// <param name="Tolerance">Tolerancia para o algoritmo de simplificação, quanto maior o valor mais simplificado será o desenho</param>
        /// <returns></returns>
        public static List<Point> Simplify(List<Point> Points, double Tolerance)
        {
            // Fewer than three points cannot be simplified, so the same list instance (or null) is
            // returned rather than a copy.
            if (Points == null || Points.Count < 3)
                return Points;

            int firstPoint = 0;
            int lastPoint = Points.Count - 1;

            List<int> pointIndexsToKeep = new List<int>();

            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            // Both ends are always kept. Indices are collected in recursion order and sorted at
            // the end, so the order they are added in does not matter.
            pointIndexsToKeep.Add(lastPoint);

            //O último ponto é igual ao primeiro
            while (lastPoint > firstPoint && Points[firstPoint].Equals(Points[lastPoint]))
                lastPoint--;
            // In a closed ring the chord ends at the point before the repeated one, which has to be
            // kept too or that corner of the polygon is lost.
            if (lastPoint > firstPoint && lastPoint != Points.Count - 1)
                pointIndexsToKeep.Add(lastPoint);

            // The recursive pass adds only interior indices that lie farther than the tolerance
            // from the current chord.
            Simplify(Points, firstPoint, lastPoint, Tolerance, ref pointIndexsToKeep);

            List<Point> returnPoints = new List<Point>();
            // Sorting restores the original point order, because the recursion adds the kept
            // indices depth-first.
            pointIndexsToKeep.Sort();
            foreach (int index in pointIndexsToKeep)
            {
                returnPoints.Add(Points[index]);
            }

            return returnPoints;
        }

        /// <summary>
        /// Simplifica uma poliline, ou polígono
        /// recebido
        /// </summary>
        /// <param name="points">Pontos da poliline, ou polígono a ser simplificado</param>
        /// <param name="firstPoint">Indice do primeiro ponto a simplifcar</param>
        /// <param name="lastPoint">Indice do ultimo ponto a simplificar</param>
        /// <param name="tolerance">Tolerancia de simplificação</param>
        /// <param name="pointIndexsToKeep">Indice do pontos que devem ser mantidos!</param>
        private static void Simplify(List<Point> points, int firstPoint, int lastPoint, double tolerance, ref List<int> pointIndexsToKeep)
        {
            //never have to keep the first and last point
            double maxDistance = 0;
            int indexFarthest = 0;
            // The end index is left out of the scan. The start index always measures zero, so it
            // never becomes the farthest point.
            for (int index = firstPoint; index < lastPoint; index++)
            {
                double distance = PerpendicularDistance(points[firstPoint], points[lastPoint], points[index]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // Split only when the farthest point exceeds the tolerance. Each half is then
            // simplified on its own, and both halves share the split point as an endpoint.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);

                Simplify(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                Simplify(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }

        /// <summary>
        /// Distancia perpendicular entre dois pontos.
        /// </summary>
        /// <param name="Point1">Ponto 1.</param>
        /// <param name="Point2">Ponto 2.</param>
        /// <param name="Point">Ponto corrente.</param>
        /// <returns>A distancia perpendicular</returns>
        public static double PerpendicularDistance(Point Point1, Point Point2, Point Point)
        {
            //Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3)|  *Area of triangle
            //Base = v((x1-x2)²+(x1-x2)²)                             *Base of Triangle*
            //Area = .5*Base*H                                        *Solve for height
            //Height = Area/.5/Base

            double area = System.Math.Abs(.5 * (Point1.X * Point2.Y + Point2.X * Point.Y + Point.X * Point1.Y - Point2.X * Point1.Y - Point.X * Point2.Y - Point1.X * Point.Y));
            double bottom = System.Math.Sqrt(System.Math.Pow(Point1.X - Point2.X, 2) + System.Math.Pow(Point1.Y - Point2.Y, 2));
            // Height is twice the area divided by the base. For example, with ends (0,0) and (4,0)
            // and the point (2,3), the area is 6 and the base is 4, so the height is 3.
            return area / bottom * 2;
        }
    }
}
