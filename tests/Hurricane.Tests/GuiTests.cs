/*
 * Tests the GUI layer on a real graphics device: page trees round-tripped through binary and XML
 * files, shipped and built pages drawn offscreen and read back as pixels, label markup layout,
 * number and time text, move and size animations, user-control imports and tutorial tips.
 * GuiDevice is a class fixture, so one Game, device and Display are built once and shared by all
 * these tests. The "GraphicsDevice" collection keeps them from running in parallel with other
 * tests of that collection. Files written under ui are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using AppHost;
using GUIEngine;
using GUIEngine.AnimationControl;
using com.talrerex.HurricaneXOL.Engine;
using com.talrerex.HurricaneXOL.Protocols;

namespace Hurricane.Tests
{
    /// <summary>
    /// One device for the GUI tests, with the game's Display built on it from the shipped font.
    /// </summary>
    public sealed class GuiDevice : IDisposable
    {
        /// <summary>
        /// GraphicsDeviceManager needs a Game to attach to.
        /// </summary>
        public readonly Microsoft.Xna.Framework.Game Game = new Microsoft.Xna.Framework.Game();
        public readonly Display Display;

        public GuiDevice()
        {
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
            FileSystem.Instance.MapCategories();
            // Game.Run is never called, so CreateDevice is called directly to get a device.
            GraphicsDeviceManager gdm = new GraphicsDeviceManager(this.Game);
            ((IGraphicsDeviceManager)gdm).CreateDevice();
            // Display is the game's own, made by the context on this device.
            this.Display = GameContext.GetInstance().InitInterface(this.Game.GraphicsDevice);
        }

        public void Dispose()
        {
            // Disposing the Game also releases its device.
            this.Game.Dispose();
        }
    }

    [Collection("GraphicsDevice")]
    public class GuiTests : IClassFixture<GuiDevice>
    {
        private readonly GuiDevice device;

        public GuiTests(GuiDevice device)
        {
            this.device = device;
            // FileSystem.BaseRoot is static, so each test sets it again before loading.
            FileSystem.BaseRoot = AppContext.BaseDirectory + "Content/";
        }

        /// <summary>
        /// Draws one Begin/End pass into a black offscreen target and returns its pixels row by
        /// row, so tests read a pixel at index y * width + x.
        /// </summary>
        private Color[] Render(int width, int height, Action<Display> draw)
        {
            GraphicsDevice gd = this.device.Game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(gd, width, height))
            {
                gd.SetRenderTarget(target);
                gd.Clear(Color.Black);
                this.device.Display.Begin(0, 0);
                draw(this.device.Display);
                this.device.Display.End();
                // Unbinding before GetData returns later drawing to the back buffer.
                gd.SetRenderTarget(null);
                Color[] pixels = new Color[width * height];
                target.GetData(pixels);
                return pixels;
            }
        }

        /// <summary>
        /// Flattens a page into text (type, name, region, visibility, colour, user number,
        /// animations with their parameters, label and image fields) and recurses into children in
        /// brackets, so two trees match as strings when these fields and child order agree.
        /// </summary>
        private static string Describe(Page page)
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("{0} {1} {2} {3} {4} {5} {6};", page.GetType().Name, page.Name, page.LocalRegion, page.Visible, page.Color, page.UserNumber,
                string.Join(",", page.Animations.Select(helper => helper.TypeString + string.Join("/", helper.GetParams()))));
            if (page is Label label)
            {
                text.AppendFormat("{0} {1} {2} {3};", label.Text, label.FontSize, label.FontIndex, label.Alignment);
            }
            if (page is AdvancedImage image)
            {
                text.AppendFormat("{0} {1} {2} {3};", image.File, image.SrcRegion, image.Frames, image.BlendMode);
            }
            for (int i = 0; i < page.ChildCount; i++)
            {
                text.Append("[" + Describe(page.GetChild(i)) + "]");
            }
            return text.ToString();
        }

        [Fact]
        public void PageTreeSurvivesBinaryAndXmlFiles()
        {
            // The tree covers a move animation, a label with a newline and markup, a translucent
            // additive image and a hidden transparent user control.
            Page root = new Page { Name = "root", Width = 640, Height = 360, UserNumber = 3 };
            root.Animations.Add(new MoveAnimationHelper { Name = "In", Target = "Title", TotalTime = 0.5f, CycleTime = 0.5f, StartPosition = new Point(-40, 8), TargetPosition = new Point(20, 8) });
            root.AddChild(new Label { Name = "Title", Text = "Hi\n^there:", FontSize = 24, FontIndex = 2, Alignment = Align.MiddleCenter, Left = 20, Top = 8 });
            root.AddChild(new AdvancedImage { Name = "Icon", File = "font.png", SrcRegion = new Rectangle(4, 12, 24, 40), Frames = 2, BlendMode = Display.BlendMode.Additive, Color = new Color(10, 20, 30, 40) });
            root.AddChild(new UserControl { Name = "Card", Visible = false, Color = Color.Transparent });
            string expected = Describe(root);
            try
            {
                // The same tree is saved under two names that differ only in extension, one binary
                // and one XML; both land in ui under BaseRoot.
                Page.SaveToFile("gui_tree.bin", root);
                Page.SaveToFile("gui_tree.xml", root);
                Assert.Equal(expected, Describe(Page.FromFile("gui_tree.bin")));
                Assert.Equal(expected, Describe(Page.FromFile("gui_tree.xml")));
            }
            finally
            {
                File.Delete(FileSystem.BaseRoot + "ui/gui_tree.bin");
                File.Delete(FileSystem.BaseRoot + "ui/gui_tree.xml");
            }
        }

        [Fact]
        public void ShippedPageDrawsPanelImageAndTextTwice()
        {
            Page page = Page.FromFile("main.xml");
            Color[] first = this.Render(64, 64, display => page.Draw(display, 0.016f));
            // Pixel (16,16) falls on the red panel and (48,16) on the green image.
            Assert.Equal(Color.Red, first[16 * 64 + 16]);
            Assert.Equal(new Color(0, 255, 0), first[16 * 64 + 48]);
            // "AB" at (0, 32), size 32: each glyph box spans x 2-13 of its 16 px, y 6-25.
            Assert.Equal(Color.White, first[48 * 64 + 8]);
            Assert.Equal(Color.White, first[48 * 64 + 24]);
            // x 15 falls in the gap after "A"'s box, and row 60, glyph row 28, falls below both
            // glyphs.
            Assert.Equal(Color.Black, first[48 * 64 + 15]);
            Assert.Equal(Color.Black, first[60 * 64 + 8]);
            Color[] second = this.Render(64, 64, display => page.Draw(display, 0.016f));
            // Drawing again gives the same pixels, so a draw leaves no state that changes the
            // next.
            Assert.Equal(first, second);
        }

        [Fact]
        public void LabelMarkupLaysOutTwoLinesWithStyledRunAndImage()
        {
            Label label = new Label { FontSize = 32, Text = "AB\nC^DE:[box:2]F" };
            label.UpdateTextRegion(this.device.Display);
            // Line 2 is "C", "DE", the image (32 units wide, scaled 2) and "F": 16 + 32 + 32 + 16
            // px; the image makes it 64 px high under the 32 px first line.
            Assert.Equal(96, label.Width);
            Assert.Equal(96, label.Height);
        }

        [Fact]
        public void DrawIntShowsTheDigitsAndTimesReadAsTheirKey()
        {
            // GetString gives plain digits.
            Assert.Equal("1234", this.device.Display.GetString(1234));
            // Each time triple resolves to the string its key names.
            Assert.Equal(FeatureSwitches.FeatureFlags.GetString(160982), this.device.Display.GetTimeString(0, 1, 5));
            Assert.Equal(FeatureSwitches.FeatureFlags.GetString(161000), this.device.Display.GetTimeString(1, 2, 3));
            // Digits at size 32 are 16 px wide, so x 8 hits "4", x 24 hits "2" and x 40 is past
            // the number.
            Color[] pixels = this.Render(128, 16, display => display.DrawInt(Display.FontNames[0], 42, Color.White, Color.Black, Color.White, Color.Black,
                new Point(0, -4), 32, Display.BlendMode.Translucent, false, false, 0, 0, 0));
            Assert.Equal(new[] { true, true, false }, new[] { 8, 24, 40 }.Select(x => pixels[8 * 128 + x] == Color.White));
            // With these other arguments white shows at x 88, well past two 16 px digits.
            pixels = this.Render(128, 16, display => display.DrawInt(Display.FontNames[0], 42, Color.White, Color.Black, Color.White, Color.Black,
                new Point(0, -4), 32, Display.BlendMode.Translucent, false, true, 0, 1, 5));
            Assert.Equal(Color.White, pixels[8 * 128 + 88]);
        }

        [Fact]
        public void RunAnimationMovesAndSizesToTargetOverItsTime()
        {
            Page root = new Page { Name = "root" };
            Page moved = new Page { Name = "Moved", Width = 10, Height = 10 };
            Page sized = new Page { Name = "Sized", Width = 10, Height = 10 };
            root.AddChild(moved);
            root.AddChild(sized);
            // Both helpers share the name "Go", so one RunAnimation starts them together.
            root.Animations.Add(new MoveAnimationHelper { Name = "Go", Target = "Moved", TotalTime = 1, CycleTime = 1, StartPosition = Point.Zero, TargetPosition = new Point(100, 50) });
            root.Animations.Add(new SizeAnimationHelper { Name = "Go", Target = "Sized", TotalTime = 1, CycleTime = 1, StartSize = new Point(10, 10), TargetSize = new Point(30, 30) });
            root.RunAnimation("Go");
            // Updating animations needs no Display here, so null is passed.
            root.Draw(null, 0.25f);
            root.Draw(null, 0.25f);
            // After 0.5 of 1 s the move is halfway: (50, 25).
            Assert.Equal(new Rectangle(50, 25, 10, 10), moved.LocalRegion);
            // Size grows about the centre (5,5): at 20 wide the left edge is 5 - 10 = -5.
            Assert.Equal(new Rectangle(-5, -5, 20, 20), sized.LocalRegion);
            root.Draw(null, 0.25f);
            root.Draw(null, 0.25f);
            // At 1 s the page is at the target; 30 wide about (5,5) gives -10.
            Assert.Equal(new Rectangle(100, 50, 10, 10), moved.LocalRegion);
            Assert.Equal(new Rectangle(-10, -10, 30, 30), sized.LocalRegion);

            // A size animation of another length reuses the finished control with its own times.
            Page grown = new Page { Name = "Grown", Width = 10, Height = 10 };
            root.AddChild(grown);
            root.Animations.Add(new SizeAnimationHelper { Name = "Grow", Target = "Grown", TotalTime = 2, CycleTime = 2, StartSize = new Point(10, 10), TargetSize = new Point(30, 30) });
            root.RunAnimation("Grow");
            // Four 0.25 s frames make 1 s of this 2 s animation, half way from 10 to 30, so 20
            // wide at -5.
            for (int i = 0; i < 4; i++)
            {
                root.Draw(null, 0.25f);
            }
            Assert.Equal(new Rectangle(-5, -5, 20, 20), grown.LocalRegion);
        }

        [Fact]
        public void UserControlImportsLayoutAndAppliesSavedProperties()
        {
            Page host = new Page { Name = "host" };
            UserControl layout = new UserControl();
            host.AddChild(layout);
            layout.AddChild(new Label { Name = "Caption", Text = "old" });
            layout.AddChild(new IntLabel { Name = "Score", Value = 1 });
            try
            {
                layout.ExportBinary("gui_card.bin", new Page());
                // Setting UCFile loads the exported layout and lists its named children, in order,
                // as editable properties.
                UserControl card = new UserControl { UCFile = "gui_card.bin" };
                Assert.Equal(new[] { "Caption", "Score" }, card.PropertyList.Select(property => property.Name));
                card.PropertyList[0].Text = "new";
                card.PropertyList[1].Value = 7;
                Page screen = new Page();
                screen.AddChild(card);
                Page.SaveToFile("gui_screen.bin", screen);
                UserControl loaded = (UserControl)Page.FromFile("gui_screen.bin").GetChild(0);
                // Property values are saved with the screen and applied to the loaded children.
                Assert.Equal("new", ((Label)loaded.FindControlChild("Caption", false)).Text);
                Assert.Equal(7, ((IntLabel)loaded.FindControlChild("Score", false)).Value);
            }
            finally
            {
                File.Delete(FileSystem.BaseRoot + "ui/gui_card.bin");
                File.Delete(FileSystem.BaseRoot + "ui/gui_screen.bin");
            }
        }

        [Fact]
        public void TutorialTipShowsNamedTipOnlyInTutorialModeExceptBaseTip()
        {
            Page hud = new Page();
            Page baseTip = new Page { Name = "TrainBaseTip", Visible = false };
            Page comboTip = new Page { Name = "ComboTip", Visible = false };
            hud.AddChild(baseTip);
            hud.AddChild(comboTip);
            comboTip.AddChild(new Page { Name = "NestedTip" });
            GameContext context = GameContext.GetInstance();
            context.SetGameScreen(hud);
            try
            {
                IGameTip tip = context.GetTutorialTip();
                context.GameSaveData.storyRecrod.tutorialModeOn = false;
                // With tutorial mode off a tip change succeeds but leaves the tip hidden.
                Assert.True(tip.ChangeTo("ComboTip"));
                Assert.False(comboTip.Visible);
                Assert.True(tip.ChangeTo("TrainBaseTip"));
                // The base tip is shown whatever the mode.
                Assert.True(baseTip.Visible);
                context.GameSaveData.storyRecrod.tutorialModeOn = true;
                Assert.True(tip.ChangeTo("ComboTip"));
                Assert.True(comboTip.Visible);
                // Showing a tip hides the one shown before.
                Assert.False(baseTip.Visible);
                // A page nested under a tip is not found, and the current tip stays ComboTip.
                Assert.False(tip.ChangeTo("NestedTip"));
                Assert.Equal("ComboTip", tip.Name);
            }
            finally
            {
                // Restores shared state so later tests see neither tutorial mode nor this screen.
                context.GameSaveData.storyRecrod.tutorialModeOn = false;
                context.SetGameScreen(null);
            }
        }
    }
}
