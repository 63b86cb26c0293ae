// Stand-in for XNA 3.1's IGameComponent: what the game's component collection holds.
namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
        void Initialize();
    }
}
