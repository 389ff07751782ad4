using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace LanroTor
{
    /// <summary>
    /// This draws a textured sphere around the scene to display the sky.
    /// </summary>
    public class SkyBox : Microsoft.Xna.Framework.DrawableGameComponent
    {
        #region Member Variables

        /// <summary>
        ///A reference back to the ContentManager.
        /// </summary>
        private ContentManager content;

        /// <summary>
        ///This is the Sphere we will texture to create the sky.
        ///Once loaded, we can call sphere.Render(GraphicsDevice) to draw 
        ///the object.
        /// </summary>
        private SphereBox skyBox;

        /// <summary>
        ///This is the effect file we use to texture the sky.
        /// </summary>
        private Effect effectSkybox;

        /// <summary>
        ///These are the effect parameters we set each frame.
        ///The function LoadContent() gets values for these.
        /// </summary>
        private EffectParameter paramWorld;
        private EffectParameter paramView;
        private EffectParameter paramProjection;
        private EffectParameter paramDiffuseTexture;

        ///<summary>
        ///This is the actual texture that we apply to the object.
        /// </summary>
        private Texture2D skyBoxTexture;

        /// <summary>
        ///These pieces of information are for the SphereBox object.
        /// </summary>
        private int hfaces;
        private int vfaces;
        /// <summary>
        /// Defaults: 5 by 5 faces, UVs tiled 16 by 8, size 100000.
        /// </summary>
        private int uscale;
        private int vscale;
        private float size;

        /// <summary>
        /// Rotation of the sky around the X axis, in degrees.
        /// </summary>
        public float SkyboxRotationX
        {
            get { return skyboxRotationX; }
            set
            {
                // Only one wrap is applied, so values in (-360, 720] land in [0, 360]: 370 becomes
                // 10 and -30 becomes 330. Exactly 360 stays 360.
                skyboxRotationX = value;
                if (skyboxRotationX > 360f)
                {
                    skyboxRotationX -= 360f;
                }
                if (skyboxRotationX < 0f)
                {
                    skyboxRotationX += 360f;
                }
            }

        }

        /// <summary>
        /// Rotation about the Y axis, in degrees, wrapped the same way as X.
        /// </summary>
        public float SkyboxRotationY
        {
            get { return skyboxRotationY; }
            set
            {
                skyboxRotationY = value;
                if (skyboxRotationY > 360f)
                {
                    skyboxRotationY -= 360f;
                }
                if (skyboxRotationY < 0f)
                {
                    skyboxRotationY += 360f;
                }
            }
        }

        Matrix worldMatrix = Matrix.Identity;
        float skyboxRotationX = 0f;
        float skyboxRotationY = 0f;

        /// <summary>
        /// Matrices that I use to draw the object.
        /// </summary>
        Matrix viewMatrix;
        Matrix projectionMatrix;


        #endregion

        #region Initialization
        /// <summary>
        /// It is likely that I may have several skyboxes that I want to draw.  This is the
        ///recommended method of using the object, but if you need more customization then
        ///just use the bigger constructor. (below)
        /// </summary>
        /// <param name="game">The game to attach to.</param>
        public SkyBox(Game game)
            : base(game)
        {

            // Both constructors take the shared content manager from GameGlobals, so it must be
            // set before LoadContent runs.
            this.content = GameGlobals.content;

            hfaces = 5;
            vfaces = 5;
            uscale = 16;
            vscale = 8;
            size = 100000;


        }

        /// <summary>
        /// This is the bigger constructor method.  
        /// </summary>
        /// <param name="game">A link to the game.</param>
        /// <param name="Size">The size.</param>
        /// <param name="hFaces">The number of horizontal faces.</param>
        /// <param name="vFaces">The number of vertical faces.</param>
        /// <param name="uScaleTiling">The UV U axis scale.</param>
        /// <param name="vScaleTiling">The UV V axis scale.</param>
        public SkyBox(Game game, float Size, int hFaces, int vFaces, int uScaleTiling, int vScaleTiling)
            : base(game)
        {
            this.content = GameGlobals.content;

            hfaces = hFaces;
            vfaces = vFaces;
            uscale = uScaleTiling;
            vscale = vScaleTiling;

            size = Size;

        }
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// This loads the content and initalizes what we need to render with.
        /// </summary>
        protected override void LoadContent()
        {
            //load the effect file and skybox.
            effectSkybox = content.Load<Effect>("Effects/SkyEffect");
            skyBoxTexture = content.Load<Texture2D>("Textures/circuitmap");

            //load the Parameter Bindings.
            paramWorld = effectSkybox.Parameters["World"];
            // These names must match the effect's parameters, because Draw calls SetValue on each
            // one without checking.
            paramView = effectSkybox.Parameters["View"];
            paramProjection = effectSkybox.Parameters["Projection"];
            paramDiffuseTexture = effectSkybox.Parameters["DiffuseTexture"];

            //make a sphere
            skyBox = new SphereBox(size, hfaces, vfaces);
            skyBox.TileUVs(uscale, vscale);
            skyBox.LoadContent(base.GraphicsDevice);


            // The aspect ratio is fixed at 1 whatever the viewport; near plane 10, far plane
            // twice the sphere's size, so the whole sphere lies within it.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 10,
              size * 2);
           
            Vector3 eye = GameGlobals.CameraDefaultPosition;
            // X and Y come from the default camera position, but Z is forced to 100. The view is
            // fixed after load, so the sky moves only through the world matrix.
            eye.Z = 100;
            //set up the view matrix and projection matrix.
            viewMatrix = Matrix.CreateLookAt(eye,
                                            Vector3.Zero, Vector3.Up);


            base.LoadContent();
        }

        #endregion
        #region Draw
        //Draw the object.
        public override void Draw(GameTime gameTime)
        {
            //This applies some transformations that we need and sets the texture.
            paramView.SetValue(viewMatrix);
            paramProjection.SetValue(projectionMatrix);
            paramDiffuseTexture.SetValue(skyBoxTexture);

            // calculate rotation matrix from yaw ( rotation on Y ) and pitch ( rotation on x)
            Matrix rotMat = Matrix.CreateRotationX(MathHelper.ToRadians(skyboxRotationX))
                * Matrix.CreateRotationY(MathHelper.ToRadians(skyboxRotationY));

            //Begin the effect and pass.
            effectSkybox.Begin();
            // Parameters set after the pass has begun only reach the device through CommitChanges.
            effectSkybox.Techniques[0].Passes[0].Begin();

              // World is set only here. The X rotation is applied before the Y rotation.
              paramWorld.SetValue(rotMat);
                paramView.SetValue(viewMatrix);

            paramProjection.SetValue(projectionMatrix);
            paramDiffuseTexture.SetValue(skyBoxTexture);

            effectSkybox.CommitChanges();
            // With culling off, the sphere's faces draw whatever their winding, which lets them
            // show from inside.
            base.GraphicsDevice.RenderState.CullMode = CullMode.None;

                //this technique makes it so we do not write to the Z-buffer.
                base.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
                // With depth writes off, the sky leaves the Z-buffer untouched, so geometry drawn
                // afterwards is not hidden by it.
                skyBox.Render(base.GraphicsDevice);
                
            //re-enable depth.
                base.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;

     


            // Restores the device's default cull mode for everything drawn after the sky.
            GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;

            effectSkybox.Techniques[0].Passes[0].End();
            effectSkybox.End();

            base.Draw(gameTime);
        }
        #endregion
    }
}
