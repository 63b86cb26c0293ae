// Stand-in for XNA 3.1's Model, ModelMesh, ModelMeshPart and ModelBone: the mesh and bone structure
// of a model, with an effect per part; drawing runs the effects' passes and draws nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class Model
    {
        internal Model(ModelBone[] bones, ModelMesh[] meshes)
        {
            Bones = new ModelBoneCollection(bones);
            Meshes = new ModelMeshCollection(meshes);
        }

        public ModelBoneCollection Bones { get; private set; }

        public ModelMeshCollection Meshes { get; private set; }

        /// <summary>
        /// Each bone's transform combined with its parents' (bones come parent first).
        /// </summary>
        public void CopyAbsoluteBoneTransformsTo(Matrix[] destinationBoneTransforms)
        {
            // Unlike XNA, the array is not checked: XNA throws ArgumentNullException for null and
            // ArgumentOutOfRangeException when it is shorter than Bones, while this loop throws
            // IndexOutOfRangeException, or does nothing when there are no bones.
            foreach (ModelBone bone in Bones)
            {
                if (bone.Parent == null)
                    destinationBoneTransforms[bone.Index] = bone.Transform;
                else
                    destinationBoneTransforms[bone.Index] = bone.Transform * destinationBoneTransforms[bone.Parent.Index];
            }
        }
    }

    public sealed class ModelBone
    {
        internal ModelBone(int index, ModelBone parent, Matrix transform)
        {
            Index = index;
            Parent = parent;
            Transform = transform;
        }

        public int Index { get; private set; }

        /// <summary>
        /// Parent and Transform are internal here, and Transform cannot be set; XNA's ModelBone
        /// exposes both publicly, and its Transform is settable.
        /// </summary>
        internal ModelBone Parent { get; private set; }

        internal Matrix Transform { get; private set; }
    }

    public sealed class ModelMesh
    {
        readonly List<Effect> effects = new List<Effect>();

        internal ModelMesh(string name, ModelBone parentBone, ModelMeshPart[] parts)
        {
            Name = name;
            ParentBone = parentBone;
            MeshParts = new ModelMeshPartCollection(parts);
            Effects = new ModelEffectCollection(effects);
            foreach (ModelMeshPart part in parts)
                part.Mesh = this;
            UpdateEffects();
        }

        public string Name { get; private set; }

        public ModelBone ParentBone { get; private set; }

        public ModelMeshPartCollection MeshParts { get; private set; }

        /// <summary>
        /// The distinct effects of the parts, kept up to date when a part's effect is replaced.
        /// </summary>
        public ModelEffectCollection Effects { get; private set; }

        /// <summary>
        /// Runs each effect's passes; the parts have no geometry to draw.
        /// </summary>
        public void Draw()
        {
            foreach (Effect effect in effects)
            {
                effect.Begin();
                foreach (EffectPass pass in effect.CurrentTechnique.Passes)
                {
                    pass.Begin();
                    pass.End();
                }
                effect.End();
            }
        }

        internal void UpdateEffects()
        {
            effects.Clear();
            foreach (ModelMeshPart part in MeshParts)
            {
                if (part.Effect != null && !effects.Contains(part.Effect))
                    effects.Add(part.Effect);
            }
        }
    }

    public sealed class ModelMeshPart
    {
        Effect effect;

        internal ModelMeshPart(Effect effect)
        {
            this.effect = effect;
        }

        internal ModelMesh Mesh { get; set; }

        public Effect Effect
        {
            get { return effect; }
            set
            {
                effect = value;
                if (Mesh != null)
                    Mesh.UpdateEffects();
            }
        }
    }

    public sealed class ModelBoneCollection : ReadOnlyCollection<ModelBone>
    {
        internal ModelBoneCollection(IList<ModelBone> bones)
            : base(bones)
        {
        }
    }

    public sealed class ModelMeshCollection : ReadOnlyCollection<ModelMesh>
    {
        internal ModelMeshCollection(IList<ModelMesh> meshes)
            : base(meshes)
        {
        }

        public ModelMesh this[string meshName]
        {
            get
            {
                foreach (ModelMesh mesh in this)
                {
                    if (mesh.Name == meshName)
                        return mesh;
                }
                throw new KeyNotFoundException("No mesh named " + meshName + ".");
            }
        }
    }

    public sealed class ModelMeshPartCollection : ReadOnlyCollection<ModelMeshPart>
    {
        internal ModelMeshPartCollection(IList<ModelMeshPart> parts)
            : base(parts)
        {
        }
    }

    public sealed class ModelEffectCollection : ReadOnlyCollection<Effect>
    {
        internal ModelEffectCollection(IList<Effect> effects)
            : base(effects)
        {
        }
    }
}
