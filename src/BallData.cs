/*
 * Holds per-ball animation state stored in each physics ball's UserData. It records whether the
 * ball is normal, flashing or destroyed, along with a frame counter, a frame timer, the time per
 * frame and the number of frames. The properties are plain get/set pairs with no checks, and the
 * constructor supplies defaults.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace Quadrilatering
{
    /// <summary>
    /// Types of possible animations, when a ball hits the wall
    /// </summary>
    enum BallAnimationType 
    { 
        /// <summary>
        /// Only balls in this state count in PhysQuadrilateral.ContainsBall.
        /// </summary>
        Normal, 
        Flashing, 
        Destroyed 
    };

    class BallData
    {
        private float _animationTime;
        /// <summary>
        /// time elapsed in animations - time remaining
        /// </summary>
        public float animationTime
        {
            get { return _animationTime; }
            set { _animationTime = value; }
        }

        /// <summary>
        /// state of ball - contact with wall or not
        /// </summary>
        private BallAnimationType _animationType;
        public BallAnimationType animationType
        {
            get { return _animationType; }
            set { _animationType = value; }
        }

        private int _animationFrame;
        public int animationFrame
        {
            get { return _animationFrame; }
            set { _animationFrame = value; }
        }

        private float _frameTimer;
        public float frameTimer
        {
            get { return _frameTimer; }
            set { _frameTimer = value; }
        }

        //duration for each animation frame
        private float _frameInterval;
        public float frameInterval
        {
            get { return _frameInterval; }
            set { _frameInterval = value; }
        }

        private int _totalFrames;
        public int totalFrames
        {
            get { return _totalFrames; }
            set { _totalFrames = value; }
        }

        /// <summary>
        /// class representing pixel data → animation for hit walls
        /// </summary>
        public BallData(float fi = 100.0f, float at = 0.0f, int tf = 1, BallAnimationType bat = BallAnimationType.Normal, int af = 0)
        {
            animationTime = at;
            animationType = bat;
            animationFrame = af;
            // The frame timer always starts at zero. With the defaults a ball is Normal, on frame
            // 0 of 1, with a frame interval of 100.
            frameTimer = 0;
            frameInterval = fi;
            totalFrames = tf;
        }
    }
}
