using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using XSIXNARuntime;



namespace LanroTor
{
    /// <summary>
    /// Holds a loaded XSI model together with its animation clips, bound to the model's bones.
    /// </summary>
    public class ModelAsset
    {
        public Model CrosswalkModel;
        public List<XSIAnimationContent> Animations;
        public string FilePath;
        public int AnimationIndex = 0;
        public int OldAnimationIndex = 0;


        public ModelAsset(string AssetPath, ContentManager content)
        {
            // The path is stored only after loading, so FilePath stays null if Load throws.
            LoadContent(AssetPath, content);
            FilePath = AssetPath;
        }

        /// <summary>
        /// Loads this object's assets: Stream 3D Core Model and Animations()
        /// </summary>
        public void LoadContent(string AssetPath, ContentManager content)
        {
            // Load the '.xnb' file
            // After that we can retrieve our animation content
            CrosswalkModel = content.Load<Model>(AssetPath);

            // Now create the single Animation objects that make up the entire animation sequence
            // in the model:
            // (The animation data is defined in the TAG section of the Model)

            Animations = new List<XSIAnimationContent>();

            // Models built without XSI animation data have a different Tag, or none; they load
            // with an empty Animations list.
            XSIAnimationData animationData = CrosswalkModel.Tag as XSIAnimationData;

            if (animationData != null)
            {
                // Every clip is bound to this model's bones before the remaining bones are
                // resolved.
                foreach (KeyValuePair<string, XSIAnimationContent> pair in animationData.RuntimeAnimationContentDictionary)
                {
                    // Bind Animation to model
                    pair.Value.BindModelBones(CrosswalkModel);

                    // add to animations list
                    Animations.Add(pair.Value);
                }

                // Resolve all other bones for the animation
                animationData.ResolveBones(CrosswalkModel);
            }
        }
    }
}
