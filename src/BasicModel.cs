using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace LanroTor
{
    /// <summary>
    /// Ultimately, we know that all objects, whether they are animated or not, always 
    /// have position, rotation, and model information. For that reason, we have defined
    /// a common class called BasicModel, which deals with these concepts, so that other 
    /// classes can concern themselves with a higher level of behavior. This is useful in 
    /// games that have multiple types of objects, but where the majority of the objects 
    /// are not animated, as it avoids unnecessary overhead for the non-animated models.
    /// </summary>
    class BasicModel : GameObject
    {
        public Vector3 posEffectOffset;
        public Vector3 posTarget;
        
        public float TurnSpeed = 0.06f;

        public float CurrentRotationInput = 0.0f;
        public float CurrentVelocity = 0.0f;
        public bool ShowEffect = false;

        public override float MaxSpeed { get { return 0.0f; } }

        public bool TransitionFromRight = false;
        public bool TransitionOn = false;
        public bool TransitionOff = false;
        TimeSpan time = TimeSpan.FromSeconds(0.5);
        float transitionPosition = 1.0f;
        float transitionDelta;
        
        /// <summary>
        /// The model starts at the given position; posTarget must be set separately before a
        /// transition runs, since Update rebuilds Position from posTarget alone.
        /// </summary>
        public BasicModel(Vector3 startposition, string modelAssetName, string name)
            : base(modelAssetName, name)
        {
            this.Position = startposition;
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (TransitionOn)
            {
                // Fraction of the half-second transition covered this frame, e.g. a 16.7 ms frame
                // at 500 ms gives about 0.033, so the slide takes about 30 frames.
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                 time.TotalMilliseconds);

                // Sliding on runs the position from 1 down to 0; sliding off runs it from 0 up to
                // 1, so both share one counter.
                transitionPosition += transitionDelta * -1.0f;

                /// Update the transition position.
                if ((transitionPosition <= 0.0f) || (transitionPosition >= 1.0f))
                {
                    // Clamping keeps the slide from overshooting, so the offset ends exactly at 0
                    // or at the full 200 units.
                    transitionPosition = MathHelper.Clamp(transitionPosition, 0.0f, 1.0f);
                }
                // Squaring eases the motion: at 0.5 the offset is 0.25 * 200 = 50 units, so the
                // model slows as it nears its target.
                float slideAmount = (float)Math.Pow(transitionPosition, 2);
                if (TransitionFromRight)
                {
                    Position = new Vector3(posTarget.X + slideAmount * 200f, posTarget.Y, posTarget.Z);
                }
                else
                {
                    Position = new Vector3(posTarget.X - slideAmount * 200f, posTarget.Y, posTarget.Z);
                }

                // Exact float equality holds here because the clamped position reaches exactly 0,
                // which makes the offset exactly zero.
                if (Position.X == this.posTarget.X)
                {
                    TransitionOn = false;
                    
                }  
            }


            else if (TransitionOff)
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                 time.TotalMilliseconds);

                transitionPosition += transitionDelta * 1.0f;

                /// Update the transition position.
                if ((transitionPosition <= 0.0f) || (transitionPosition >= 1.0f))
                {
                    transitionPosition = MathHelper.Clamp(transitionPosition, 0.0f, 1.0f);
                }
                float slideAmount = (float)Math.Pow(transitionPosition, 2);
                if (TransitionFromRight)
                {
                   Position = new Vector3(posTarget.X + slideAmount * 200f, posTarget.Y, posTarget.Z);

                    // The off-transition ends once the model sits the full 200 units right of its
                    // target, which is when the position has been clamped to 1.
                    if (Position.X == this.posTarget.X + 200f)
                    {
                        TransitionOff = false;
                    } 
                }
                else
                {

                     Position = new Vector3(posTarget.X - slideAmount * 200f, posTarget.Y, posTarget.Z);

                     // Mirror of the right-hand case: the slide ends once the model sits 200 units
                     // left of its target.
                     if (Position.X == this.posTarget.X - 200f)
                     {
                         TransitionOff = false;
                     } 
                }

                    
               
            }
            
            }
        public void UpdateEffect()
        {
          
        }
    }
}
