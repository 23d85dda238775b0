/*
 * Drives the running game end to end through one shared GameFixture: each test sends key presses,
 * clicks and mouse commands to its window, then polls or reads the game's static states and,
 * through GameFixture.Field, private fields inside them. xUnit builds a new GameTests for every
 * test, so the constructor's BackToMenu call runs before each one. Because the game and its
 * working directory persist between tests, tests count shapes relative to what is already there.
 * They also copy the shipped level over test.txt before playing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace RollConcept.Tests
{
    /// <summary>
    /// IClassFixture gives every test in this class the same GameFixture instance, so one game
    /// process and its state are shared by all of them.
    /// </summary>
    public class GameTests : IClassFixture<GameFixture>
    {
        private readonly GameFixture game;

        public GameTests(GameFixture game)
        {
            this.game = game;
            game.BackToMenu();
        }

        [Fact]
        public void StartOpensTheMenuInItsWindow()
        {
            Assert.Same(Resources.menuState, game.FirstState);
            // The title must be the game name followed by a decimal frame rate.
            Assert.Matches(@"^RollConcept - [0-9.]+ FPS$", GameFixture.Xdo("getwindowname " + game.Window));
            Assert.Contains("Geometry: 1440x900", GameFixture.Xdo("getwindowgeometry " + game.Window));
        }

        [Fact]
        public void EditorClosesPolygonIntoShapeAndSavesLevelThatPlayLoads()
        {
            List<LevelShape> shapes = OpenEditorIn("Polygon");
            // Earlier tests may have left shapes in the shared editor, so only the change from
            // this count is checked.
            int before = shapes.Count;
            // (350, 375) is the centre of the 200..500 by 300..450 rectangle drawn below, so it
            // changes only once the shape is filled.
            string background = game.Pixel(350, 375);

            // Two points enclose nothing, so the right-click keeps them for the next clicks.
            game.Click(200, 300);
            game.Click(500, 300);
            game.Click(500, 300, 3);
            Assert.Equal(before, shapes.Count);
            game.Click(500, 450);
            game.Click(200, 450);
            game.Click(200, 450, 3);
            GameFixture.WaitFor(() => shapes.Count == before + 1, 5);
            // The short sleep lets at least one frame draw the new shape before the pixel is
            // sampled.
            Thread.Sleep(100);
            Assert.NotEqual(background, game.Pixel(350, 375));

            game.Press("l");
            // The save must start with the current shape count and a "|", which tells a fresh
            // write from a test.txt left by an earlier run.
            GameFixture.WaitFor(() => File.Exists("test.txt") && File.ReadAllText("test.txt").StartsWith(shapes.Count + "|"), 5);
            game.Press("Escape");
            GameFixture.WaitFor(() => StateManager.currentState == Resources.menuState, 5);
            game.Press("space");
            GameFixture.WaitFor(() => StateManager.currentState == Resources.playingState, 5);
            Level level = GameFixture.Field<Level>(Resources.playingState, "testLevel");
            // The right-click on (200, 450) adds no fifth vertex, and the loaded shape keeps the
            // clicked coordinates in click order.
            Assert.Equal(new[] { new Vector2(200, 300), new Vector2(500, 300), new Vector2(500, 450), new Vector2(200, 450) }, level.levelShapes[before].vertices);
        }

        [Fact]
        public void EditorClosesCurveWithCornersAndSnapsToThem()
        {
            List<LevelShape> shapes = OpenEditorIn("Curve");
            int before = shapes.Count;
            // (250, 650) lies inside the region closed by the curve from y 600 to 700 and the
            // straight return at y 700.
            string background = game.Pixel(250, 650);

            // End points, then handles; the right-click takes the curve's 33 points.
            game.Click(100, 600);
            game.Click(400, 600);
            game.Click(150, 500);
            game.Click(350, 500);
            game.Click(350, 500, 3);
            Assert.Equal("Curve_End", EditMode());
            game.Click(400, 700);
            game.Click(100, 700);
            game.Click(100, 700, 3);
            GameFixture.WaitFor(() => shapes.Count == before + 1, 5);
            // 33 curve points plus the two closing clicks at (400, 700) and (100, 700) give 35
            // vertices.
            Assert.Equal(35, shapes[before].vertices.Count);
            Assert.Equal("Curve", EditMode());
            Thread.Sleep(100);
            Assert.NotEqual(background, game.Pixel(250, 650));

            // Within 16 px of a closed shape's corner, a click lands on the corner.
            game.Press("Shift_L");
            // (410, 709) is about 13.5 px from the corner (400, 700), and (95, 712) is 13 px from
            // (100, 700), so both snap.
            game.Click(410, 709);
            game.Click(250, 800);
            game.Click(95, 712);
            game.Click(95, 712, 3);
            GameFixture.WaitFor(() => shapes.Count == before + 2, 5);
            Assert.Equal(new[] { new Vector2(400, 700), new Vector2(250, 800), new Vector2(100, 700) }, shapes[before + 1].vertices);

            // A curve shorter than its 32 steps still gets its strip 4 px to each side.
            game.Press("Shift_L");
            game.Click(1000, 300);
            game.Click(1025, 300);
            game.Click(1000, 280);
            game.Click(1025, 280);
            // temporaryShape holds the curve still being drawn; the reference is read now and
            // checked once the fourth click has set handle2.
            BCurve curve = GameFixture.Field<LevelShape>(Resources.editState, "temporaryShape").curve;
            GameFixture.WaitFor(() => curve.handle2 != Vector2.Zero, 5);
            VertexPositionColor[] points = CurveHelper.bezierCurve(curve.pos1, curve.pos2, curve.handle1, curve.handle2);
            // The strip holds two vertices per curve point, so strip[i] pairs with points[i / 2].
            // The curve spans only 25 px, so its 32 steps are each under a pixel long.
            VertexPositionColor[] strip = CurveHelper.curveToStrip(points);
            for (int i = 0; i < strip.Length; i++)
            {
                Assert.InRange(Vector3.Distance(strip[i].Position, points[i / 2].Position), 3.99f, 4.01f);
            }
        }

        [Fact]
        public void PlayDropsBallOntoShippedFloorAndKeysRollAndLiftIt()
        {
            Body ball = StartPlayOnShippedFloor();
            float start = ball.Position.X;
            GameFixture.Xdo("keydown d");
            Thread.Sleep(1000);
            GameFixture.Xdo("keyup d");
            // Holding d for a second must move the ball over 1 m to the right while it stays on
            // the floor.
            Assert.True(ball.Position.X > start + 1, ball.Position.ToString());
            Assert.True(Math.Abs(ball.Position.Y - 2.625f) < 0.1f, ball.Position.ToString());

            // Without gravity the jump keeps its speed; with it the ball turns back down.
            GameFixture.Xdo("keydown Shift_L");
            game.Press("space");
            Thread.Sleep(400);
            // Y grows downward here (the ball rests at 2.625 above a floor at 3.125), so a
            // velocity between -9 and -8 means rising at near-constant speed.
            Assert.InRange(ball.LinearVelocity.Y, -9f, -8f);
            GameFixture.Xdo("keyup Shift_L");
            // A positive Y velocity means the ball is falling again once gravity is back.
            GameFixture.WaitFor(() => ball.LinearVelocity.Y > 0, 3);
        }

        [Fact]
        public void PlayDragsOnlyTheBallAfterTheCursor()
        {
            Body ball = StartPlayOnShippedFloor();
            Vector2 rest = ball.Position;

            // The ball is kept at the centre of the view: the floor lies below it, air above.
            foreach (int y in new[] { 600, 200 })
            {
                GameFixture.Xdo("mousemove --window " + game.Window + " 720 " + y + " mousedown 1");
                Thread.Sleep(100);
                Assert.Null(GameFixture.Field<object>(Resources.playingState, "fixedMouseJoint"));
                GameFixture.Xdo("mouseup 1");
                Thread.Sleep(100);
            }

            GameFixture.Xdo("mousemove --window " + game.Window + " 720 450 mousedown 1");
            // Fifteen moves of 10 px drag 150 px upward. At 64 px per metre (200 px to 3.125 m)
            // that is about 2.3 m, beyond the 2 m the wait asks for.
            for (int i = 0; i < 15; i++)
            {
                GameFixture.Xdo("mousemove_relative -- 0 -10");
                Thread.Sleep(20);
            }
            // Near-zero speed while still raised shows the joint is holding the ball at the
            // cursor.
            GameFixture.WaitFor(() => ball.Position.Y < rest.Y - 2 && ball.LinearVelocity.Length() < 0.5f, 5);
            Assert.NotNull(GameFixture.Field<object>(Resources.playingState, "fixedMouseJoint"));
            GameFixture.Xdo("mouseup 1");
            // After release the ball must fall back and settle at its resting height.
            GameFixture.WaitFor(() => ball.LinearVelocity.Length() < 0.05f && Math.Abs(ball.Position.Y - rest.Y) < 0.05f, 10);
            Assert.Null(GameFixture.Field<object>(Resources.playingState, "fixedMouseJoint"));
        }

        [Fact]
        public void SavedLevelPopupLastsItsSecond()
        {
            // Reflection reads Notifications' private static popup list; the same list object is
            // then polled live.
            List<Popup> popups = (List<Popup>)typeof(Notifications).GetField("items", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Popups left by earlier tests must expire first, so the count starts from zero.
            GameFixture.WaitFor(() => popups.Count == 0, 10);
            game.Press("Control_L");
            GameFixture.WaitFor(() => StateManager.currentState == Resources.editState, 5);

            // "Saved Level!" fades in for 0.5 s and out for 0.5 s.
            GameFixture.Xdo("keydown l");
            GameFixture.WaitFor(() => popups.Count == 1, 5);
            Stopwatch shown = Stopwatch.StartNew();
            GameFixture.Xdo("keyup l");
            Thread.Sleep(500);
            Assert.Single(popups);
            GameFixture.WaitFor(() => popups.Count == 0, 5);
            // The lower bound checks the full fade in and fade out; the upper bound leaves room
            // for polling delays.
            Assert.InRange(shown.Elapsed.TotalSeconds, 0.9, 2);
        }

        private Body StartPlayOnShippedFloor()
        {
            // Overwriting test.txt with the shipped level undoes any editor save from another
            // test, so play loads the known floor.
            File.Copy(game.ShippedLevel, "test.txt", true);
            game.Press("space");
            GameFixture.WaitFor(() => StateManager.currentState == Resources.playingState, 5);
            Body ball = GameFixture.Field<Body>(Resources.playingState, "circleBody");
            // The floor's top is at 200 px, 3.125 m; the ball's radius is 0.5 m.
            GameFixture.WaitFor(() => ball.LinearVelocity.Length() < 0.05f && Math.Abs(ball.Position.Y - 2.625f) < 0.05f, 10);
            return ball;
        }

        private List<LevelShape> OpenEditorIn(string mode)
        {
            game.Press("Control_L");
            GameFixture.WaitFor(() => StateManager.currentState == Resources.editState, 5);
            // One Shift_L press changes the edit mode, and the assertion confirms one press
            // reached the wanted mode.
            if (EditMode() != mode)
            {
                game.Press("Shift_L");
            }
            Assert.Equal(mode, EditMode());
            // The live list is returned, so later counts see shapes added after this call.
            return GameFixture.Field<List<LevelShape>>(Resources.editState, "levelShapes");
        }

        private static string EditMode()
        {
            // currentType's string form is compared against names such as "Curve", "Polygon" and
            // "Curve_End".
            return GameFixture.Field<object>(Resources.editState, "currentType").ToString();
        }
    }
}
