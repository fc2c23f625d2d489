/*
 * Models the playing area as a tree of four-cornered shapes. Each node keeps its corner list and
 * its area, plus optional static Farseer wall bodies along its sides and the four children made
 * when a point inside it is clicked. A split builds a candidate child from each corner, the two
 * nearby side midpoints and the click point. If any candidate is not convex the whole split is
 * dropped; otherwise walls are created for the children. Point lookups walk down to the deepest
 * node that contains the point, and ContainsBall tests ball positions against the same corners, so
 * corners must be in the physics world's units and in the winding order IsConvex accepts.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace Quadrilatering
{
    class PhysQuadrilateral
    {
        /// <summary>
        /// Null until GenerateEdges runs. CreateChildrenUsingPoint and IsCreationPointValid loop
        /// over this list, so they need a node built with createEdges or a child that already has
        /// its walls.
        /// </summary>
        private List<Wall> edges;
        private List<Vector2> points;
        /// <summary>
        /// Stays null until a split succeeds; once set, it blocks any further split of this node,
        /// so later splits act on its leaves.
        /// </summary>
        private List<PhysQuadrilateral> children; //Quandrilaterals created at point click

        /// <summary>
        /// Computed once by SetArea in the constructor and not updated if the corner list changes
        /// later.
        /// </summary>
        private double area; //Area of quadrilateral

        public PhysQuadrilateral(World world, float meterInPixels, List<Vector2> pointList, bool createEdges = false)
        {
            // The list is kept by reference, not copied, and SetArea reads indexes 0 to 3, so it
            // must hold at least four corners.
            points = pointList;
            SetArea();
			if (createEdges) {
				GenerateEdges(world, meterInPixels);
			}
        }

        private void GenerateEdges(World world, float meterInPixels) {
			edges = new List<Wall>();
        
			for (int i = 0; i < points.Count; i++) {
				// calculate the angle
				float angle = (float)Math.Atan2(points[(i+1)%points.Count].Y - points[i].Y, points[(i+1)%points.Count].X - points[i].X);

				// distance between each point
				float dist = Vector2.Distance(points[(i+1)%points.Count], points[i]);

				//midpoint
				Vector2 mid = new Vector2((points[(i+1)%points.Count].X - points[i].X) / 2, (points[(i+1)%points.Count].Y - points[i].Y) / 2);

				// A rectangle as long as the side and 1/meterInPixels thick, centred on the side's
				// midpoint (points[i] plus half the side vector) and then turned to the side's
				// angle.
				Body wall = BodyFactory.CreateRectangle(world, dist, 1 / meterInPixels, 1, (points[i] + mid));
				wall.IsStatic = true;
				// Restitution 1 and zero friction let balls bounce off without losing speed.
				wall.Restitution = 1f;
				wall.Friction = 0;
				wall.Rotation = angle;

				edges.Add(new Wall(wall, dist));
			}
        }
		
		public List<PhysQuadrilateral> GetChildren() {
			return children;
		}
        
		public List<Wall> GetEdges() {
            return edges;
        }

        /// <summary>
        /// Recursely searches for the leaf quadrilateral that contains p
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public PhysQuadrilateral GetLeafQuadrilateralContainingPoint(Vector2 p)
        {
            // A leaf answers for itself and returns null when the point lies outside it.
            if (children == null || children.Count == 0)
            {
                return ContainsPoint(p) ? this : null;
            }
            foreach (PhysQuadrilateral q in children)
            {
                if (q.ContainsPoint(p))
                {
                    return q.GetLeafQuadrilateralContainingPoint(p);
                }
            }
            // When no child claims the point, for example one lying exactly on a shared border,
            // the parent is returned even though it is not a leaf.
            return ContainsPoint(p) ? this : null;
        }

        public PhysQuadrilateral GetLeafQuadrilateralContainingPoint(float x, float y)
        {
            return GetLeafQuadrilateralContainingPoint(new Vector2(x, y));
        }

        public void CreateChildrenUsingPoint(World w, float meterInPixels, float x, float y)
        {
            CreateChildrenUsingPoint(w, meterInPixels, new Vector2(x, y));
        }

        public void CreateChildrenUsingPoint(World w, float meterInPixels, Vector2 p)
        {
            if (children != null)
            {
                //can only add children if this quad has no children
                return;
            }
            // Children are collected here first, so a failed convexity check leaves this node
            // unsplit and creates no wall bodies.
            List<PhysQuadrilateral> tempChildren = new List<PhysQuadrilateral>();
            for (int i = 0; i < edges.Count; i++)
            {
                List<Vector2> temp = new List<Vector2>();
                temp.Add(points[i]);
                // For corner i the child is corner i, the midpoint of side i to i+1, the click
                // point, then the midpoint of side i to i-1; the fixed modulus 4 assumes four
                // corners. Example: square (0,0),(2,0),(2,2),(0,2) clicked at (1,1) gives child 0
                // as (0,0),(1,0),(1,1),(0,1).
                temp.Add(Vector2.Divide(Vector2.Add(points[i], points[(i + 1) % 4]), 2f));
                temp.Add(p);
                temp.Add(Vector2.Divide(Vector2.Add(points[i], points[(i + 3) % 4]), 2f));
                PhysQuadrilateral temporary = new PhysQuadrilateral(w, meterInPixels, temp, false);

                if (!temporary.IsConvex())
                {
                Console.WriteLine ("concave quadrilateral, exit creation...");
                    return;
                }

                tempChildren.Add(temporary);
            }
            foreach (PhysQuadrilateral temporary in tempChildren)
            {
                // Walls are created only after all four children pass, so the world gains bodies
                // only for a complete split.
                temporary.GenerateEdges(w, meterInPixels);
            }
            children = tempChildren;
        }

        /// <summary>
        /// Runs the same child construction and convexity test as CreateChildrenUsingPoint but
        /// keeps no results and creates no bodies; it does not check whether this node already has
        /// children.
        /// </summary>
        public bool IsCreationPointValid(World w, float meterInPixels, Vector2 p) {
            for (int i = 0; i < edges.Count; i++)
            {
                List<Vector2> temp = new List<Vector2>();
                temp.Add(points[i]);
                temp.Add(Vector2.Divide(Vector2.Add(points[i], points[(i + 1) % 4]), 2f));
                temp.Add(p);
                temp.Add(Vector2.Divide(Vector2.Add(points[i], points[(i + 3) % 4]), 2f));
                PhysQuadrilateral temporary = new PhysQuadrilateral(w, meterInPixels, temp, false);

                if (!temporary.IsConvex())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsConvex()
        {
            double angle;
            Vector2 firstVec;
            Vector2 secondVec;
            Vector2 center;
            for (int i = 0; i < points.Count; i++)
            {
                center = points[i];
                firstVec = points[(i + 1) % points.Count];
                secondVec = points[(i + 2) % points.Count];
                // Signed angle at vertex i+1 between the directions to its two neighbours; the
                // difference of two Atan2 values lies between -2π and 2π.
                angle = Math.Atan2(center.Y - firstVec.Y, center.X - firstVec.X) - Math.Atan2(secondVec.Y - firstVec.Y, secondVec.X - firstVec.X);
                // Only angles in (0, π), or below -π (which wrap into that range), pass, so every
                // turn must go the same way and collinear corners fail. Example: for
                // (0,0),(2,0),(2,2),(0,2), vertex 1 gives π - π/2 = π/2 and vertex 2 gives -π/2 -
                // π = -3π/2, and both pass; the reversed order gives -π/2 and fails.
                if (angle >= Math.PI || (angle <= 0 && angle >= -Math.PI))
                {
                    return false;
                }
            }
            return true;
        }

        public bool ContainsPoint(Vector2 testPoint)
        {
            // Even-odd crossing test: a vertical ray from testPoint toward larger Y is checked
            // against each side, and an odd count of crossings means inside.
            bool oddNodes = false;
            Vector2 previousPoint;
            previousPoint.X = points[points.Count - 1].X;
            previousPoint.Y = points[points.Count - 1].Y;
            Vector2 end;
            Vector2 start;
            foreach (Vector2 p in points)
            {
                // Orders the side so start has the smaller X, which keeps end.X - start.X positive
                // in the slope test below.
                if (p.X > previousPoint.X)
                {
                    start = previousPoint;
                    end = p;
                }
                else
                {
                    start = p;
                    end = previousPoint;
                }
                // The first part holds when testPoint.X lies between the side's two X values, with
                // only one end counted so a shared vertex is not counted twice. The second part
                // holds when testPoint lies below the side at that X. Example: for the square
                // above and the point (1,1), only the top side (0,2)-(2,2) passes, giving one
                // crossing, so the point is inside.
                if ((p.X < testPoint.X) == (testPoint.X <= previousPoint.X) && (testPoint.Y - start.Y) * (end.X - start.X) < (end.Y - start.Y) * (testPoint.X - start.X))
                {
                    oddNodes = !oddNodes;
                }
                previousPoint.X = p.X;
                previousPoint.Y = p.Y;
            }
            return oddNodes;
        }

        /// <summary>
        /// Checks if a at least one ball from ballSet is contained inside quadrilateral
        /// </summary>
        /// <param name="ballSet"></param>
        /// <returns></returns>
        public bool ContainsBall(List<Body> ballSet)
        {
            BallData ballData;
            foreach (Body ball in ballSet)
            {
                // Every body in ballSet must carry BallData in UserData or the cast throws; balls
                // that are Flashing or Destroyed are skipped.
                ballData = (BallData)ball.UserData;
                if (ballData.animationType == BallAnimationType.Normal && ContainsPoint(ball.Position))
                    return true;
            }
            return false;
        }

        private void SetArea()
        {
            // Splits the shape along the diagonal from corner 1 to corner 3 and adds the two
            // triangles, each 0.5·a·b·sin(angle), with the angles taken at corners 0 and 2.
            double alphaNullAngle = Math.Atan2(points[1].Y - points[0].Y, points[1].X - points[0].X) -
                Math.Atan2(points[3].Y - points[0].Y, points[3].X - points[0].X);
            double betaNullAngle = Math.Atan2(points[3].Y - points[2].Y, points[3].X - points[2].X) -
                Math.Atan2(points[1].Y - points[2].Y, points[1].X - points[2].X);

            // Adding π and then taking the remainder by π leaves the sine equal to the absolute
            // sine of the raw angle, so each triangle is non-negative. Example: a square of side 2
            // gives angles -π/2 and 3π/2, both become π/2, and the area is 2 + 2 = 4.
            while (alphaNullAngle < 0)
            {
                alphaNullAngle += Math.PI;
            }
            while (betaNullAngle < 0)
            {
                betaNullAngle += Math.PI;
            }
            double firstTriangle = 0.5 * Vector2.Distance(points[0], points[1]) * Vector2.Distance(points[3], points[0]) * Math.Sin(alphaNullAngle % Math.PI);
            double secondTriangle = 0.5 * Vector2.Distance(points[1], points[2]) * Vector2.Distance(points[2], points[3]) * Math.Sin(betaNullAngle % Math.PI);
            area = firstTriangle + secondTriangle;
        }

        public double GetArea()
        {
            return area;
        }
        
		public List<PhysQuadrilateral> GetLeafQuadrilateralList()
        {
            List<PhysQuadrilateral> leafList = new List<PhysQuadrilateral>();
            // Breadth-first walk, so leaves come out level by level; a root that was never split
            // returns only itself.
            Queue<PhysQuadrilateral> q = new Queue<PhysQuadrilateral>();
            q.Enqueue(this);
            while (q.Count > 0)
            {
                PhysQuadrilateral q2 = q.Dequeue();
                if (q2.children == null || q2.children.Count == 0)
                {
                    leafList.Add(q2);
                }
                else
                {
                    foreach (PhysQuadrilateral child in q2.children)
                        q.Enqueue(child);
                }
            }
            return leafList;
        }
    }
}
