using System;
using System.Windows;

namespace ZalneZa.MobilityMonitoring.Controls.UIHelpers
{
    /// <summary>
    /// Control points of a smooth curve through a set of points, drawn as one Bezier segment per
    /// pair of neighbouring points (first and second derivatives continuous at the points).
    /// </summary>
    public static class BezierSpline
    {
        /// <summary>
        /// For n+1 knots, returns n first and n second control points; segment i runs from
        /// knots[i] to knots[i + 1].
        /// </summary>
        public static void GetCurveControlPoints(Point[] knots, out Point[] firstControlPoints, out Point[] secondControlPoints)
        {
            if (knots == null) throw new ArgumentNullException("knots");
            int n = knots.Length - 1;
            if (n < 1) throw new ArgumentException("At least two knot points required", "knots");

            if (n == 1)
            {
                // Two points: a straight line, with the control points at the thirds.
                firstControlPoints = new Point[1];
                firstControlPoints[0] = new Point((2 * knots[0].X + knots[1].X) / 3, (2 * knots[0].Y + knots[1].Y) / 3);
                secondControlPoints = new Point[1];
                secondControlPoints[0] = new Point(2 * firstControlPoints[0].X - knots[0].X, 2 * firstControlPoints[0].Y - knots[0].Y);
                return;
            }

            // Right hand side of the tridiagonal system for the first control points.
            double[] rhs = new double[n];
            for (int i = 1; i < n - 1; ++i) rhs[i] = 4 * knots[i].X + 2 * knots[i + 1].X;
            rhs[0] = knots[0].X + 2 * knots[1].X;
            rhs[n - 1] = (8 * knots[n - 1].X + knots[n].X) / 2.0;
            double[] x = GetFirstControlPoints(rhs);

            for (int i = 1; i < n - 1; ++i) rhs[i] = 4 * knots[i].Y + 2 * knots[i + 1].Y;
            rhs[0] = knots[0].Y + 2 * knots[1].Y;
            rhs[n - 1] = (8 * knots[n - 1].Y + knots[n].Y) / 2.0;
            double[] y = GetFirstControlPoints(rhs);

            firstControlPoints = new Point[n];
            secondControlPoints = new Point[n];
            for (int i = 0; i < n; ++i)
            {
                firstControlPoints[i] = new Point(x[i], y[i]);
                if (i < n - 1)
                    secondControlPoints[i] = new Point(2 * knots[i + 1].X - x[i + 1], 2 * knots[i + 1].Y - y[i + 1]);
                else
                    secondControlPoints[i] = new Point((knots[n].X + x[n - 1]) / 2, (knots[n].Y + y[n - 1]) / 2);
            }
        }

        /// <summary>
        /// Solves the tridiagonal system for one coordinate of the first control points.
        /// </summary>
        private static double[] GetFirstControlPoints(double[] rhs)
        {
            int n = rhs.Length;
            double[] x = new double[n];
            double[] tmp = new double[n];

            double b = 2.0;
            x[0] = rhs[0] / b;
            for (int i = 1; i < n; i++)
            {
                tmp[i] = 1 / b;
                b = (i < n - 1 ? 4.0 : 3.5) - tmp[i];
                x[i] = (rhs[i] - x[i - 1]) / b;
            }
            for (int i = 1; i < n; i++)
            {
                x[n - i - 1] -= tmp[n - i] * x[n - i];
            }
            return x;
        }
    }
}
