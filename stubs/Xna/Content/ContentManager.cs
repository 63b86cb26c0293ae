// Stand-in for XNA 3.1's ContentManager and ContentLoadException. Each asset is a small text
// placeholder, <root>/<asset name>.txt under the program's own folder (backslashes in asset names
// work on any system). Its first line names the asset's type, with any settings after it:
//   Texture2D            a blank texture
//   TextureCube          a blank cube map
//   Effect               a blank effect
//   SpriteFont 48        a font of size 48 (points)
//   Model                a model, followed by one line per mesh, in order:
//   mesh turbine         a mesh named turbine, one part;  "mesh name 3" gives it three parts
// Each mesh hangs from its own bone under the root bone, and each part comes with a BasicEffect.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message)
            : base(message)
        {
        }

        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        internal const string PlaceholderExtension = ".txt";

        readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        string rootDirectory = string.Empty;

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        IServiceProvider ServiceProvider { get; set; }

        public string RootDirectory
        {
            get { return rootDirectory; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                rootDirectory = value;
            }
        }

        /// <summary>
        /// Loads an asset once; later loads of the same name return the same object until Unload.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            if (string.IsNullOrEmpty(assetName))
                throw new ArgumentNullException("assetName");

            string key = assetName.Replace('\\', '/');
            object asset;
            if (!loadedAssets.TryGetValue(key, out asset))
            {
                asset = ReadAsset(assetName, key);
                loadedAssets.Add(key, asset);
            }
            if (!(asset is T))
                throw new ContentLoadException("Error loading \"" + assetName + "\". The asset is a " + asset.GetType().Name + ", not a " + typeof(T).Name + ".");
            return (T)asset;
        }

        /// <summary>
        /// Disposes everything this manager loaded.
        /// </summary>
        public virtual void Unload()
        {
            foreach (object asset in loadedAssets.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            loadedAssets.Clear();
        }

        object ReadAsset(string assetName, string key)
        {
            string path = Path.Combine(AppContext.BaseDirectory, rootDirectory.Replace('\\', '/'), key + PlaceholderExtension);
            if (!File.Exists(path))
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");

            List<string[]> lines = new List<string[]>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0)
                    lines.Add(words);
            }
            if (lines.Count == 0)
                throw new ContentLoadException("Error loading \"" + assetName + "\". The placeholder is empty.");

            GraphicsDevice device = GetGraphicsDevice();
            string[] header = lines[0];
            try
            {
                switch (header[0])
                {
                    case "Texture2D":
                        return new Texture2D(device, 1, 1);
                    case "TextureCube":
                        return new TextureCube(device);
                    case "Effect":
                        return new Effect(device);
                    case "SpriteFont":
                        return new SpriteFont(float.Parse(header[1], CultureInfo.InvariantCulture));
                    case "Model":
                        return ReadModel(device, lines);
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". The placeholder is malformed.", e);
            }
            throw new ContentLoadException("Error loading \"" + assetName + "\". Unknown asset type " + header[0] + ".");
        }

        static Model ReadModel(GraphicsDevice device, List<string[]> lines)
        {
            List<ModelBone> bones = new List<ModelBone>();
            List<ModelMesh> meshes = new List<ModelMesh>();
            ModelBone root = new ModelBone(0, null, Matrix.Identity);
            bones.Add(root);
            for (int i = 1; i < lines.Count; i++)
            {
                string[] words = lines[i];
                if (words[0] != "mesh")
                    throw new FormatException("Expected a mesh line.");
                string name = words[1];
                int partCount = words.Length > 2 ? int.Parse(words[2], CultureInfo.InvariantCulture) : 1;
                ModelBone bone = new ModelBone(bones.Count, root, Matrix.Identity);
                bones.Add(bone);
                ModelMeshPart[] parts = new ModelMeshPart[partCount];
                for (int p = 0; p < partCount; p++)
                    parts[p] = new ModelMeshPart(new BasicEffect(device, null));
                meshes.Add(new ModelMesh(name, bone, parts));
            }
            return new Model(bones.ToArray(), meshes.ToArray());
        }

        GraphicsDevice GetGraphicsDevice()
        {
            IGraphicsDeviceService service = ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
            return service == null ? null : service.GraphicsDevice;
        }
    }
}
