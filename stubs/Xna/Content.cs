// Stand-in for the XNA 3.1 content pipeline (Microsoft.Xna.Framework.Content), written for this
// machine where the framework is not served. No asset files are shipped: every asset loads as a
// blank placeholder of the type asked for, the same object for the same name until Unload.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        /// <summary>A blank Texture2D, SpriteFont, Model or Effect.</summary>
        public T Load<T>(string assetName)
        {
            lock (loaded)
            {
                object asset;
                if (!loaded.TryGetValue(assetName, out asset))
                {
                    if (typeof(T) == typeof(Texture2D))
                        asset = new Texture2D(null, 1, 1);
                    else if (typeof(T) == typeof(SpriteFont))
                        asset = new SpriteFont();
                    else if (typeof(T) == typeof(Model))
                        asset = new Model();
                    else if (typeof(T) == typeof(Effect))
                        asset = new Effect();
                    else
                        throw new NotSupportedException("No placeholder for " + typeof(T).Name + " " + assetName);
                    loaded[assetName] = asset;
                }
                return (T)asset;
            }
        }

        public void Unload()
        {
            lock (loaded)
                loaded.Clear();
        }
    }
}
