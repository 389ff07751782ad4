// Stand-in for XNA 3.1 graphics (Microsoft.Xna.Framework.Graphics), written for this machine
// where the framework is not served. It draws no picture: the console is the screen. The text
// that sprite batches draw between two Presents is printed at the second one, as one line with
// the strings in the order drawn joined by " | ", when it differs from the line printed last.
// Models, effects and buffers draw nothing; an effect parameter keeps the value set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// SpriteBatch.DrawString is the only route to the console: both overloads pass just the string
    /// to GraphicsDevice.AddText, which Present drains under the same lock, so font, position,
    /// color and scale never reach the output. Effect, Model and their collections keep what the
    /// game sets so it can be read back, while buffers, declarations and render states only accept
    /// their arguments.
    /// </summary>
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b) : this(r, g, b, (byte)255) { }

        public Color(byte r, byte g, byte b, byte a) { R = r; G = g; B = b; A = a; }

        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color White { get { return new Color(255, 255, 255); } }
    }

    public enum ShaderProfile
    {
        PS_1_1,
        PS_2_0,
        PS_3_0,
    }

    public enum CullMode
    {
        None,
        CullClockwiseFace,
        CullCounterClockwiseFace,
    }

    public enum SpriteEffects
    {
        None,
        FlipHorizontally,
        FlipVertically,
    }

    public enum PrimitiveType
    {
        TriangleList,
    }

    public enum BufferUsage
    {
        None,
        WriteOnly,
    }

    public enum VertexElementFormat
    {
        Vector2,
        Vector3,
    }

    public enum VertexElementMethod
    {
        Default,
    }

    public enum VertexElementUsage
    {
        Position,
        TextureCoordinate,
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
    }

    public class RenderState
    {
        public bool AlphaBlendEnable { get; set; }
        public bool DepthBufferEnable { get; set; }
        public bool DepthBufferWriteEnable { get; set; }
        public CullMode CullMode { get; set; }
    }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public class VertexDeclaration
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) { }
    }

    public class VertexBuffer
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, Type vertexType, int elementCount, BufferUsage usage) { }

        public void SetData<T>(T[] data) where T : struct { }
    }

    public class IndexBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage) { }

        public void SetData<T>(T[] data) where T : struct { }
    }

    public class VertexStream
    {
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }
    }

    public class VertexStreamCollection
    {
        readonly VertexStream stream = new VertexStream();

        /// <summary>
        /// Every index returns this one stream, whereas XNA's device keeps a separate VertexStream
        /// for each stream index.
        /// </summary>
        public VertexStream this[int index] { get { return stream; } }
    }

    public class GraphicsDevice
    {
        readonly object textLock = new object();
        readonly List<string> drawnText = new List<string>();
        string lastPrinted = "";

        public GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            Viewport = new Viewport { Width = backBufferWidth, Height = backBufferHeight };
            RenderState = new RenderState();
            Vertices = new VertexStreamCollection();
        }

        public Viewport Viewport { get; set; }
        public RenderState RenderState { get; private set; }
        public bool IsDisposed { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public IndexBuffer Indices { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }

        public void Clear(Color color) { }

        /// <summary>Takes the call a real device would; nothing is drawn.</summary>
        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }

        /// <summary>Shows the frame: prints its text when it differs from the last line printed.</summary>
        public void Present()
        {
            lock (textLock)
            {
                string frame = string.Join(" | ", drawnText);
                drawnText.Clear();
                if (frame != lastPrinted)
                {
                    Console.WriteLine(frame);
                    lastPrinted = frame;
                }
            }
        }

        internal void AddText(string text)
        {
            lock (textLock)
                drawnText.Add(text);
        }
    }

    public class Texture
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    /// <summary>Fixed metrics: every character is 10 pixels wide, every line 20 pixels high.</summary>
    public class SpriteFont
    {
        const int CharacterWidth = 10;

        public int LineSpacing { get { return 20; } }

        public Vector2 MeasureString(string text)
        {
            string[] lines = text.Split('\n');
            return new Vector2(lines.Max(l => l.Length) * CharacterWidth, lines.Length * LineSpacing);
        }
    }

    public class SpriteBatch
    {
        public SpriteBatch(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }

        public GraphicsDevice GraphicsDevice { get; private set; }

        /// <summary>
        /// Begin and End track nothing here, so drawing outside a Begin/End pair is accepted,
        /// whereas XNA's SpriteBatch throws InvalidOperationException.
        /// </summary>
        public void Begin() { }
        public void End() { }

        public void Draw(Texture2D texture, Vector2 position, Color color) { }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            GraphicsDevice.AddText(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            GraphicsDevice.AddText(text);
        }
    }

    public class ModelBone
    {
        public int Index { get; internal set; }
        public Matrix Transform { get; set; }
    }

    public class ModelBoneCollection : List<ModelBone>
    {
    }

    public class ModelEffectCollection : List<Effect>
    {
    }

    public class ModelMesh
    {
        public ModelMesh() { Effects = new ModelEffectCollection(); }

        public ModelEffectCollection Effects { get; private set; }
        public ModelBone ParentBone { get; internal set; }

        public void Draw() { }
    }

    public class ModelMeshCollection : List<ModelMesh>
    {
    }

    /// <summary>A model of bones and meshes; the blank placeholder has one root bone and no mesh.</summary>
    public class Model
    {
        public Model()
        {
            Root = new ModelBone { Transform = Matrix.Identity };
            Bones = new ModelBoneCollection { Root };
            Meshes = new ModelMeshCollection();
        }

        public ModelBone Root { get; private set; }
        public ModelBoneCollection Bones { get; private set; }
        public ModelMeshCollection Meshes { get; private set; }
        public object Tag { get; set; }

        /// <summary>Bones hang from the root alone, so each absolute transform is its own times the root's.</summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            for (int i = 0; i < Bones.Count; i++)
                destinationBoneTransforms[i] = Bones[i] == Root ? Root.Transform : Bones[i].Transform * Root.Transform;
        }
    }

    /// <summary>Keeps the value last set; the placeholder effect makes one for any name asked for.</summary>
    public class EffectParameter
    {
        internal object Value;

        internal EffectParameter(string name) { Name = name; }

        public string Name { get; private set; }

        public void SetValue(bool value) { Value = value; }
        public void SetValue(float value) { Value = value; }
        public void SetValue(Vector3 value) { Value = value; }
        public void SetValue(Vector4 value) { Value = value; }
        public void SetValue(Matrix value) { Value = value; }
        public void SetValue(Matrix[] value) { Value = value; }
        public void SetValue(Texture value) { Value = value; }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                // A name the effect lacks is created and stored here, where XNA's collection gives
                // null, so a mistyped parameter name raises no error in this stub.
                if (!parameters.TryGetValue(name, out parameter))
                    parameters[name] = parameter = new EffectParameter(name);
                return parameter;
            }
        }
    }

    public class EffectPass
    {
        public void Begin() { }
        public void End() { }
    }

    public class EffectTechnique
    {
        internal EffectTechnique(string name)
        {
            Name = name;
            Passes = new List<EffectPass> { new EffectPass() };
        }

        public string Name { get; private set; }
        public List<EffectPass> Passes { get; private set; }
    }

    public class EffectTechniqueCollection
    {
        readonly List<EffectTechnique> techniques = new List<EffectTechnique>();

        internal EffectTechniqueCollection(params EffectTechnique[] techniques) { this.techniques.AddRange(techniques); }

        public EffectTechnique this[int index] { get { return techniques[index]; } }

        /// <summary>Null when the effect has no technique of that name.</summary>
        public EffectTechnique this[string name] { get { return techniques.FirstOrDefault(t => t.Name == name); } }
    }

    public class Effect
    {
        public Effect()
        {
            Parameters = new EffectParameterCollection();
            Techniques = new EffectTechniqueCollection(new EffectTechnique("Default"));
            CurrentTechnique = Techniques[0];
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public void Begin() { }
        public void End() { }
        public void CommitChanges() { }
    }
}
