// Stand-in for XNA 3.1's GameServiceContainer: services of the game, looked up by type.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        Dictionary<Type, object> services = new Dictionary<Type, object>();

        internal void AddService(Type type, object provider)
        {
            services.Add(type, provider);
        }

        public object GetService(Type serviceType)
        {
            object provider;
            services.TryGetValue(serviceType, out provider);
            return provider;
        }
    }
}
