/*
 * Draws a 2D GUI onto a graphics device. GUI coordinates are scaled by Zoom, shifted by the scroll
 * origin set in Begin and made relative to the current viewport. They are then drawn either
 * through a SpriteBatch or as raw triangles through a BasicEffect in clip space. Every draw call
 * first goes through BeginBatch, which ends and restarts the batch only when the blend mode,
 * effect, effect index or batch kind changes. PushClip and PopClip keep a stack of rectangles that
 * narrow the device viewport, and they restart the batch around each change. Text is drawn from
 * FontEx glyph textures measured in 64-unit cells, and static helpers hash font names to IDs and
 * cache number and time strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using Engine;
using Engine.Network;

namespace GUIEngine
{
    public class Display
    {
        /// <summary>
        /// Each mode maps to a BlendState in RealBeginBatch, the same way for sprite and shape
        /// batches: None to Opaque, Additive to Additive, Translucent to NonPremultiplied,
        /// PreAlphaTranslucent to AlphaBlend.
        /// </summary>
        public enum BlendMode
        {
            None,
            Additive,
            Translucent,
            PreAlphaTranslucent,
        }

        /// <summary>
        /// The three arrays are parallel by index and hold four entries each: font index i has its
        /// name in FontNames[i] and its alignment lines at index i of the two int arrays. The names
        /// come from FeatureFlags lookups and are hashed into IDs lazily by GetFontID and its
        /// siblings.
        /// </summary>
        static Display()
        {
            FontNames = new string[]
            {
                FeatureSwitches.FeatureFlags.GetString(161026),
                FeatureSwitches.FeatureFlags.GetString(161044),
                FeatureSwitches.FeatureFlags.GetString(161058),
                FeatureSwitches.FeatureFlags.GetString(161070),
            };
            FontAlignmentBottomLines = new int[] { 50, 55, 50, 50 };
            FontAlignmentTopLines = new int[] { 11, 5, 11, 11 };
        }

        public static string GetUIAssetName(string path)
        {
            // Delegates entirely to the Localization singleton, so the mapping from path to asset
            // name lives there.
            return Localization.Instance.GetUIAssetName(path);
        }

        /// <summary>
        /// This is the well-known djb2 string hash (hash * 33 + char, starting at 5381). For
        /// example, "A" (code 65) gives 5381 * 33 + 65 = 177638. An empty string returns 5381.
        /// </summary>
        public static int GetStringHash(string str)
        {
            CharEnumerator ce = str.GetEnumerator();
            ce.Reset();
            int hash = 5381;
            while (ce.MoveNext())
            {
                // Shifting left by 5 and adding hash multiplies by 33. The char is widened to its
                // UTF-16 code. Overflow wraps silently under C#'s default unchecked arithmetic, so
                // long names still produce an int.
                hash = ((hash << 5) + hash) + ce.Current;
            }
            return hash;
        }

        private VertexDeclaration vertDecl;

        private GUIHUDLog loggingHUD;
        public GUIHUDLog LoggingHUD { get { return loggingHUD; } }


        private ResourceManager resMgr;

        public static string[] FontNames;

        /// <summary>
        /// Returns the hash of FontNames[index]. The index must lie within FontNames or the array
        /// access throws.
        /// </summary>
        public static int GetFontID(int index)
        {
            // The IDs are built once from FontNames on the first call of any of the three lookup
            // methods. Later changes to the public FontNames array are not reflected in them.
            if (fontIDs == null)
            {
                fontIDs = new int[FontNames.Length];
                for (int i = 0; i < fontIDs.Length; i++)
                {
                    fontIDs[i] = GetStringHash(FontNames[i]);
                }
            }
            return fontIDs[index];
        }

        /// <summary>
        /// Reverse of GetFontID. It scans the hashes in order, so if two names hash alike, the
        /// lower index wins. An unknown ID returns -1.
        /// </summary>
        public static int GetIndexByFontID(int ID)
        {
            if (fontIDs == null)
            {
                fontIDs = new int[FontNames.Length];
                for (int i = 0; i < fontIDs.Length; i++)
                {
                    fontIDs[i] = GetStringHash(FontNames[i]);
                }
            }
            for (int i = 0; i < fontIDs.Length; i++)
            {
                if (fontIDs[i] == ID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same scan as GetIndexByFontID, but it returns the name instead of the index, and an
        /// empty string when no font matches.
        /// </summary>
        public static string GetFontStringByFontID(int ID)
        {
            if (fontIDs == null)
            {
                fontIDs = new int[FontNames.Length];
                for (int i = 0; i < fontIDs.Length; i++)
                {
                    fontIDs[i] = GetStringHash(FontNames[i]);
                }
            }
            for (int i = 0; i < fontIDs.Length; i++)
            {
                if (fontIDs[i] == ID)
                {
                    return FontNames[i];
                }
            }
            return "";
        }


        public static int[] FontAlignmentBottomLines;
        public static int[] FontAlignmentTopLines;

        /// <summary>
        /// Lazily filled cache of GetStringHash(FontNames[i]), one entry per name.
        /// </summary>
        private static int[] fontIDs;


        /// <summary>
        /// Scales every incoming GUI coordinate before the scroll origin and viewport offset are
        /// subtracted. For example, with zoom 1.5, rect.X 100, startX 20 and viewport.X 0, the left
        /// edge lands at pixel 130.
        /// </summary>
        public float Zoom { get { return zoom; } set { zoom = value; } }
        private float zoom = 1f;
        private GraphicsDevice device;
        /// <summary>
        /// Scroll origin given to Begin, subtracted from every zoomed coordinate.
        /// </summary>
        int startX, startY;
        /// <summary>
        /// viewport is the current clip viewport, changed by PushClip and PopClip. origViewport is
        /// the device viewport captured in Begin and restored when the clip stack empties.
        /// </summary>
        Viewport viewport, origViewport;
        /// <summary>
        /// Last texture bound to slot 0 by SetTexture, so repeated binds of the same texture are
        /// skipped. It is cleared whenever a batch begin may have rebound the slot.
        /// </summary>
        Texture2D currentTex;

        /// <summary>
        /// Stack of clip rectangles in device pixels. nScissor counts the entries in use, and the
        /// array grows by 32 when full.
        /// </summary>
        Rectangle[] scissors = new Rectangle[32];
        int nScissor = 0;

        /// <summary>
        /// True when the current batch is a SpriteBatch, false when shapes are drawn directly on
        /// the device.
        /// </summary>
        bool spriteBatchBegined = true;
        SpriteBatch yourSpriteBatch;
        Effect customEffect;
        BlendMode currentBlendMode;
        int currentEffectIndex;

        /// <summary>
        /// Builds the renderer on a device: its sprite batch, a 1x1 white texture, the shape
        /// effect (vertex colour and texture over clip-space positions), the number and
        /// short-time tables, and the textures and fonts it draws from.
        /// </summary>
        public Display(GraphicsDevice device, ResourceManager resMgr, FontManager fontMgr)
        {
            this.device = device;
            this.resMgr = resMgr;
            this.fontMgr = fontMgr;
            yourSpriteBatch = new SpriteBatch(device);
            whiteTex = new Texture2D(device, 1, 1);
            whiteTex.SetData(new Color[] { Color.White });
            shapeEffect = new BasicEffect(device) { VertexColorEnabled = true, TextureEnabled = true };
            // Invariant-culture strings for 0 to 1023, which GetString returns instead of
            // formatting anew.
            intValues = new string[1024];
            for (int i = 0; i < intValues.Length; i++)
            {
                intValues[i] = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // The times under ten minutes as GetTimeString formats them when there are no hours.
            timers = new string[600];
            for (int i = 0; i < timers.Length; i++)
            {
                // For example, i = 125 gives minutes 2 and seconds 5. Both are under ten, so each
                // gets the prefix string before its digits.
                string mmString = i / 60 < 10 ? FeatureSwitches.FeatureFlags.GetString(160970) + GetString(i / 60) : GetString(i / 60);
                string ssString = i % 60 < 10 ? FeatureSwitches.FeatureFlags.GetString(160976) + GetString(i % 60) : GetString(i % 60);
                timers[i] = string.Format(FeatureSwitches.FeatureFlags.GetString(160982), mmString, ssString);
            }
        }

        /// <summary>
        /// Starts a frame. Depth testing and culling are turned off, the scroll origin is stored,
        /// and the device viewport is recorded as both the current and the original one. A
        /// translucent sprite batch is then opened, and every draw call until End runs inside it or
        /// a batch derived from it.
        /// </summary>
        public void Begin(int startX, int startY)
        {
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            this.startX = startX;
            this.startY = startY;
            viewport = device.Viewport;
            origViewport = viewport;

            // BeginBatch already stores these four fields. Setting them again afterwards leaves
            // the state a known default even if the batch was not restarted.
            BeginBatch(BlendMode.Translucent, null, 0, true);
            currentBlendMode = BlendMode.Translucent;
            customEffect = null;
            spriteBatchBegined = true;
            currentEffectIndex = 0;
        }

        /// <summary>
        /// Closes the open batch. If a logging HUD is set and enabled, a fresh frame at origin (0,
        /// 0) is opened just to draw it and then closed again.
        /// </summary>
        public void End()
        {
            EndBatch();
            if (loggingHUD != null && loggingHUD.Enabled)
            {
                Begin(0, 0);

                loggingHUD.Draw(30, 30, 15);

                EndBatch();
            }
        }

        /// <summary>
        /// Draws primitiveCount triangles as a fan around verts[offset], using the white texture so
        /// only vertex colours show. The positions in verts are rewritten in place from GUI pixels
        /// to clip space, so the caller's array no longer holds pixel coordinates afterwards.
        /// </summary>
        public void DrawShapeFan(Display.BlendMode mode, ShapeVert[] verts, int offset, int primitiveCount)
        {
            BeginBatch(mode, shapeEffect, 1, false);

            SetTexture(whiteTex);

            //fan直接的计算
            int maxi = offset + primitiveCount + 2;

            // A fan of n triangles needs n + 2 vertices, for example 4 triangles use verts[offset]
            // to verts[offset + 5]. Each X maps pixel 0 of the viewport to -1 and its full width
            // to +1. Y is flipped so the top edge is +1.
            for (int i = offset; i < maxi; i++)
            {
				verts[i].Position.X = ( (verts[i].Position.X * zoom - startX - viewport.X) / viewport.Width- 0.5f)*2f;
				verts[i].Position.Y = ( 0.5f  -(verts[i].Position.Y * zoom - startY - viewport.Y) / viewport.Height)*2f;
            }

            // vertexOffset = offset makes index 0 of the fan indices refer to verts[offset], so
            // the shared index array works for any starting position.
            yourSpriteBatch.GraphicsDevice.DrawUserIndexedPrimitives<ShapeVert>(
                PrimitiveType.TriangleList, verts, offset, primitiveCount + 2, GetFanIndices(primitiveCount), 0, primitiveCount);
        }

        /// <summary>
        /// Same as the other overload, but the fan is sampled from tex instead of the white
        /// texture.
        /// </summary>
        public void DrawShapeFan(Display.BlendMode mode, ShapeVert[] verts, int offset, int primitiveCount, Texture2D tex)
        {
            BeginBatch(mode, shapeEffect, 1, false);

            SetTexture(tex);

            //fan直接的计算
            int maxi = offset + primitiveCount + 2;

            for (int i = offset; i < maxi; i++)
            {
				verts[i].Position.X = ( (verts[i].Position.X * zoom - startX - viewport.X) / viewport.Width-0.5f)*2f;
				verts[i].Position.Y = ( 0.5f  - (verts[i].Position.Y * zoom - startY - viewport.Y) / viewport.Height)*2f;
            }

            yourSpriteBatch.GraphicsDevice.DrawUserIndexedPrimitives<ShapeVert>(
                PrimitiveType.TriangleList, verts, offset, primitiveCount + 2, GetFanIndices(primitiveCount), 0, primitiveCount);
        }

        /// <summary>
        /// Draws a rectangle with four corner colours through the shape effect. A null image falls
        /// back to the white texture, so the colours alone show, and the whole texture (UV 0 to 1)
        /// is stretched over the rectangle.
        /// </summary>
        public void DrawShapeRectange(
            Display.BlendMode mode, Rectangle rect, Color tlColor, Color trColor, Color blColor, Color brColor, Texture2D imageTex)
        {
            BeginBatch(mode, shapeEffect, 1, false);

            SetTexture(imageTex == null ? whiteTex : imageTex);

            // The vertex buffer is shared with the other shape methods and overwritten on each
            // call, and only its first four entries are used here.
            ShapeVert[] verts = PrepareVerts(4);

            // Each edge is zoomed and truncated separately, so adjacent rectangles share exact
            // pixel edges.
            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;

			// Example with a viewport 800 wide: left = 200 gives (200 / 800 - 0.5) * 2 = -0.5.
			// With a viewport 600 tall, top = 0 gives +1.
			verts[1].Position.X = verts[0].Position.X = ((float)left / viewport.Width-0.5f)*2f;
			verts[2].Position.X = verts[3].Position.X = ((float)right / viewport.Width-0.5f)*2f;
			verts[2].Position.Y = verts[0].Position.Y = (0.5f - (float)top / viewport.Height)*2f;
			verts[1].Position.Y = verts[3].Position.Y = (0.5f - (float)bottom / viewport.Height)*2f;
            // Vertex order is top-left, bottom-left, top-right, bottom-right, which a two-triangle
            // strip turns into the full quad.
            verts[0].Color = tlColor;
            verts[1].Color = blColor;
            verts[2].Color = trColor;
            verts[3].Color = brColor;

            verts[0].TexCoord.X = 0;
            verts[1].TexCoord.X = 0;
            verts[2].TexCoord.X = 1;
            verts[3].TexCoord.X = 1;

            verts[0].TexCoord.Y = 0;
            verts[1].TexCoord.Y = 1;
            verts[2].TexCoord.Y = 0;
            verts[3].TexCoord.Y = 1;

            yourSpriteBatch.GraphicsDevice.DrawUserPrimitives<ShapeVert>(PrimitiveType.TriangleStrip, verts, 0, 2);
        }
        /// <summary>
        /// Like the overload above, but uvRange picks the texture area: X and Y are the top-left
        /// UV, Z and W the bottom-right.
        /// </summary>
        public void DrawShapeRectange(
            Display.BlendMode mode, Texture2D imageTex, Rectangle rect, Vector4 uvRange, Color tlColor, Color trColor, Color blColor, Color brColor)
        {
            BeginBatch(mode, shapeEffect, 1, false);

            SetTexture(imageTex == null ? whiteTex : imageTex);

            ShapeVert[] verts = PrepareVerts(4);

            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;

			verts[1].Position.X = verts[0].Position.X = ((float)left / viewport.Width-0.5f)*2f;
			verts[2].Position.X = verts[3].Position.X = ((float)right / viewport.Width-0.5f)*2f;
			verts[2].Position.Y = verts[0].Position.Y = (0.5f - (float)top / viewport.Height)*2f;
			verts[1].Position.Y = verts[3].Position.Y = (0.5f - (float)bottom / viewport.Height)*2f;
            verts[0].Color = tlColor;
            verts[1].Color = blColor;
            verts[2].Color = trColor;
            verts[3].Color = brColor;

            verts[0].TexCoord.X = uvRange.X;
            verts[1].TexCoord.X = uvRange.X;
            verts[2].TexCoord.X = uvRange.Z;
            verts[3].TexCoord.X = uvRange.Z;

            verts[0].TexCoord.Y = uvRange.Y;
            verts[1].TexCoord.Y = uvRange.W;
            verts[2].TexCoord.Y = uvRange.Y;
            verts[3].TexCoord.Y = uvRange.W;

            yourSpriteBatch.GraphicsDevice.DrawUserPrimitives<ShapeVert>(PrimitiveType.TriangleStrip, verts, 0, 2);
        }

        /// <summary>
        /// Rebinds texture slot 0 only when the texture differs from the cached one.
        /// </summary>
        private void SetTexture(Texture2D tex)
        {
            if (currentTex != tex)
            {
                currentTex = tex;
                yourSpriteBatch.GraphicsDevice.Textures[0] = currentTex;
            }
        }

        /// <summary>
        /// Growable vertex buffer handed out by PrepareVerts. fanIndices is likewise grown only
        /// when too small.
        /// </summary>
        ShapeVert[] shapeVertices = new ShapeVert[64];
        short[] fanIndices = new short[0];

        /// <summary>
        /// Triangle-list indices of a fan: (0, i + 1, i + 2) for each triangle i.
        /// </summary>
        private short[] GetFanIndices(int primitiveCount)
        {
            // A larger array also serves smaller counts, because only primitiveCount * 3 entries
            // are read. The slots at i * 3 keep the array's default 0, which is the fan's hub. For
            // example, primitiveCount 2 gives {0, 1, 2, 0, 2, 3}.
            if (fanIndices.Length < primitiveCount * 3)
            {
                fanIndices = new short[primitiveCount * 3];
                for (int i = 0; i < primitiveCount; i++)
                {
                    fanIndices[i * 3 + 1] = (short)(i + 1);
                    fanIndices[i * 3 + 2] = (short)(i + 2);
                }
            }
            return fanIndices;
        }

        /// <summary>
        /// Returns the shared buffer, grown to hold at least count vertices. Callers must not keep
        /// it across another shape draw.
        /// </summary>
        public ShapeVert[] PrepareVerts(int count)
        {
            if (shapeVertices.Length < count)
            {
                // The size is rounded up past count to a multiple of 64: count 100 gives 64 - 36 +
                // 100 = 128, and an exact multiple such as 128 gives 192.
                shapeVertices = new ShapeVert[64 - count % 64 + count];
                for (int i = 0; i < shapeVertices.Length; i++)
                {
                    shapeVertices[i].Position.Z = 0.5f;
                }
            }
            return shapeVertices;

        }
        /// <summary>
        /// Overlays a translucent highlight colour (alpha 64 of 255) over rect in its own sprite
        /// batch.
        /// </summary>
        public void DrawSelected(Rectangle rect)
        {
            EndBatch();
            yourSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, null);
            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;

            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            yourSpriteBatch.Draw(whiteTex, rectShadow, new Color(255, 80, 40, 64));
            yourSpriteBatch.End();
            // EndBatch has cleared batchOpen, so this call always reopens a batch with the state
            // that was current before the overlay.
            BeginBatch(currentBlendMode, customEffect, currentEffectIndex, spriteBatchBegined);
        }

        /// <summary>
        /// Draws a solid or textured rectangle through a sprite batch. A null texture falls back to
        /// the white texture, tinted by color.
        /// </summary>
        public void DrawRectange(Color color, Rectangle rect, BlendMode mode, Texture2D imageTex)
        {
            BeginBatch(mode, null, 0, true);
            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;

            // The destination is at least 1 x 1 pixel, so a rect that collapses under zoom still
            // draws.
            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            yourSpriteBatch.Draw(imageTex == null ? whiteTex : imageTex, rectShadow, color);
        }

        /// <summary>
        /// Draws the srcRect part of imageTex into dstRect through a sprite batch, with no rotation
        /// or flip.
        /// </summary>
        public void DrawImage(Color color, Rectangle dstRect, Texture2D imageTex, Rectangle srcRect, BlendMode mode)
        {
            BeginBatch(mode, null, 0, true);
            int left = (int)(dstRect.X * zoom) - startX - viewport.X;
            int top = (int)(dstRect.Y * zoom) - startY - viewport.Y;
            int right = (int)(dstRect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(dstRect.Bottom * zoom) - startY - viewport.Y;

            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            yourSpriteBatch.Draw(imageTex, rectShadow, srcRect, color);
        }
        /// <summary>
        /// Sprite-batch draw that rotates by rot radians about the centre of the destination and
        /// can flip the image.
        /// </summary>
        public void DrawImageEx(Color color, Rectangle rect, Texture2D tex, Rectangle srcRect, float rot, Display.BlendMode mode, ImageEffect effect)
        {
            BeginBatch(mode, null, 0, true);
            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;
            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            // A source width or height of zero or less stands for the full texture size on that
            // axis.
            Rectangle realRect = new Rectangle(srcRect.X, srcRect.Y, srcRect.Width > 0 ? srcRect.Width : tex.Width,
                srcRect.Height > 0 ? srcRect.Height : tex.Height);
            SpriteEffects realEffect;
            // FlipCenter flips both axes. The source is mirrored horizontally by starting at its
            // right edge with a negative width, and the SpriteEffects flag flips it vertically.
            if (effect == ImageEffect.FlipCenter)
            {
                realRect.X = realRect.Right;
                realRect.Width = -realRect.Width;
                realEffect = SpriteEffects.FlipVertically;
            }
            else
            {
                // Other ImageEffect values are passed through by their numbers as SpriteEffects
                // flags.
                realEffect = (SpriteEffects)(effect);
            }

            // SpriteBatch places the origin at the destination position. Moving the position to
            // the rectangle's centre and using half the source size as origin keeps the image
            // inside rect while it rotates about its middle.
            Rectangle realShadow = new Rectangle(rectShadow.X + rectShadow.Width / 2,
                rectShadow.Y + rectShadow.Height / 2, rectShadow.Width, rectShadow.Height);

            yourSpriteBatch.Draw(tex, realShadow, realRect, color, rot, new Vector2(realRect.Width / 2, realRect.Height / 2), realEffect, 0f);
        }

        /// <summary>
        /// Shape-effect counterpart of DrawImageEx without rotation. Flips are done by swapping UV
        /// ends, and gray selects effect index 4 instead of 1, which forces a batch restart
        /// whenever it changes.
        /// </summary>
        public void DrawShapeRectangeEx(Texture2D imageTex, Rectangle rect, Rectangle srcRect, Display.BlendMode mode, ImageEffect effect, Color tlColor, Color trColor, Color blColor, Color brColor, bool gray)
        {
            BeginBatch(mode, shapeEffect, gray ? 4 : 1, false);

            Texture2D tex = imageTex == null ? whiteTex : imageTex;
            SetTexture(tex);

            Rectangle realRect = new Rectangle(srcRect.X, srcRect.Y, srcRect.Width > 0 ? srcRect.Width : tex.Width,
                srcRect.Height > 0 ? srcRect.Height : tex.Height);
            // Example: on a texture 256 wide, source X 64 and width 64 give U from 0.25 to 0.5.
            Vector4 uvRange = new Vector4((float)realRect.X / (float)tex.Width, (float)realRect.Y / (float)tex.Height,
                (float)realRect.Right / (float)tex.Width, (float)realRect.Bottom / (float)tex.Height);
            // Swapping the ends flips the image. In the example above, a horizontal flip samples U
            // from 0.5 down to 0.25.
            switch (effect)
            {
                case ImageEffect.FlipHorizontally:
                    {
                        float tmp = uvRange.X;
                        uvRange.X = uvRange.Z;
                        uvRange.Z = tmp;
                    }
                    break;
                case ImageEffect.FlipVertically:
                    {
                        float tmp = uvRange.Y;
                        uvRange.Y = uvRange.W;
                        uvRange.W = tmp;
                    }
                    break;
                case ImageEffect.FlipCenter:
                    {
                        float tmp = uvRange.X;
                        uvRange.X = uvRange.Z;
                        uvRange.Z = tmp;
                        tmp = uvRange.Y;
                        uvRange.Y = uvRange.W;
                        uvRange.W = tmp;
                    }
                    break;
            }

            ShapeVert[] verts = PrepareVerts(4);

            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;

			verts[1].Position.X = verts[0].Position.X = ((float)left / viewport.Width-0.5f)*2f;
			verts[2].Position.X = verts[3].Position.X = ((float)right / viewport.Width-0.5f)*2f;
			verts[2].Position.Y = verts[0].Position.Y = (0.5f - (float)top / viewport.Height)*2f;
			verts[1].Position.Y = verts[3].Position.Y = (0.5f - (float)bottom / viewport.Height)*2f;
            verts[0].Color = tlColor;
            verts[1].Color = blColor;
            verts[2].Color = trColor;
            verts[3].Color = brColor;

            verts[0].TexCoord.X = uvRange.X;
            verts[1].TexCoord.X = uvRange.X;
            verts[2].TexCoord.X = uvRange.Z;
            verts[3].TexCoord.X = uvRange.Z;

            verts[0].TexCoord.Y = uvRange.Y;
            verts[1].TexCoord.Y = uvRange.W;
            verts[2].TexCoord.Y = uvRange.Y;
            verts[3].TexCoord.Y = uvRange.W;

            yourSpriteBatch.GraphicsDevice.DrawUserPrimitives<ShapeVert>(PrimitiveType.TriangleStrip, verts, 0, 2);
        }

        /// <summary>
        /// Pushes a clip given in GUI coordinates and makes the device viewport that area. Each
        /// PushClip must be matched by a later PopClip.
        /// </summary>
        public void PushClip(Rectangle clipRect)
        {
            // When the stack is full it grows by 32 entries, keeping the existing rectangles.
            if (nScissor == scissors.Length)
            {
                Rectangle[] tmp = new Rectangle[nScissor + 32];
                scissors.CopyTo(tmp, 0);
                scissors = tmp;
            }

            // The clip is converted to device pixels. Only the scroll origin is subtracted, not
            // viewport.X, because viewports are in absolute device coordinates.
            Rectangle localClip = new Rectangle((int)(clipRect.Left * zoom) - startX,
                (int)(clipRect.Top * zoom) - startY, (int)(clipRect.Width * zoom), (int)(clipRect.Height * zoom));
            // Intersecting with the current viewport means a nested clip can only shrink the area.
            // For example, clip X 50 to 300 inside a viewport from 100 to 250 gives left 100 and
            // width 150.
            int left = Math.Max(viewport.X, localClip.X);
            int top = Math.Max(viewport.Y, localClip.Y);
            int width = Math.Min(viewport.X + viewport.Width, localClip.Right) - left;
            int height = Math.Min(viewport.Y + viewport.Height, localClip.Bottom) - top;
            localClip = new Rectangle(left, top, width, height);

            scissors[nScissor] = localClip;

            // The viewport must not change while a batch is open, so the batch is ended, the
            // viewport set, and the same batch state reopened.
            EndBatch();
            viewport.X = localClip.Left;
            viewport.Y = localClip.Top;
            viewport.Width = localClip.Width;
            viewport.Height = localClip.Height;
            device.Viewport = viewport;
            BeginBatch(currentBlendMode, customEffect, currentEffectIndex, spriteBatchBegined);

            ++nScissor;
        }

        /// <summary>
        /// Drops the top clip and returns to the one beneath it, or to the viewport recorded in
        /// Begin when none remain.
        /// </summary>
        public void PopClip()
        {
            --nScissor;

            EndBatch();

            if (nScissor == 0)
            {
                device.Viewport = origViewport;
                viewport = origViewport;
            }
            else
            {
                int index = nScissor - 1;
                viewport.X = scissors[index].Left;
                viewport.Y = scissors[index].Top;
                viewport.Width = scissors[index].Width;
                viewport.Height = scissors[index].Height;
                device.Viewport = viewport;
            }

            BeginBatch(currentBlendMode, customEffect, currentEffectIndex, spriteBatchBegined);
        }

        /// <summary>
        /// Keeps the current batch when it is open and every setting matches, so consecutive draws
        /// of the same kind share one batch. Otherwise the old batch is ended and a new one begun.
        /// </summary>
        void BeginBatch(BlendMode mode, Effect effect, int effectIndex, bool _spriteBatchBegined)
        {
            if (batchOpen && currentBlendMode == mode && customEffect == effect && effectIndex == currentEffectIndex
                && spriteBatchBegined == _spriteBatchBegined)
            {
                return;
            }
			
			// EndBatch must run before spriteBatchBegined is updated, because it reads that flag
			// to decide whether a SpriteBatch is open to end.
			currentBlendMode = mode;
			EndBatch();
			
            customEffect = effect;
            currentEffectIndex = effectIndex;
            spriteBatchBegined = _spriteBatchBegined;
            RealBeginBatch(currentBlendMode, customEffect, currentEffectIndex, spriteBatchBegined);
        }

        /// <summary>
        /// spriteBatchBegined tells the kind of the current batch (sprites or shapes) and
        /// batchOpen whether it is begun; only an open sprite batch is ended.
        /// </summary>
        bool batchOpen;

        /// <summary>
        /// Only a begun sprite batch needs End. A shape batch just set device state, so it only
        /// needs the flag cleared.
        /// </summary>
        void EndBatch()
        {
            if (batchOpen && spriteBatchBegined)
            {
                yourSpriteBatch.End();
            }
            batchOpen = false;
        }

        /// <summary>
        /// Starts the actual batch. A sprite batch begins SpriteBatch with the blend state for
        /// mode, and a shape batch sets the device states directly and applies the effect's first
        /// pass. It does not check batchOpen, so callers must end any open batch first.
        /// </summary>
        void RealBeginBatch(BlendMode mode, Effect effect, int effectIndex, bool _spriteBatchBegined)
        {
            if (_spriteBatchBegined)
            {
                switch (mode)
                {
                    case Display.BlendMode.None:
                        yourSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, null);
                        break;
                    case Display.BlendMode.Additive:
                        yourSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, null);
                        break;
                    case Display.BlendMode.Translucent:
                        yourSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, null);
                        break;
                    case Display.BlendMode.PreAlphaTranslucent:
                        // Premultiplied alpha: source factor One, destination InverseSourceAlpha.
                        yourSpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, null);
                        break;
                    default:
                        throw new Exception(FeatureSwitches.FeatureFlags.GetString(160880));
                }
                // SpriteBatch binds its own textures, so the SetTexture cache no longer matches
                // slot 0.
                currentTex = null;
            }
            else
            {
                // Shapes are drawn directly on the device rather than through SpriteBatch, so the
                // sampler, cull mode and blending are set by hand here.
                yourSpriteBatch.GraphicsDevice.SamplerStates[0] = SamplerState.LinearClamp;
                yourSpriteBatch.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
                switch (mode)
                {
                    case Display.BlendMode.None:
                        yourSpriteBatch.GraphicsDevice.BlendState = BlendState.Opaque;
                        break;
                    case Display.BlendMode.Additive:
                        yourSpriteBatch.GraphicsDevice.BlendState = BlendState.Additive;
                        break;
                    case Display.BlendMode.Translucent:
                        yourSpriteBatch.GraphicsDevice.BlendState = BlendState.NonPremultiplied;
                        break;
                    case Display.BlendMode.PreAlphaTranslucent:
                        yourSpriteBatch.GraphicsDevice.BlendState = BlendState.AlphaBlend;
                        break;
                    default:
                        throw new Exception(FeatureSwitches.FeatureFlags.GetString(160922));
                }
            }
            // The shape effect draws clip-space positions with vertex colour and texture; sprite
            // batches take no effect. effectIndex named the technique of the look (0 plain text,
            // 1 shapes, 2 colour blend, 3 italic text, 4 gray), which this effect has no
            // counterpart for.
            if (effect != null && !_spriteBatchBegined)
            {
                // Applying the pass can rebind texture slot 0, so the cache is cleared and the
                // next SetTexture binds again.
                currentTex = null;
                effect.CurrentTechnique.Passes[0].Apply();
            }
            batchOpen = true;
        }

        public ContentManager Content { get { return cm; } }
        ResourceContentManager resourceContent;
        ContentManager cm;
        public Texture2D WhiteTex { get { return whiteTex; } }

        Texture2D whiteTex;
        string contentRoot;
        string effectName;

        public Texture2D GetTexture(string file)
        {
            // Resolves the file through the file system's UI texture path, then loads it the same
            // way as GetRawTexture.
            return GetRawTexture(com.talrerex.HurricaneXOL.Engine.FileSystem.Instance.GetUITexPathRelative(file));
        }

        public Texture2D GetRawTexture(string path)
        {
            // Returns null without a resource manager, when the manager returns nothing, or when
            // the resource is not a Texture2D.
            if (resMgr != null)
            {
                Engine.ResourceManager.ManagerTexture managerTexture = resMgr.GetTextureByName(path, LoadTextureCallback);
                return managerTexture == null ? null : managerTexture.texture as Texture2D;
            }
            return null;
        }

        /// <summary>
        /// Passed to the resource manager on each texture lookup.
        /// </summary>
        private Func1<string, bool> loadtexcallback;
        public Func1<string, bool> LoadTextureCallback { get { return loadtexcallback; } set { loadtexcallback = value; } }

        /// <summary>
        /// Colours last sent to the effect parameters, so a parameter is updated and the batch
        /// restarted only when its colour changes.
        /// </summary>
        Color lastBorderColor, lastHightLightColor,lastShadowColor;
        /// <summary>
        /// Draws like DrawImageEx, tinted with color1, but in a batch keyed to effect index 2.
        /// color2 is tracked as the highlight colour.
        /// </summary>
        public void DrawBlendColorImageEx(Color color1, Color color2, Rectangle rect, Texture2D tex, Rectangle srcRect, float rot, Display.BlendMode mode, ImageEffect effect)
        {
            // When the highlight colour changes and a batch with index 2 is already open, that
            // batch is ended, the parameter is updated, and the batch is begun again. Otherwise
            // BeginBatch below would keep the old batch unchanged.
            if (lastHightLightColor != color2)
            {
                if (customEffect == shapeEffect && currentEffectIndex == 2)
                {
                    EndBatch();
                }
                if (hightlightcolorEP != null)
                {
                    hightlightcolorEP.SetValue(color2.ToVector4());
                }
                lastHightLightColor = color2;
                if (customEffect == shapeEffect && currentEffectIndex == 2)
                {
                    RealBeginBatch(mode, customEffect, currentEffectIndex, true);
                    currentBlendMode = mode;
                    spriteBatchBegined = true;
                }
            }
            BeginBatch(mode, shapeEffect, 2, true);

            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;
            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            Rectangle realRect = new Rectangle(srcRect.X, srcRect.Y, srcRect.Width > 0 ? srcRect.Width : tex.Width,
                srcRect.Height > 0 ? srcRect.Height : tex.Height);
            SpriteEffects realEffect;
            if (effect == ImageEffect.FlipCenter)
            {
                realRect.X = realRect.Right;
                realRect.Width = -realRect.Width;
                realEffect = SpriteEffects.FlipVertically;
            }
            else
            {
                realEffect = (SpriteEffects)(effect);
            }

            Rectangle realShadow = new Rectangle(rectShadow.X + rectShadow.Width / 2,
                rectShadow.Y + rectShadow.Height / 2, rectShadow.Width, rectShadow.Height);
            yourSpriteBatch.Draw(tex, realShadow, realRect, color1, rot, new Vector2(realRect.Width / 2, realRect.Height / 2), realEffect, 0);
        }

        /// <summary>
        /// Same geometry as DrawImageEx, but in a sprite batch keyed to effect index 4, so it never
        /// merges with plain image batches.
        /// </summary>
        public void DrawGrayImageEx(Color color, Rectangle rect, Texture2D tex, Rectangle srcRect, float rot, Display.BlendMode mode, ImageEffect effect)
        {
            BeginBatch(mode, shapeEffect, 4, true);
            int left = (int)(rect.X * zoom) - startX - viewport.X;
            int top = (int)(rect.Y * zoom) - startY - viewport.Y;
            int right = (int)(rect.Right * zoom) - startX - viewport.X;
            int bottom = (int)(rect.Bottom * zoom) - startY - viewport.Y;
            Rectangle rectShadow = new Rectangle(left, top, Math.Max(1, right - left), Math.Max(1, bottom - top));
            Rectangle realRect = new Rectangle(srcRect.X, srcRect.Y, srcRect.Width > 0 ? srcRect.Width : tex.Width,
                srcRect.Height > 0 ? srcRect.Height : tex.Height);
            SpriteEffects realEffect;
            if (effect == ImageEffect.FlipCenter)
            {
                realRect.X = realRect.Right;
                realRect.Width = -realRect.Width;
                realEffect = SpriteEffects.FlipVertically;
            }
            else
            {
                realEffect = (SpriteEffects)(effect);
            }

            Rectangle realShadow = new Rectangle(rectShadow.X + rectShadow.Width / 2,
                   rectShadow.Y + rectShadow.Height / 2, rectShadow.Width, rectShadow.Height);
            yourSpriteBatch.Draw(tex, realShadow, realRect, color, rot, new Vector2(realRect.Width / 2, realRect.Height / 2), realEffect, 0);
        }

        private Effect shapeEffect;
        private EffectParameter bordercolorEP, hightlightcolorEP, shadowcolor;
        FontEx[] fonts;

        FontManager fontMgr;

        /// <summary>
        /// Draws a string glyph by glyph. Plain text goes through a sprite batch under index 0, and
        /// italic text goes through sheared shape quads under index 3.
        /// </summary>
        public void DrawString(string fontname, string ce, Color textColor, Color borderColor, Color hightLightColor, Color shadowColor, Point position, int size, BlendMode mode, bool italic)
        {
            int fontid = italic ? 3 : 0;
            bool spritesBegin = !italic;
            // A change of any outline colour restarts an already open text batch of the same kind,
            // so the new parameters take effect.
            if (lastBorderColor != borderColor || lastHightLightColor != hightLightColor || lastShadowColor != shadowColor)
            {
                if (customEffect == shapeEffect && currentEffectIndex == fontid)
                {
                    EndBatch();
                }
                if (bordercolorEP != null)
                {
                    bordercolorEP.SetValue(borderColor.ToVector4());
                    hightlightcolorEP.SetValue(hightLightColor.ToVector4());
                    shadowcolor.SetValue(shadowColor.ToVector4());
                }
                lastShadowColor = shadowColor;
                lastBorderColor = borderColor;
                lastHightLightColor = hightLightColor;
                if (customEffect == shapeEffect && currentEffectIndex == fontid)
                {
                    RealBeginBatch(mode, customEffect, currentEffectIndex, spritesBegin);
                    currentBlendMode = mode;
                    spriteBatchBegined = spritesBegin;
                }
            }
            BeginBatch(mode, shapeEffect, fontid, spritesBegin);
            Rectangle Src = new Rectangle(0, 0, 64, 64);

            // size is the on-screen height of a 64-unit glyph cell. A glyph width in cell units
            // scales by w / 64: size 32, zoom 1 and ci.width 40 give a 20-pixel advance.
            float w = size * zoom;
            int W = (int)w;
            float XX = position.X * zoom - startX - viewport.X;
            float XXX = XX;
            float YY = position.Y * zoom - startY - viewport.Y;
            Rectangle Dest = new Rectangle((int)XXX, (int)YY, W, W);

            FontEx font = fontMgr.GetFont(fontname);


            if (italic)
            {
                for (int i = 0; i < ce.Length; i++)
                {
                    int nextChar = ce[i];
                    FontEx.CharInfo ci = font.GetCharinfo(nextChar);
                    if (ci == null)
                    {
                        // A character the font lacks is skipped with an advance of 22 / 64 of the
                        // cell width.
                        XXX += w * 22f / 64f;
                        continue;
                    }
                    else if (nextChar >= 32)
                    {
                        Src.X = ci.startX;
                        Src.Width = ci.width;
                        Src.Y = ci.startY;
                        Dest.X = (int)XXX;
                        float w2 = w * (Src.Width) / 64f;
                        Dest.Width = (int)w2;
                        // A glyph without a texture still advances the pen but draws nothing.
                        SetTexture(ci.ptexture);
                        if (currentTex != null)
                        {
                            RenderFontCharacter(Dest, Src, textColor, currentTex.Width, currentTex.Height);
                        }
                        XXX += w2;
                    }
                }
            }
            else
            {
                for (int i = 0; i < ce.Length; i++)
                {
                    int nextChar = ce[i];
                    FontEx.CharInfo ci = font.GetCharinfo(nextChar);

                    if (ci == null)
                    {
                        XXX += w * 22f / 64f;
                        continue;
                    }

                    Texture2D tex = ci.ptexture;
                    if (nextChar >= 32)
                    {
                        Src.X = ci.startX;
                        Src.Width = ci.width;
                        Src.Y = ci.startY;
                        // Only this branch takes the glyph height from CharInfo. The italic branch
                        // keeps the 64-unit source height of the cell.
                        Src.Height = ci.height;
                        Dest.X = (int)XXX;
                        float w2 = w * (Src.Width) / 64f;
                        Dest.Width = (int)w2;
                        if (tex != null)
                        {
                            // The pen position stays a float and is truncated per glyph, so
                            // rounding does not build up across the string.
                            yourSpriteBatch.Draw(tex, Dest, Src, textColor);
                        }
                        XXX += w2;
                    }
                }
            }
            // Flushes any quad still queued by RenderFontCharacter.
            if (italic)
            {
                FlushShapeRenders();
            }
        }

        /// <summary>
        /// intValues caches number strings for GetString, and timers caches mm:ss strings for
        /// GetTimeString, both filled in the constructor.
        /// </summary>
        string[] intValues;
        string[] timers;

        /// <summary>
        /// 得到用于显示的int值的字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public string GetString(int value)
        {
            // Values outside 0 to 1023 are formatted on each call, while values inside come from
            // the cached table.
            if (value >= 1024 || value < 0)
            {
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                return intValues[value];
            }
        }

        /// <summary>
        /// Builds a time string. Each part under ten gets its own prefix string, and hours are left
        /// out when hh is 0.
        /// </summary>
        public string GetTimeString(int hh, int mm, int ss)
        {
            // The table index is the total number of seconds: 3 minutes 5 seconds gives 185. The
            // table was built with the same format and prefixes as the hh == 0 branch, so both
            // paths give the same text.
            if (hh == 0 && mm * 60 + ss < 600)
            {
                return timers[mm * 60 + ss];
            }
            else
            {
                string hhString = hh < 10 ? FeatureSwitches.FeatureFlags.GetString(160964) + GetString(hh) : GetString(hh);
                string mmString = mm < 10 ? FeatureSwitches.FeatureFlags.GetString(160970) + GetString(mm) : GetString(mm);
                string ssString = ss < 10 ? FeatureSwitches.FeatureFlags.GetString(160976) + GetString(ss) : GetString(ss);
                if (hh == 0)
                {
                    return string.Format(FeatureSwitches.FeatureFlags.GetString(160982), mmString, ssString);
                }
                else
                {
                    return string.Format(FeatureSwitches.FeatureFlags.GetString(161000), hhString, mmString, ssString);
                }
            }
        }
        /// <summary>
        /// timeFormat chooses between the time string built from hh, mm and ss and the plain value.
        /// The other of the two inputs is ignored.
        /// </summary>
        public void DrawInt(string fontName, int value, Color textColor, Color borderColor, Color hightLightColor, Color shadowColor, Point position, int size, BlendMode mode, bool italic, bool timeFormat, int hh, int mm, int ss)
        {
            if (timeFormat)
            {
                DrawString(fontName, GetTimeString(hh, mm, ss), textColor, borderColor, hightLightColor, shadowColor, position, size, mode, italic);
                return;
            }
            DrawString(fontName, GetString(value), textColor, borderColor, hightLightColor, shadowColor, position, size, mode, italic);
        }

        /// <summary>
        /// Queues one sheared quad for an italic glyph in the shared vertex buffer and draws it at
        /// once.
        /// </summary>
        private void RenderFontCharacter(Rectangle dest, Rectangle source, Color textColor, int totalWidth, int totalHeight)
        {
            // verts is set back to null after each flush, so a fresh buffer is taken from
            // PrepareVerts here.
            if (verts == null)
            {
                verts = PrepareVerts(128);
            }

            //左上，左下，右下，右上
            int ctlx = dest.X;
            int ctly = dest.Y;
            int ctrx = dest.Right;
            int ctry = dest.Bottom;

			// The same clip-space mapping as the shape rectangles, relative to the current
			// viewport.
			verts[nDrawings + 1].Position.X = verts[nDrawings].Position.X = ((float)ctlx / viewport.Width-0.5f)*2f;
			verts[nDrawings + 2].Position.X = verts[nDrawings + 3].Position.X = ((float)ctrx / viewport.Width-0.5f)*2f;
			verts[nDrawings + 3].Position.Y = verts[nDrawings].Position.Y = (0.5f- (float)ctly / viewport.Height)*2f;
			verts[nDrawings + 1].Position.Y = verts[nDrawings + 2].Position.Y = (0.5f- (float)ctry / viewport.Height)*2f;
            //左下向右斜体，偏移(64-sy)*0.22*w
            float offset = (ctry - ctly) * 0.22f / viewport.Width * 2f;
            // Only the top vertices move right, which leans the glyph. A glyph 32 pixels tall
            // shifts its top by 0.22 * 32 = 7.04 pixels, expressed here in clip units.
            verts[nDrawings].Position.X += offset;
            verts[nDrawings + 3].Position.X += offset;

            // UVs are the source rectangle divided by the texture size. A non-positive source
            // width or height samples up to the far edge (1).
            Vector4 uvRange = new Vector4((float)source.X / totalWidth, (float)source.Y / totalHeight,
                source.Width <= 0 ? 1 : (float)source.Right / totalWidth,
                source.Height <= 0 ? 1 : (float)source.Bottom / totalHeight);

            verts[nDrawings + 0].Color = verts[nDrawings + 1].Color
                = verts[nDrawings + 2].Color = verts[nDrawings + 3].Color = textColor;

            verts[nDrawings].TexCoord.X = uvRange.X;
            verts[nDrawings + 1].TexCoord.X = uvRange.X;
            verts[nDrawings + 3].TexCoord.X = uvRange.Z;
            verts[nDrawings + 2].TexCoord.X = uvRange.Z;

            verts[nDrawings].TexCoord.Y = uvRange.Y;
            verts[nDrawings + 1].TexCoord.Y = uvRange.W;
            verts[nDrawings + 3].TexCoord.Y = uvRange.Y;
            verts[nDrawings + 2].TexCoord.Y = uvRange.W;

            nDrawings += 4;

            primitiveCount += 2;

            // The index array covers exactly one quad, so each glyph has to be flushed before the
            // next is queued.
            FlushShapeRenders();
        }

        ShapeVert[] verts;
        int nDrawings;
        /// <summary>
        /// Two triangles over vertices 0 to 3: top-left, bottom-left, bottom-right, and top-left,
        /// bottom-right, top-right.
        /// </summary>
        int[] indices = new int[]{
                                                   0, 1, 2, 0, 2, 3,
                                       };

        int primitiveCount = 0;
        /// <summary>
        /// Draws the queued quad with the fixed indices, then resets the queue. With nothing queued
        /// it does nothing.
        /// </summary>
        void FlushShapeRenders()
        {
            if (primitiveCount == 0)
            {
                return;
            }
            yourSpriteBatch.GraphicsDevice.DrawUserIndexedPrimitives<ShapeVert>(
                PrimitiveType.TriangleList, verts, 0, nDrawings, indices, 0, primitiveCount);

            // Dropping the buffer reference makes the next glyph take it again through
            // PrepareVerts.
            verts = null;
            nDrawings = 0;
            primitiveCount = 0;
        }

        /// <summary>
        /// 获得指定整数值的标准宽度(单位是默认游戏坐标)
        /// </summary>
        /// <param name="fontname"></param>
        /// <param name="value"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void GetIntStandardLength(string fontname, int value, out int width, out int height)
        {
            string s = GetString(value);
            // GetStringStandardLength resets the enumerator itself, so a fresh one works as is.
            GetStringStandardLength(fontname, s.GetEnumerator(), out width, out height);
        }

        /// <summary>
        /// 获得指定字符串的标准宽度(单位是默认游戏坐标)
        /// </summary>
        /// <param name="fontname"></param>
        /// <param name="ce"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void GetStringStandardLength(string fontname, CharEnumerator ce, out int width, out int height)
        {
            // Height is always one 64-unit cell. Width is the sum of the glyph widths in cell
            // units, and an empty string gives 0.
            height = 64;
            width = 0;

            int slength = 0;
            ce.Reset();

            FontEx font = fontMgr.GetFont(fontname);
            while (ce.MoveNext())
            {
                int c = Convert.ToInt32(ce.Current, System.Globalization.CultureInfo.InvariantCulture);

                FontEx.CharInfo ci = font.GetCharinfo(c);
                if (ci == null)
                {
                    // A missing character counts 21 units here, while DrawString advances 22 / 64
                    // of the cell and GetCharacterStandardLength reports 32.
                    slength += 21;
                    continue;
                }
                else
                {
                    slength += ci.width;
                }
            }
            // slength is never negative for glyph widths of zero or more, so width ends up equal
            // to slength.
            width = Math.Max(width, slength);
        }

        /// <summary>
        /// 获得指定字符的标准宽度(单位是默认游戏坐标)
        /// </summary>
        /// <param name="fontName"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        public int GetCharacterStandardLength(string fontName, int c)
        {
            FontEx font = fontMgr.GetFont(fontName);
            FontEx.CharInfo ci = font.GetCharinfo(c);
            if (ci == null)
            {
                // Characters the font lacks report a width of 32 units.
                return 32;
            }
            return ci.width;
        }

        public FontManager FontManager { get { return this.fontMgr; } }
    }
}
