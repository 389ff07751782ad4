/*
 * Abstract base for a placed 3D model: it keeps a position, a Z rotation and a model loaded from a
 * named asset, and builds the world matrix that Draw passes on. The Position and Rotation setters
 * each rebuild transformMatrix as RotationMatrix times a translation, keeping it in step with
 * both. LoadContent has to run before Draw, since Draw reads the model from modelAsset.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LanroTor
{
    public abstract class GameObject
    {
        public ModelAsset modelAsset;
        public string Name;
        string modelassetFile;

        public string ModelAssetFile { get { return modelassetFile; } }
        public List<BoundingBox> boundingBoxes = new List<BoundingBox>();

        Vector3 position;
        public Vector3 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
                // Rotation comes before translation, so the model turns about its own origin and
                // is then moved to the position.
                transformMatrix = RotationMatrix * Matrix.CreateTranslation(value);
            }
        }
        /// <summary>
        /// Holds the all-zero default matrix until Position is set or Rotation changes.
        /// </summary>
        public Matrix transformMatrix;
        public Vector3 Velocity = Vector3.Zero;
        public Vector3 color;
        public Color factionColor;

        public abstract float MaxSpeed { get; }

        float orientation;
        public float Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
            }
        }

        float rotation;
        public float Rotation
        {
            get { return rotation; }
            set
            {
                // Assigning the current value leaves both matrices as they are.
                if (rotation != value)
                {
                    rotation = value;
                    // A fixed quarter turn about X is applied first, then the turn about Z; for
                    // rotation 0 this equals the initial RotationMatrix.
                    RotationMatrix = Matrix.CreateRotationX(MathHelper.PiOver2) * Matrix.CreateRotationZ(rotation);
                    transformMatrix = RotationMatrix * Matrix.CreateTranslation(position);
                }
            }
        }
        public Matrix RotationMatrix = Matrix.CreateRotationX(MathHelper.PiOver2);
        float currentSpeed = 0.2f;
        public float Speed
        {
            get { return currentSpeed; }
            set { currentSpeed = value; }
        }
        bool isHit;
        public bool IsHit
        {
            get { return isHit; }
            set { isHit = value; }
        }

        protected GameObject(string ModelAssetName, string name)
        {
            modelassetFile = ModelAssetName;
            Name = name;
        }


        public void LoadContent(ContentManager content)
        {
            modelAsset = new ModelAsset(ModelAssetFile, content);
        }
        public virtual void Update(GameTime gameTime)
        {
            // Only the first animation is advanced, by the frame's elapsed time, and only when a
            // model with at least one animation is loaded.
            if (modelAsset != null && modelAsset.CrosswalkModel != null &&
                modelAsset.Animations != null && modelAsset.Animations.Count > 0
                )
            {
                if (modelAsset.Animations.Count > 0)
                    modelAsset.Animations[0].PlayBack(gameTime.ElapsedGameTime, 1); // notice that update has to happen here...
            }
        }
        public virtual void Draw(GameTime gameTime)
        {
            GameGlobals.DrawModel(ref modelAsset.CrosswalkModel, ref transformMatrix, color);
        }
    }
}
