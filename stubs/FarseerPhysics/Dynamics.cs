/*
 * Stand-in for the Farseer physics library's World, Body and Fixture: only the members the game
 * calls, each handing its work on to Aether.Physics2D (the nkast.Aether.Physics2D namespaces).
 * Every Aether body and fixture carries its stand-in in its Tag, so a ray cast hands the game back
 * the same Body, with its UserData, that the game made.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using nkast.Aether.Physics2D.Dynamics;
using AetherBody = nkast.Aether.Physics2D.Dynamics.Body;
using AetherBodyType = nkast.Aether.Physics2D.Dynamics.BodyType;
using AetherFixture = nkast.Aether.Physics2D.Dynamics.Fixture;
using AetherWorld = nkast.Aether.Physics2D.Dynamics.World;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic,
    }

    public class World
    {
        internal readonly AetherWorld world;

        public World(Vector2 gravity)
        {
            world = new AetherWorld(gravity);
        }

        public void Step(float seconds)
        {
            world.Step(seconds);
        }

        public void RemoveBody(Body body)
        {
            world.Remove(body.body);
        }

        /// <summary>
        /// The callback answers as in Farseer: -1 skips the fixture, 0 stops the cast, a fraction
        /// clips the ray there and 1 goes on.
        /// </summary>
        public void RayCast(Func<Fixture, Vector2, Vector2, float, float> callback, Vector2 point1, Vector2 point2)
        {
            world.RayCast((fixture, point, normal, fraction) => callback((Fixture)fixture.Tag, point, normal, fraction), point1, point2);
        }
    }

    public class Body
    {
        internal readonly AetherBody body;

        internal Body(AetherBody body)
        {
            this.body = body;
            body.Tag = this;
            FixtureList = new List<Fixture>();
            foreach (AetherFixture fixture in body.FixtureList)
                FixtureList.Add(new Fixture(fixture, this));
        }

        public Vector2 Position
        {
            get { return body.Position; }
        }

        public float Rotation
        {
            get { return body.Rotation; }
            set { body.Rotation = value; }
        }

        public bool IsStatic
        {
            set { BodyType = value ? BodyType.Static : BodyType.Dynamic; }
        }

        public BodyType BodyType
        {
            set { body.BodyType = (AetherBodyType)value; }
        }

        public float Restitution
        {
            set
            {
                foreach (AetherFixture fixture in body.FixtureList)
                    fixture.Restitution = value;
            }
        }

        public float Friction
        {
            set
            {
                foreach (AetherFixture fixture in body.FixtureList)
                    fixture.Friction = value;
            }
        }

        public Vector2 LinearVelocity
        {
            get { return body.LinearVelocity; }
            set { body.LinearVelocity = value; }
        }

        public object UserData { get; set; }

        public List<Fixture> FixtureList { get; private set; }
    }

    public class Fixture
    {
        readonly AetherFixture fixture;

        internal Fixture(AetherFixture fixture, Body body)
        {
            this.fixture = fixture;
            fixture.Tag = this;
            Body = body;
        }

        public Body Body { get; private set; }

        public Collision.Shapes.ShapeType ShapeType
        {
            get { return (Collision.Shapes.ShapeType)fixture.Shape.ShapeType; }
        }

        public Category CollidesWith
        {
            set { fixture.CollidesWith = value; }
        }
    }
}
