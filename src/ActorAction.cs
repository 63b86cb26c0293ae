/*
 * Names the five moves an actor can make, sideways or jumping.
 */
using Microsoft.Xna.Framework;

namespace telronix
{
    enum ActorAction { MoveLeft, MoveRight, Jump, JumpLeft, JumpRight };
}
