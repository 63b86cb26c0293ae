// Stand-in for XNA 3.1's BasicEffect: no shader runs. Every property lives in a parameter of
// Parameters (as in XNA), so the values can be read back through Parameters and Clone copies them.
namespace Microsoft.Xna.Framework.Graphics
{
    public class BasicEffect : Effect
    {
        BasicDirectionalLight light0;
        BasicDirectionalLight light1;
        BasicDirectionalLight light2;

        /// <summary>
        /// This stub ignores effectPool; in XNA, effects built with the same pool share their
        /// shared parameters.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool)
            : base(device)
        {
            CreateLights();
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
            DiffuseColor = Vector3.One;
            EmissiveColor = Vector3.Zero;
            // XNA's SpecularColor and SpecularPower properties are absent from this stub, so these
            // defaults can be read or changed only through Parameters.
            Parameters["SpecularColor"].SetValue(Vector3.One);
            Parameters["SpecularPower"].SetValue(16f);
            Alpha = 1f;
            AmbientLightColor = Vector3.Zero;
            FogEnabled = false;
            FogStart = 0f;
            FogEnd = 1f;
            FogColor = Vector3.Zero;
            Parameters["EyePosition"].SetValue(Vector3.Zero);
            LightingEnabled = false;
            PreferPerPixelLighting = false;
            TextureEnabled = false;
            VertexColorEnabled = false;
            foreach (BasicDirectionalLight light in new[] { light0, light1, light2 })
            {
                light.Direction = Vector3.Forward;
                light.DiffuseColor = Vector3.One;
                light.SpecularColor = Vector3.Zero;
                light.Enabled = false;
            }
        }

        protected BasicEffect(GraphicsDevice device, BasicEffect clone)
            : base(device, clone)
        {
            CreateLights();
        }

        public Matrix World
        {
            get { return Parameters["World"].GetValueMatrix(); }
            set { Parameters["World"].SetValue(value); }
        }

        public Matrix View
        {
            get { return Parameters["View"].GetValueMatrix(); }
            set { Parameters["View"].SetValue(value); }
        }

        public Matrix Projection
        {
            get { return Parameters["Projection"].GetValueMatrix(); }
            set { Parameters["Projection"].SetValue(value); }
        }

        public Vector3 DiffuseColor
        {
            get { return Parameters["DiffuseColor"].GetValueVector3(); }
            set { Parameters["DiffuseColor"].SetValue(value); }
        }

        public Vector3 EmissiveColor
        {
            get { return Parameters["EmissiveColor"].GetValueVector3(); }
            set { Parameters["EmissiveColor"].SetValue(value); }
        }

        public float Alpha
        {
            get { return Parameters["Alpha"].GetValueSingle(); }
            set { Parameters["Alpha"].SetValue(value); }
        }

        public Vector3 AmbientLightColor
        {
            get { return Parameters["AmbientLightColor"].GetValueVector3(); }
            set { Parameters["AmbientLightColor"].SetValue(value); }
        }

        public bool FogEnabled
        {
            get { return Parameters["FogEnabled"].GetValueBoolean(); }
            set { Parameters["FogEnabled"].SetValue(value); }
        }

        public float FogStart
        {
            get { return Parameters["FogStart"].GetValueSingle(); }
            set { Parameters["FogStart"].SetValue(value); }
        }

        public float FogEnd
        {
            get { return Parameters["FogEnd"].GetValueSingle(); }
            set { Parameters["FogEnd"].SetValue(value); }
        }

        public Vector3 FogColor
        {
            get { return Parameters["FogColor"].GetValueVector3(); }
            set { Parameters["FogColor"].SetValue(value); }
        }

        public bool LightingEnabled
        {
            get { return Parameters["LightingEnabled"].GetValueBoolean(); }
            set { Parameters["LightingEnabled"].SetValue(value); }
        }

        public bool PreferPerPixelLighting
        {
            get { return Parameters["PreferPerPixelLighting"].GetValueBoolean(); }
            set { Parameters["PreferPerPixelLighting"].SetValue(value); }
        }

        public Texture2D Texture
        {
            get { return Parameters["BasicTexture"].GetValueTexture2D(); }
            set { Parameters["BasicTexture"].SetValue(value); }
        }

        public bool TextureEnabled
        {
            get { return Parameters["TextureEnabled"].GetValueBoolean(); }
            set { Parameters["TextureEnabled"].SetValue(value); }
        }

        public bool VertexColorEnabled
        {
            get { return Parameters["VertexColorEnabled"].GetValueBoolean(); }
            set { Parameters["VertexColorEnabled"].SetValue(value); }
        }

        public BasicDirectionalLight DirectionalLight0
        {
            get { return light0; }
        }

        public BasicDirectionalLight DirectionalLight1
        {
            get { return light1; }
        }

        public BasicDirectionalLight DirectionalLight2
        {
            get { return light2; }
        }

        /// <summary>
        /// XNA's three-light rig: key, fill and back light, with a dim blue ambient.
        /// </summary>
        public void EnableDefaultLighting()
        {
            LightingEnabled = true;
            AmbientLightColor = new Vector3(0.05333332f, 0.09882354f, 0.1819608f);

            light0.Direction = new Vector3(-0.5265408f, -0.5735765f, -0.6275069f);
            light0.DiffuseColor = new Vector3(1f, 0.9607844f, 0.8078432f);
            light0.SpecularColor = new Vector3(1f, 0.9607844f, 0.8078432f);
            light0.Enabled = true;

            light1.Direction = new Vector3(0.7198464f, 0.3420201f, 0.6040227f);
            light1.DiffuseColor = new Vector3(0.9647059f, 0.7607844f, 0.4078432f);
            light1.SpecularColor = Vector3.Zero;
            light1.Enabled = true;

            light2.Direction = new Vector3(0.4545195f, -0.7660444f, 0.4545195f);
            light2.DiffuseColor = new Vector3(0.3231373f, 0.3607844f, 0.3937255f);
            light2.SpecularColor = new Vector3(0.3231373f, 0.3607844f, 0.3937255f);
            light2.Enabled = true;
        }

        public override Effect Clone(GraphicsDevice device)
        {
            return new BasicEffect(device, this);
        }

        void CreateLights()
        {
            light0 = new BasicDirectionalLight(Parameters, "DirLight0");
            light1 = new BasicDirectionalLight(Parameters, "DirLight1");
            light2 = new BasicDirectionalLight(Parameters, "DirLight2");
        }
    }

    /// <summary>
    /// One of BasicEffect's lights; its values live in the effect's parameters.
    /// </summary>
    public sealed class BasicDirectionalLight
    {
        readonly EffectParameter direction;
        readonly EffectParameter diffuseColor;
        readonly EffectParameter specularColor;
        readonly EffectParameter enabled;

        internal BasicDirectionalLight(EffectParameterCollection parameters, string prefix)
        {
            direction = parameters[prefix + "Direction"];
            diffuseColor = parameters[prefix + "DiffuseColor"];
            specularColor = parameters[prefix + "SpecularColor"];
            enabled = parameters[prefix + "Enabled"];
        }

        public Vector3 Direction
        {
            get { return direction.GetValueVector3(); }
            set { direction.SetValue(value); }
        }

        public Vector3 DiffuseColor
        {
            get { return diffuseColor.GetValueVector3(); }
            set { diffuseColor.SetValue(value); }
        }

        public Vector3 SpecularColor
        {
            get { return specularColor.GetValueVector3(); }
            set { specularColor.SetValue(value); }
        }

        public bool Enabled
        {
            get { return enabled.GetValueBoolean(); }
            set { enabled.SetValue(value); }
        }
    }
}
