// Stand-in for XNA 3.1's Effect and its parameters, technique and passes. No shader runs: an
// effect is a set of named parameters holding the values set on them. A blank effect (loaded from
// a placeholder) does not know its shader's declarations, so a parameter comes into being when it
// is first looked up by name; its technique has one pass.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class EffectPool
    {
    }

    public class Effect : GraphicsResource
    {
        /// <summary>
        /// A copy of cloneSource's parameter values.
        /// </summary>
        protected Effect(GraphicsDevice graphicsDevice, Effect cloneSource)
            : this(graphicsDevice)
        {
            foreach (EffectParameter parameter in cloneSource.Parameters.Items)
                Parameters[parameter.Name].CopyValueFrom(parameter);
        }

        internal Effect(GraphicsDevice graphicsDevice)
            : base(graphicsDevice)
        {
            Parameters = new EffectParameterCollection();
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }

        public EffectTechnique CurrentTechnique { get; private set; }

        public void Begin()
        {
        }

        public void End()
        {
        }

        public void CommitChanges()
        {
        }

        public virtual Effect Clone(GraphicsDevice device)
        {
            return new Effect(device, this);
        }
    }

    public sealed class EffectParameterCollection
    {
        internal readonly List<EffectParameter> Items = new List<EffectParameter>();

        internal EffectParameterCollection()
        {
        }

        public EffectParameter this[string name]
        {
            get
            {
                foreach (EffectParameter parameter in Items)
                {
                    if (parameter.Name == name)
                        return parameter;
                }
                EffectParameter added = new EffectParameter(name);
                Items.Add(added);
                return added;
            }
        }
    }

    /// <summary>
    /// Holds the last value set. An array is copied, as the value lives in the effect, not in the
    /// caller's array. A value never set reads as zero.
    /// </summary>
    public sealed class EffectParameter
    {
        object value;

        internal EffectParameter(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        internal void SetValue(bool value) { this.value = value; }
        public void SetValue(bool[] value) { this.value = (bool[])value.Clone(); }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(Vector3 value) { this.value = value; }
        public void SetValue(Vector4 value) { this.value = value; }
        public void SetValue(Matrix value) { this.value = value; }
        public void SetValue(Texture value) { this.value = value; }

        public float GetValueSingle() { return Get<float>(); }
        public Vector3 GetValueVector3() { return Get<Vector3>(); }

        internal bool GetValueBoolean() { return Get<bool>(); }
        internal Matrix GetValueMatrix() { return Get<Matrix>(); }
        internal Texture2D GetValueTexture2D() { return Get<Texture2D>(); }

        internal void CopyValueFrom(EffectParameter source)
        {
            Array array = source.value as Array;
            value = array != null ? array.Clone() : source.value;
        }

        T Get<T>()
        {
            if (value == null)
                return default(T);
            if (!(value is T))
                throw new InvalidCastException("Effect parameter " + Name + " holds a " + value.GetType().Name + ", not a " + typeof(T).Name + ".");
            return (T)value;
        }
    }

    /// <summary>
    /// The technique of a stand-in effect: one pass.
    /// </summary>
    public sealed class EffectTechnique
    {
        internal EffectTechnique()
        {
            Passes = new EffectPassCollection();
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public sealed class EffectPassCollection
    {
        readonly EffectPass[] passes = { new EffectPass() };

        internal EffectPassCollection()
        {
        }

        public IEnumerator<EffectPass> GetEnumerator()
        {
            return ((IEnumerable<EffectPass>)passes).GetEnumerator();
        }
    }

    public sealed class EffectPass
    {
        internal EffectPass()
        {
        }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
