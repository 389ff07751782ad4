// Stand-in for the XSI runtime for XNA (XSIXNARuntime), written for this machine where it is not
// served. The SAS container keeps the camera, light and transform matrices, derives their
// products and hands them to effect parameters by name; the animation types carry no clips
// (the blank placeholder models have no animation data).
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XSIXNARuntime
{
    public class XSISASCamera
    {
        public Vector2 NearFarClipping;
        public Vector3 Position;
    }

    public class XSISASPointLight
    {
        public Vector4 Color;
        public Vector4 Position;
        public float Range;
    }

    public class XSISASContainer
    {
        public Matrix View = Matrix.Identity;
        public Matrix Projection = Matrix.Identity;
        public Matrix Model = Matrix.Identity;
        public Matrix ViewProjection = Matrix.Identity;
        public Matrix ModelView = Matrix.Identity;
        public Matrix ModelViewProjection = Matrix.Identity;

        public XSISASCamera Camera = new XSISASCamera();
        public List<XSISASPointLight> PointLights = new List<XSISASPointLight>();

        public void ComputeViewAndProjection()
        {
            ViewProjection = View * Projection;
            ComputeModel();
        }

        public void ComputeModel()
        {
            ModelView = Model * View;
            ModelViewProjection = Model * ViewProjection;
        }

        /// <summary>Gives a parameter the value of the same name; a null parameter is ignored.</summary>
        public void SetEffectParameterValue(EffectParameter parameter)
        {
            if (parameter == null)
                return;
            switch (parameter.Name)
            {
                case "View": parameter.SetValue(View); break;
                case "Projection": parameter.SetValue(Projection); break;
                case "Model": parameter.SetValue(Model); break;
                case "ViewProjection": parameter.SetValue(ViewProjection); break;
                case "ModelView": parameter.SetValue(ModelView); break;
                case "ModelViewProjection": parameter.SetValue(ModelViewProjection); break;
                case "lightpos0":
                    if (PointLights.Count > 0) parameter.SetValue(PointLights[0].Position);
                    break;
                case "lightcol0":
                    if (PointLights.Count > 0) parameter.SetValue(PointLights[0].Color);
                    break;
            }
        }
    }

    /// <summary>One animation clip of a model.</summary>
    public class XSIAnimationContent
    {
        public void BindModelBones(Model model) { }

        public void PlayBack(TimeSpan elapsed, float speed) { }
    }

    /// <summary>The animation data a model carries in its Tag.</summary>
    public class XSIAnimationData
    {
        public Dictionary<string, XSIAnimationContent> RuntimeAnimationContentDictionary = new Dictionary<string, XSIAnimationContent>();

        public Matrix[] BoneTransforms { get; private set; }

        public void ResolveBones(Model model) { }

        /// <summary>With no clip moving a bone, the skinning transforms are the bones' own.</summary>
        public void ComputeBoneTransforms(Matrix[] transforms)
        {
            BoneTransforms = (Matrix[])transforms.Clone();
        }
    }
}
