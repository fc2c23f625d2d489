/*
 * Models a play-area region as a quadrilateral that can be split recursively into four smaller
 * ones, forming a tree in which a null children list marks a leaf. A split at a chosen point joins
 * that point to each edge midpoint, giving one child per corner. The split is refused when any
 * child would have an angle outside the accepted range. Lookups descend the tree with an even-odd
 * containment test, and the ball checks compare the ball centre's distance to edge lines, or to
 * the lines a split would draw, against the ball radius.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
namespace Quadrilatering
{
    class Quadrilateral
    {
        /// <summary>
        /// Four corners in order; the angle getters and all edge loops index them 0 to 3, wrapping
        /// with % 4.
        /// </summary>
        List<Vector2> points;
        List<Quadrilateral> children;
        List<double> angles;

        public Quadrilateral()
        {
            points = new List<Vector2>();
        }
        public Quadrilateral(Vector2 pointA, Vector2 pointB, Vector2 pointC, Vector2 pointD)
        {
            points = new List<Vector2>();
            children = null;
            points.Add(pointA);
            points.Add(pointB);
            points.Add(pointC);
            points.Add(pointD);
            angles = new List<double>();
            angles.Add(getAngleA());
            angles.Add(getAngleB());
            angles.Add(getAngleC());
            angles.Add(getAngleD());
        }
        public Quadrilateral(List<Vector2> pointList)
        {
            // The list is kept by reference, so later changes the caller makes to it reshape this
            // region without refreshing angles.
            points = pointList;
            angles = new List<double>();
            angles.Add(getAngleA());
            angles.Add(getAngleB());
            angles.Add(getAngleC());
            angles.Add(getAngleD());
        }

        public void setPoints(List<Vector2> pointList)
        {
            points = pointList;
            calculateAngles();
        }
        public List<Vector2> getPoints()
        {
            return points;
        }
        public List<Quadrilateral> getChildren()
        {
            return children;
        }

        public bool createChildrenUsingPoint(Vector2 splitPoint)
        {
            // If a child already holds the point, the split is passed down to it, so only the
            // deepest region containing the point is divided. A point that no child holds, on a
            // border between children, splits nothing.
            if (children != null)
            {
                // recurse
                foreach (Quadrilateral q in children)
                {
                    if (q.containsPoint(splitPoint))
                    {
                        return q.createChildrenUsingPoint(splitPoint);
                    }
                }
                return false;
            }

            List<Quadrilateral> childList = new List<Quadrilateral>();

            // Child i is corner i, the midpoint of the edge to the next corner, the split point,
            // and the midpoint of the edge to the previous corner. For the square
            // (0,0),(10,0),(10,10),(0,10) split at (5,5), child 0 is (0,0),(5,0),(5,5),(0,5), and
            // all its angles measure 90.
            for (int i = 0; i < 4; i++)
            {
                List<Vector2> pointList = new List<Vector2>();
                pointList.Add(points[i]);
                pointList.Add((Vector2.Add(points[i], points[(i + 1) % 4])) / 2);
                pointList.Add(splitPoint);
                pointList.Add((Vector2.Add(points[i], points[(i + 3) % 4])) / 2);
                Quadrilateral child = new Quadrilateral(pointList);
                foreach (double angle in child.getAngles())
                {
                    // An angle of 180 or more, or one from -180 to 0, rejects the whole split.
                    // Children is assigned only after all four children pass, so a refused split
                    // leaves this node unchanged.
                    if (angle >= 180 || (angle <= 0 && angle >= -180))
                    {
                        return false;
                    }
                }
                childList.Add(child);
            }

            children = childList;
            return true;
        }

        public Quadrilateral getQuadrilateralContainingPoint(Vector2 p)
        {
            if (children != null)
            {
                foreach (Quadrilateral q in children)
                {
                    if (q.containsPoint(p))
                    {
                        return q.getQuadrilateralContainingPoint(p);

                    }
                }
                //don't return null, matchmake with self
            }
            // When children exist but none reports the point, the search falls back to this node
            // and returns null only if this node does not contain the point either.
            return containsPoint(p) ? this : null;
        }
        public bool containsPoint(Vector2 testPoint)
        {
            // stolen from Stack Overflow:
            // http://stackoverflow.com/questions/217578/point-in-polygon-aka-hit-test

            // CAUTION: THIS ALGORITHM ASSUMES THE POINTS ARE <-> SIMPLE POLYGON <-> !!!

            bool isTestPointInsideQuadrilateral = false;

            // Even-odd crossing test in which each edge runs from the previous corner to the
            // current one; the first edge closes the loop from the last corner.
            Vector2 point0, point1;
            Vector2 previousPoint = new Vector2();
            previousPoint.X = points[points.Count - 1].X;
            previousPoint.Y = points[points.Count - 1].Y;
            foreach (Vector2 point in points)
            {
                if (point.X > previousPoint.X)
                {
                    point0 = previousPoint;
                    point1 = point;
                }
                else
                {
                    point0 = point;
                    point1 = previousPoint;
                }

                // An edge counts when the test X falls within its X span and the test point has a
                // smaller Y than the edge line at that X; an odd count means inside. The span is
                // half-open, so a vertex shared by two edges counts once and vertical edges never
                // count.
                if ((point.X < testPoint.X) == (testPoint.X <= previousPoint.X)
                    && (testPoint.Y - point0.Y) * (point1.X - point0.X) < (point1.Y - point0.Y) * (testPoint.X - point0.X))
                {
                    isTestPointInsideQuadrilateral = !isTestPointInsideQuadrilateral;
                }

                previousPoint.X = point.X;
                previousPoint.Y = point.Y;
            }

            return isTestPointInsideQuadrilateral;
        }

        void calculateAngles()
        {
            angles = new List<double>();
            angles.Add(getAngleA());
            angles.Add(getAngleB());
            angles.Add(getAngleC());
            angles.Add(getAngleD());
        }
        public List<double> getAngles()
        {
            return angles;
        }
        public double getAngleA() // uses points 0,3,1  (in ACW order starting at this.point[0])
        {
            return measureAngle(points[1], points[0], points[3]);
        }
        public double getAngleB() // uses points 0,1,2  (in ACW order starting at this.point[0])
        {
            return measureAngle(points[2], points[1], points[0]);
        }
        public double getAngleC() // uses points 1,2,3  (in ACW order starting at this.point[0])
        {
            return measureAngle(points[3], points[2], points[1]);
        }
        public double getAngleD() // uses points 0,2,3  (in ACW order starting at this.point[0])
        {
            return measureAngle(points[0], points[3], points[2]);
        }
        public static double measureAngle(Vector2 pointA, Vector2 pointB, Vector2 pointC)
        {
            // Gives the difference of the two directions from pointB, in degrees and not
            // normalised, so the result ranges over (-360, 360). From (0,0) with A at (5,0) and C
            // at (0,5), it gives 90 - 0 = 90.
            return (Math.Atan2(pointC.Y - pointB.Y, pointC.X - pointB.X) - Math.Atan2(pointA.Y - pointB.Y, pointA.X - pointB.X)) * 180 / Math.PI;
        }

        public Quadrilateral ballCollisionCheck(Ball b)
        {
            Quadrilateral q = this.getQuadrilateralContainingPoint(b.position);
            if (q != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    // The distance from the ball centre to the infinite line through edge i is the
                    // cross product divided by the edge length. For edge (0,0)-(10,0) and a ball
                    // at (3,2), it is |3*0 - 2*10| / 10 = 2, a hit when the radius exceeds 2. A
                    // zero-length edge gives an infinite or NaN distance, which never counts as a
                    // hit.
                    float lineLength = Vector2.Distance(q.points[i], q.points[(i + 1) % 4]);
                    float distanceFromLine = (float)Math.Abs((b.position.X - q.points[i].X) * (q.points[(i + 1) % 4].Y - q.points[i].Y) - (b.position.Y - q.points[i].Y) * (q.points[(i + 1) % 4].X - q.points[i].X)) / lineLength;
                    if (distanceFromLine < b.getRadius())
                    {
                        return q;
                    }
                }
            }
            return null;
        }
        public List<Vector2> ballCollisionCheckGetSegment(Ball b)
        {
            Quadrilateral q = this.getQuadrilateralContainingPoint(b.position);
            if (q != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    // Runs the same distance test on the edges of the containing leaf and returns
                    // the first edge within the radius as its two endpoints, in corner order.
                    float lineLength = Vector2.Distance(q.points[i], q.points[(i + 1) % 4]);
                    float distanceFromLine = (float)Math.Abs((b.position.X - q.points[i].X) * (q.points[(i + 1) % 4].Y - q.points[i].Y) - (b.position.Y - q.points[i].Y) * (q.points[(i + 1) % 4].X - q.points[i].X)) / lineLength;
                    if (distanceFromLine < b.getRadius())
                    {
                        var segment = new List<Vector2>();
                        segment.Add(q.points[i]);
                        segment.Add(q.points[(i + 1) % 4]);
                        return segment;
                    }
                }
            }
            return null;
        }
        public bool newWallBallCollisionCheck(Vector2 newWallOrigin, Ball b)
        {
            for (int i = 0; i < 4; i++)
            {
                Vector2 newWallLineTarget;
                // The lines tested run from newWallOrigin to each edge midpoint, the same four
                // lines a split at that origin would draw. The method returns true when the ball
                // centre lies within its radius of any of them, treated as infinite lines.
                newWallLineTarget.X = (points[i].X + points[(i + 1) % 4].X) / 2;
                newWallLineTarget.Y = (points[i].Y + points[(i + 1) % 4].Y) / 2;
                float lineLength = Vector2.Distance(newWallOrigin, newWallLineTarget);
                float distanceFromLine = (float)Math.Abs((b.position.X - newWallOrigin.X) * (newWallLineTarget.Y - newWallOrigin.Y) - (b.position.Y - newWallOrigin.Y) * (newWallLineTarget.X - newWallOrigin.X)) / lineLength;
                if (distanceFromLine < b.getRadius())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
