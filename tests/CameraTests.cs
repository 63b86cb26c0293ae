/*
 * Checks the camera's projection and view matrices by projecting points by hand and comparing them
 * with expected screen or view coordinates. Each test starts a fresh game through GameDriver and
 * reads the camera from the shared engine state. The projection checks assume the default camera
 * uses a 100 degree horizontal field of view on a 960 by 540 window.
 */
using System;
using Microsoft.Xna.Framework;
using telronix;
using Xunit;

namespace tests
{
    public class CameraTests
    {
        /// <summary>
        /// Vector3.Transform leaves out the fourth clip-space component, so w is built from the
        /// fourth column and the result is divided by it to give normalized device coordinates. For
        /// a standard perspective with M34 = -1 and M44 = 0, a point at z = -3 gets w = 3.
        /// </summary>
        static Vector3 Project(CameraComponent camera, Vector3 p)
        {
            Matrix m = camera.ProjectionMatrix;
            float w = p.X * m.M14 + p.Y * m.M24 + p.Z * m.M34 + m.M44;
            return Vector3.Transform(p, m) / w;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).Length() < 1e-4f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void FieldOfViewIsHorizontalAndTheHeightFollowsTheAspect()
        {
            GameDriver.Start();
            CameraComponent camera = EngineState.Instance.Camera;
            // At depth 3, half of a 100 degree horizontal field of view reaches 3 * tan(50°), so
            // that point should land on the right or left edge, x = ±1.
            float edge = 3 * (float)Math.Tan(MathHelper.ToRadians(50));

            Assert.Equal(1, Project(camera, new Vector3(edge, 0, -3)).X, 4);
            Assert.Equal(-1, Project(camera, new Vector3(-edge, 0, -3)).X, 4);
            // The vertical extent is the horizontal one scaled by 540/960, so the height follows
            // the window's aspect while the field of view stays horizontal.
            Assert.Equal(1, Project(camera, new Vector3(0, edge * 540 / 960, -3)).Y, 4);
        }

        [Fact]
        public void FlipXMirrorsTheProjectionUntilTheNextPerspective()
        {
            MainGame game = GameDriver.Start();
            CameraComponent camera = EngineState.Instance.Camera;
            Vector3 point = new Vector3(1, 0.5f, -3);
            Vector3 plain = Project(camera, point);
            // Kept so the test can show that mirroring changes only the projection, not the view.
            Matrix view = camera.ViewMatrix;

            camera.FlipX();
            Near(new Vector3(-plain.X, plain.Y, plain.Z), Project(camera, point));
            Assert.Equal(view, camera.ViewMatrix);

            // A fresh Perspective call rebuilds the matrix without the mirror.
            camera.Perspective(100, 960 / 540f, 0.01f, 100);
            Near(plain, Project(camera, point));

            camera.FlipX();
            // A mirror left on when the game finishes is expected to be cleared, so the next round
            // starts unmirrored.
            game.FinishGame();
            Near(plain, Project(camera, point));
        }

        [Fact]
        public void ViewLooksDownMinusZAndFollowsPositionAndOrientation()
        {
            GameDriver.Start();
            CameraComponent camera = EngineState.Instance.Camera;
            Near(-Vector3.UnitZ, camera.ViewDirection);
            // A point 5 units straight ahead of the camera must come out 5 units down the view's
            // -Z axis.
            Near(new Vector3(0, 0, -5), Vector3.Transform(camera.Position - 5 * Vector3.UnitZ, camera.ViewMatrix));

            Vector3 eye = new Vector3(1, 2, 3);
            camera.Position = eye;
            Near(new Vector3(0, 0, -5), Vector3.Transform(eye - 5 * Vector3.UnitZ, camera.ViewMatrix));
            Near(new Vector3(2, 1, 0), Vector3.Transform(eye + new Vector3(2, 1, 0), camera.ViewMatrix));

            camera.Orientation = Quaternion.CreateFromAxisAngle(Vector3.Up, MathHelper.PiOver2);
            Near(-Vector3.UnitX, camera.ViewDirection);
            Near(new Vector3(0, 0, -5), Vector3.Transform(eye - 5 * Vector3.UnitX, camera.ViewMatrix));
            // After a quarter turn about Up the camera looks down -X and its right-hand side is
            // -Z, so a point 2 along -Z and 1 up shows as (2, 1, 0) in view space.
            Near(new Vector3(2, 1, 0), Vector3.Transform(eye - 2 * Vector3.UnitZ + Vector3.UnitY, camera.ViewMatrix));
        }
    }
}
