/*
 * Builds a tree of drawable layout nodes from XML layout files that are read through the content
 * pipeline, then moves, updates, draws and hit-tests that tree. Each node points to its first
 * child through childobj and to its following siblings through nextobj/prevobj, and parentobj
 * points back up. Most operations recurse along these links, and the "All" variants also walk the
 * siblings after the starting node. load must run first: loadNode turns each element's attributes
 * into position, size, speed, alpha, blending, image, animation, text or an included file, and
 * init then reports each node to the listener. Callers shift nodes with the offset methods, which
 * scale by each node's xspeed/yspeed, and call updateAll and drawAll each frame; the color helpers
 * clamp the draw tint against a scene color.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using FlappyFish;

using System.Xml;
using System.Xml.Linq;


namespace DradeVia
{
    public static class ColorExtensions
    {
        /// <summary>
        /// Color is a struct, so the receiver is a local copy and writing to it changes nothing for
        /// the caller. The result only gets out through outColor, which is why callers pass the
        /// same variable as both receiver and out target.
        /// </summary>
        public static void copyColorFrom(this Color color, Color inColor, out Color outColor)
        {
            color.A = inColor.A;
            color.R = inColor.R;
            color.G = inColor.G;
            color.B = inColor.B;
            outColor = color;
        }

        /// <summary>
        /// Lowers each channel, alpha included, to inColor's value wherever it is higher, which
        /// gives a per-channel minimum. Example: (255,200,100,255) against (128,128,128,255) gives
        /// (128,128,100,255). The draw methods use this so the scene color can darken or tint every
        /// sprite.
        /// </summary>
        public static void copyColorIfLighter(this Color color, Color inColor, out Color outColor)
        {
            if (color.A > inColor.A)
            {
                color.A = inColor.A;
            }
            if (color.R > inColor.R)
            {
                color.R = inColor.R;
            }
            if (color.G > inColor.G)
            {
                color.G = inColor.G;
            }
            if (color.B > inColor.B)
            {
                color.B = inColor.B;
            }

            outColor = color;
        }

        /// <summary>
        /// Mirror of copyColorIfLighter: raises each channel to inColor's value wherever it is
        /// lower, which gives the per-channel maximum.
        /// </summary>
        public static void copyColorIfDarker(this Color color, Color inColor, out Color outColor)
        {
            if (color.A < inColor.A)
            {
                color.A = inColor.A;
            }
            if (color.R < inColor.R)
            {
                color.R = inColor.R;
            }
            if (color.G < inColor.G)
            {
                color.G = inColor.G;
            }
            if (color.B < inColor.B)
            {
                color.B = inColor.B;
            }

            outColor = color;
        }
    }

    /// <summary>
    /// One node can hold an image, an animation and text at the same time, and the draw methods
    /// render them in that order.
    /// </summary>
    public class CLayoutObjXNA
    {
        /// <summary>
        /// Opacity from 0 to 1. Any value other than exactly 1 makes every draw path replace all
        /// four tint channels with 255*alpha.
        /// </summary>
        public float alpha = 1.0f;
        /// <summary>
        /// Parallax factor. addOffset and addOffsetAll multiply incoming offsets by it, and it also
        /// scales the pagex/pagey shift. A loaded node inherits its parent's value unless its
        /// element sets xspeed, yspeed or speed.
        /// </summary>
        public float xspeed = 1.0f;
        public float yspeed = 1.0f;
        public BlendState blendState = BlendState.AlphaBlend;

        /// <summary>
        /// nextobj/prevobj form a doubly linked sibling chain. childobj holds only the first child;
        /// the other children hang off that child's nextobj chain.
        /// </summary>
        public CLayoutObjXNA nextobj;
        public CLayoutObjXNA prevobj;
        public CLayoutObjXNA parentobj;
        public CLayoutObjXNA childobj;
        /// <summary>
        /// Each node has its own listener field, and only setListener sets it. Hooks and node
        /// creation in loadNode use the listener of the node doing the loading.
        /// </summary>
        private CLayOutObjListener listener;

        public float ParentXOffset;
        public float ParentYOffset;

        /// <summary>
        /// Accumulated scroll offset. drawAll and the hit tests add it to pos; draw ignores it.
        /// </summary>
        public float XOffset;
        public float YOffset;

        public string name;
        public float rotation;

        /// <summary>
        /// Integer copies of pos, kept in step by setPos and loadNode. loadNode passes them to
        /// children as their origin.
        /// </summary>
        public int Left;
        public int Top;

        public int Height;
        public int Width;
        /// <summary>
        /// Set when the layout element gives a non-zero width or height. setImage and setAnim then
        /// keep that size instead of the texture's; setText overrides it either way.
        /// </summary>
        public bool dontSetWidth = false;
        public bool dontSetHeight = false;

        /// <summary>
        /// Scratch values that each draw call overwrites before use.
        /// </summary>
        private Vector2 tmpVector2 = new Vector2();
        private Color tmpColor = Color.White;

        private Vector2 posi = new Vector2();

        /// <summary>
        /// Layout position before any offsets are added.
        /// </summary>
        public Vector2 pos;

        public Texture2D image;

        public SpriteFont font;
        public string text;

        public CAnimObject anim;

        public bool visible = true;

        public FlappyFish.GameActivity mainGame;

        public SpriteEffects spriteEffects;

        private Rectangle rectangle;

        /// <summary>
        /// Starts with every tree link empty; the node draws nothing until an image, animation or
        /// text is given.
        /// </summary>
        public CLayoutObjXNA(FlappyFish.GameActivity mGame)
        {
            nextobj = null;
            prevobj = null;
            childobj = null;
            parentobj = null;

            mainGame = mGame;

            pos = new Vector2();

            rectangle = new Rectangle();
        }

        /// <summary>
        /// Turns the path into a content asset name by replacing "/" with the separator and
        /// removing ".xml". For example, "layouts/menu.xml" becomes "layouts", separator, "menu".
        /// Any exception while loading, parsing or building is swallowed, which leaves whatever
        /// part of the tree was already built.
        /// </summary>
        public void load(String file, int xoffset, int yoffset, float xspeed, float yspeed)
        {
            // Clearing the links means a reloaded node no longer points into any earlier tree.
            nextobj = null;
            prevobj = null;
            childobj = null;
            parentobj = null;

            file = file.Replace("/", GameActivity.fileSeperator);
            file = file.Replace(".xml", "");

            try
            {
                string fileString = mainGame.Content.Load<string>(file);

                XDocument document = XDocument.Parse(fileString);

                XNode startNode = document.FirstNode;

                // The document's first element fills this node itself. xoffset/yoffset shift the
                // whole layout, and the speeds seed the inheritance.
                loadNode(this, startNode, xoffset, yoffset, xspeed, yspeed);

                // init runs only once the whole tree exists, so the listener sees finished nodes.
                init(this);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Pre-order walk: the node, then its subtree, then its following siblings. Each node
        /// checks its own listener field, so nodes without one are passed over.
        /// </summary>
        private void init(CLayoutObjXNA node)
        {
            if(listener != null)
            {
                listener.onInitElement(node);
            }
            if (node.childobj != null)
            {
                node.childobj.init(node.childobj);
            }
            if (node.nextobj != null)
            {
                node.nextobj.init(node.nextobj);
            }
        }

        /// <summary>
        /// Takes the animation's texture size unless the size is locked. A null animation clears
        /// the field but leaves Width/Height unchanged.
        /// </summary>
        public void setAnim(CAnimObject Anim)
        {
            anim = Anim;
            if (Anim != null)
            {
                if (dontSetWidth == false)
                {
                    Width = Anim.getTexture().Width;
                }
                if (dontSetHeight == false)
                {
                    Height = Anim.getTexture().Height;
                }
            }
        }

        public void setPos(Vector2 inPos)
        {
            pos.X = inPos.X;
            pos.Y = inPos.Y;
            this.Left = (int) inPos.X;
            this.Top = (int) inPos.Y;
        }

        /// <summary>
        /// Takes the texture size unless the size is locked. A null texture clears the image but
        /// keeps the size.
        /// </summary>
        public void setImage(Texture2D Texture)
        {
            image = Texture;
            if (Texture != null)
            {
                if (dontSetWidth == false)
                {
                    Width = Texture.Width;
                }
                if (dontSetHeight == false)
                {
                    Height = Texture.Height;
                }
            }
        }

        /// <summary>
        /// Inserts node directly after this one in the sibling chain; parentobj is left unset. The
        /// node also gains this node's current offsets on top of its own. Its size only grows to
        /// fit its image or animation texture: a 40x40 node with a 64x32 image becomes 64x40.
        /// </summary>
        public void addObject(CLayoutObjXNA node)
        {
            if (nextobj != null)
            {
                node.nextobj = nextobj;
                nextobj.prevobj = node;
            }
            nextobj = node;
            node.prevobj = this;

            node.XOffset += XOffset;
            node.YOffset += YOffset;

            if (node.image != null)
            {
                if (node.Width < node.image.Width)
                {
                    node.Width = node.image.Width;
                }
                if (node.Height < node.image.Height)
                {
                    node.Height = node.image.Height;
                }
            }
            if (node.anim != null)
            {
                Texture2D texture = node.anim.getTexture();

                if (texture != null)
                {
                    if (node.Width < texture.Width)
                    {
                        node.Width = texture.Width;
                    }
                    if (node.Height < texture.Height)
                    {
                        node.Height = texture.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Only the neighbours are relinked. This node's own nextobj/prevobj and any parent's
        /// childobj reference are left as they are.
        /// </summary>
        public void removeObject()
        {
            if (prevobj != null)
            {
                prevobj.nextobj = nextobj;
            }
            if (nextobj != null)
            {
                nextobj.prevobj = prevobj;
            }
        }

        /// <summary>
        /// Fills node from one element and recurses into its children. x/y are the parent's
        /// absolute Left/Top, so the coordinates in the file are relative to the parent. For
        /// example, left=20 inside a parent at Left 100 gives Left 120.
        /// </summary>
        private void loadNode(CLayoutObjXNA node, XNode root, int x, int y, float xParentspeed, float yParentspeed)
        {
            // get first XElement
            XElement nodeRoot = null;

            // root can be whitespace, a comment or a declaration. In that case the code scans
            // forward through the siblings to the first element.
            if (root.NodeType == XmlNodeType.Element)
            {
                nodeRoot = (XElement)root;
            }
            else
            {
                while ((root = root.NextNode) != null)
                {
                    if (root.NodeType == XmlNodeType.Element)
                        break;
                }

                if (root != null)
                {
                    nodeRoot = (XElement)root;
                }
            }

            string nodeName = nodeRoot.Name.ToString();

            // The parent's speeds are set first, so the attributes below only override them.
            node.xspeed = xParentspeed;
            node.yspeed = yParentspeed;

            CLayoutObjXNA childNode = null;

            // A width of 0, or no width attribute, leaves the size free to follow the texture.
            node.Width = MiscHelper.parseIntegerOfNodeAttribute(nodeRoot, "width");
            if (node.Width != 0)
            {
                node.dontSetWidth = true;
            }
            node.Height = MiscHelper.parseIntegerOfNodeAttribute(nodeRoot, "height");
            if (node.Height != 0)
            {
                node.dontSetHeight = true;
            }

            // Only the value 0 hides the node. Any other number keeps it visible, and non-numeric
            // text makes Convert throw, which ends the whole load.
            String visible = MiscHelper.parseStringOfNodeAttribute(nodeRoot, "visible");
            if (visible.Length > 0)
            {
                if (Convert.ToInt32(visible) == 0)
                {
                    node.visible = false;
                }
            }

            String sIntFontsize = MiscHelper.parseStringOfNodeAttribute(nodeRoot, "fontsize");
            if (sIntFontsize.Length > 0)
            {
                int intFontsize = Convert.ToInt32(sIntFontsize);
            }

            // The font is loaded before the text attribute is handled, so setText can measure the
            // text with it.
            String fontName = MiscHelper.parseStringOfNodeAttribute(nodeRoot, "font");
            if (fontName.Length > 0)
            {
                node.font = mainGame.Content.Load<SpriteFont>(fontName);
            }

            String xspeed = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "xspeed");
            if (xspeed.Length > 0)
            {
                node.xspeed = Float.parseFloat(xspeed);
            }
            String blending = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "blitting");
            // A value of "add", in any case, selects additive blending; anything else keeps alpha
            // blending.
            if (blending.Length > 0 && (string.Compare("Add", blending, StringComparison.OrdinalIgnoreCase) == 0))
            {
                node.blendState = BlendState.Additive;
            }

            // The file gives degrees; SpriteBatch needs radians.
            node.rotation = MiscHelper.parseFloatOfNamedNodeMapItem(nodeRoot, "rotate");
            if (node.rotation != 0)
            {
                node.rotation = MathHelper.ToRadians(node.rotation);
            }

            String alpha = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "alpha");
            if (alpha.Length > 0)
            {
                // The value is a percentage, so "50" becomes 0.5.
                node.alpha = Float.parseFloat(alpha) / 100;
            }

            String yspeed = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "yspeed");
            if (yspeed.Length > 0)
            {
                node.yspeed = Float.parseFloat(yspeed);
            }
            // speed is read after xspeed/yspeed, so it wins over both.
            String speedBoth = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "speed");
            if (speedBoth.Length > 0)
            {
                node.xspeed = Float.parseFloat(speedBoth);
                node.yspeed = node.xspeed;
            }
            float scrX = 0;
            float scrY = 0;
            String pagexStr = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "pagex");
            if (pagexStr.Length > 0)
            {
                // Each page is 2048 units scaled by the node's speed after the attributes above.
                // Example: pagex=2 with xspeed 0.5 gives scrX 2048.
                scrX = Float.parseFloat(pagexStr) * 2048 * node.xspeed;
            }
            String pageyStr = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "pagey");
            if (pageyStr.Length > 0)
            {
                scrY = Float.parseFloat(pageyStr) * 2048 * node.yspeed;
            }

            // Sums the top attribute, the parent's Top and the page shift, then truncates to int.
            // Example: top=10 in a parent at Top 100 with no pagey gives 110. pos and Top get the
            // same value.
            node.pos.Y = node.Top = (int)(MiscHelper.parseIntegerOfNodeAttribute(nodeRoot, "top") + y + scrY);
            node.pos.X = node.Left = (int)(MiscHelper.parseIntegerOfNodeAttribute(nodeRoot, "left") + x + scrX);

            switch (nodeName)
            {
                case "image":
                    // The path becomes an asset name by replacing slashes and removing ".png". If
                    // loading fails, the failure is ignored: image stays null and the size stays
                    // as parsed.
                    String fileStr = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "source");
                    if (fileStr.Length > 0)
                    {
                        try
                        {
                            fileStr = fileStr.Replace("/", GameActivity.fileSeperator);
                            fileStr = fileStr.Replace(".png", "");
                            node.setImage(mainGame.Content.Load<Texture2D>(fileStr));
                        }
                        catch (Exception)
                        {

                        }
                    }
                    break;
                case "media":
                    String animStr = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "source");

                    if (animStr.Length > 0)
                    {
                        animStr = animStr.Replace("/", GameActivity.fileSeperator);

                        CAnimObject anim = new CAnimObject(node.mainGame);
                        // A missing fps attribute goes through as whatever
                        // parseIntegerOfNamedNodeMapItem returns.
                        int inFps = MiscHelper.parseIntegerOfNamedNodeMapItem(nodeRoot, "fps");
                        anim.init(animStr, inFps, -1);

                        node.setAnim(anim);
                    }
                    break;
                // The included layout loads into a new child node, positioned at this node's
                // Left/Top with its speeds, so the included file's coordinates are relative to
                // this node. The child's load clears its own links, so parentobj is set only
                // afterwards.
                case "include":
                    String includeFile = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "source");
                    if (includeFile.Length > 0)
                    {
                        includeFile = includeFile.Replace("/", GameActivity.fileSeperator);
                        includeFile = includeFile.Replace(".xml", "");

                        // Getting the node from the listener lets the game supply its own node
                        // type for included content.
                        if (listener != null)
                        {
                            node.childobj = listener.getNewInstance(this.mainGame);
                        }
                        else
                        {
                            node.childobj = new CLayoutObjXNA(this.mainGame);
                        }
                        node.childobj.load(includeFile, node.Left, node.Top, node.xspeed, node.yspeed);
                        node.childobj.parentobj = node;
                    }
                    break;
            }

            // Handled after the font, so the text is measured and the node resized to it.
            String textStr = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "text");
            if (textStr.Length > 0)
            {
                node.setText(textStr);
            }

            String name = MiscHelper.parseStringOfNamedNodeMapItem(nodeRoot, "name");
            node.name = name;

            // The listener sees the node once its own attributes are applied but before its
            // children are loaded.
            if (listener != null)
            {
                listener.onLoadElement(nodeName, node, nodeRoot);
            }

            // if this object has children!
            if(nodeRoot.HasElements)
            {
                XNode xRootNode = nodeRoot.FirstNode;
                int i = 0;
                // Follows childobj links from node down to the last node on that chain, because an
                // include may already have filled childobj. The element's children go below that
                // node, while their parentobj still points at node.
                childNode = node;
                while (childNode.childobj != null)
                {
                    childNode = childNode.childobj;
                }
                if (xRootNode != null)
                {
                    if (listener != null)
                    {
                        childNode.childobj = listener.getNewInstance(this.mainGame);
                    }
                    else
                    {
                        childNode.childobj = new CLayoutObjXNA(this.mainGame);
                    }
                    childNode = childNode.childobj;
                    childNode.parentobj = node;
                }
                while (xRootNode != null)
                {
                    // Each child loads against node's final Left/Top and speeds.
                    loadNode(childNode, xRootNode, node.Left, node.Top, node.xspeed, node.yspeed);

                    i++;

                    // Rebuilds the list of element children on every pass and takes entry i. Since
                    // i counts the children loaded so far, entry i is the next element. Every pass
                    // walks all children, so the work grows with the square of the child count.
                    List<XNode> lstAllNodes = getAllNodes(nodeRoot.FirstNode);

                    int count = lstAllNodes.Count;

                    // A new sibling is created only while another element remains, so the chain
                    // never ends with an empty node.
                    if (count > i)
                    {
                        try
                        {
                            xRootNode = lstAllNodes[i];
                        }
                        catch (Exception )
                        {

                        }
                        if (listener != null)
                        {
                            childNode.nextobj = listener.getNewInstance(this.mainGame);
                        }
                        else
                        {
                            childNode.nextobj = new CLayoutObjXNA(this.mainGame);
                        }
                        childNode.nextobj.prevobj = childNode;
                        childNode.nextobj.parentobj = node;
                        childNode = childNode.nextobj;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects node and every following sibling that is an element, skipping text and
        /// comments.
        /// </summary>
        private List<XNode> getAllNodes(XNode node)
        {
            List<XNode> returnList = new List<XNode>();

            while(node != null)
            {
                if (node.NodeType == XmlNodeType.Element)
                {
                    returnList.Add(node);
                }
                node = node.NextNode;
            }

            return returnList;
        }

        /// <summary>
        /// First cancels the current offset: node.XOffset drops to 0 unscaled, while children and
        /// siblings move by -old*speed. Then the new offset is applied the same way. The node ends
        /// at exactly xoffset and the others move by (xoffset-old)*speed. Example: old 30, new 50,
        /// child xspeed 0.5 leaves the node at 50 and moves the child by +10.
        /// </summary>
        public void setOffsetIgnoreSpeedAll(CLayoutObjXNA node, float xoffset, float yoffset)
        {
            node.addOffsetIgnoreSpeedAll(node, -node.XOffset, -node.YOffset);
            node.XOffset += xoffset;
            node.YOffset += yoffset;
            if (node.childobj != null)
            {
                node.childobj.addOffsetAll(node.childobj, xoffset, yoffset);
            }
            if (node.nextobj != null)
            {
                node.nextobj.addOffsetAll(node.nextobj, xoffset, yoffset);
            }
        }

        /// <summary>
        /// Same as setOffsetIgnoreSpeedAll, for the horizontal axis only.
        /// </summary>
        public void setXOffsetIgnoreSpeedAll(CLayoutObjXNA node, float xoffset)
        {
            node.addOffsetIgnoreSpeedAll(node, -node.XOffset, 0);
            node.XOffset += xoffset;
            if (node.childobj != null)
            {
                node.childobj.addOffsetAll(node.childobj, xoffset, 0);
            }
            if (node.nextobj != null)
            {
                node.nextobj.addOffsetAll(node.nextobj, xoffset, 0);
            }
        }

        /// <summary>
        /// Gives the same value to this node, its subtree and its following siblings; alpha is not
        /// multiplied down the tree.
        /// </summary>
        public void setAlphaAll(float alpha)
        {
            if (childobj != null)
            {
                childobj.setAlphaAll(alpha);
            }
            if (nextobj != null)
            {
                nextobj.setAlphaAll(alpha);
            }
            this.alpha = alpha;
        }

        /// <summary>
        /// Covers this node and its subtree; the node's own siblings keep their alpha.
        /// </summary>
        public void setAlpha(float alpha)
        {
            if (childobj != null)
            {
                childobj.setAlphaAll(alpha);
            }
            this.alpha = alpha;
        }

        /// <summary>
        /// Resizes the node to the measured text, ignoring dontSetWidth/dontSetHeight. With empty
        /// text or no font, the text is stored and the size is unchanged.
        /// </summary>
        public void setText(String text)
        {
            this.text = text;

            if (this.text.Length > 0)
            {
                if (font != null)
                {
                    Vector2 size;
                    try
                    {
                        size = font.MeasureString(text);
                    }
                    catch (Exception )
                    {
                        // If measuring fails, the text is rebuilt from the first 15 input
                        // characters, keeping only those the font has. For example, "Héllo" with
                        // no é glyph becomes "Hllo". Characters after the fifteenth are dropped
                        // even if the font supports them.
                        this.text = "";
                        for (int i = 0; i < text.Length; i++)
                        {
                            if (i >= 15)
                            {
                                break;
                            }
                            bool contains = font.Characters.Contains(text[i]);
                            if (contains)
                            {
                                this.text += text[i];
                            }
                        }
                        size = font.MeasureString(this.text);
                    }
                    Width = (int) size.X;
                    Height = (int) size.Y;
                }
            }
        }

        public void setListener(CLayOutObjListener inListener)
        {
            this.listener = inListener;
        }

        /// <summary>
        /// The node and its first child move unscaled. Deeper levels and the child's siblings get
        /// speed-scaled offsets. The node's own siblings do not move.
        /// </summary>
        public void addOffsetIgnoreSpeed(CLayoutObjXNA node, float xoffset, float yoffset)
        {
            node.XOffset += xoffset;
            node.YOffset += yoffset;
            if (node.childobj != null)
            {
                node.childobj.addOffsetIgnoreSpeedAll(node.childobj, xoffset, yoffset);
            }
        }

        /// <summary>
        /// Only the node itself moves unscaled; its subtree and following siblings get speed-scaled
        /// offsets through addOffsetAll.
        /// </summary>
        public void addOffsetIgnoreSpeedAll(CLayoutObjXNA node, float xoffset, float yoffset)
        {
            node.XOffset += xoffset;
            node.YOffset += yoffset;
            if (node.childobj != null)
            {
                node.childobj.addOffsetAll(node.childobj, xoffset, yoffset);
            }
            if (node.nextobj != null)
            {
                node.nextobj.addOffsetAll(node.nextobj, xoffset, yoffset);
            }
        }

        /// <summary>
        /// Moves the node and its subtree by the speed-scaled offset; the node's own siblings do
        /// not move.
        /// </summary>
        public void addOffset(CLayoutObjXNA node, float xoffset, float yoffset)
        {
            node.XOffset += xoffset * node.xspeed;
            node.YOffset += yoffset * node.yspeed;
            if (node.childobj != null)
            {
                node.childobj.addOffsetAll(node.childobj, xoffset, yoffset);
            }
        }

        /// <summary>
        /// Each node moves by the offset times its own speed. For example, 10 with xspeed 0.25 adds
        /// 2.5, and speed 0 pins a node. Offsets are floats, so fractional parallax steps
        /// accumulate.
        /// </summary>
        public void addOffsetAll(CLayoutObjXNA node, float xoffset, float yoffset)
        {
            node.XOffset += xoffset * node.xspeed;
            node.YOffset += yoffset * node.yspeed;
            if (node.childobj != null)
            {
                node.childobj.addOffsetAll(node.childobj, xoffset, yoffset);
            }
            if (node.nextobj != null)
            {
                node.nextobj.addOffsetAll(node.nextobj, xoffset, yoffset);
            }
        }

        /// <summary>
        /// Passes a 1x1 box at the point and the node's box (pos+offset with Width/Height, not the
        /// texture size) to collision2D.
        /// </summary>
        public bool pointInObj(float iLeft, float iTop)
        {
            return MathHelperExtensions.collision2D(iLeft, iTop, 1, 1, pos.X + XOffset, pos.Y + YOffset, Width, Height);
        }

        /// <summary>
        /// The Width/Height parameters hide the fields, hence this. for the node's own size. The
        /// caller's width goes through reduced by one.
        /// </summary>
        public bool qadInObj(float iLeft, float iTop, float Width, float Height)
        {
            return MathHelperExtensions.collision2D(iLeft, iTop, Width - 1, Height, pos.X + XOffset, pos.Y + YOffset, this.Width, this.Height);
        }

        /// <summary>
        /// Both boxes include their XOffset/YOffset.
        /// </summary>
        public bool objInObj(CLayoutObjXNA colObj)
        {
            return MathHelperExtensions.collision2D(colObj.pos.X + colObj.XOffset, colObj.pos.Y + colObj.YOffset, colObj.Width, colObj.Height, pos.X + XOffset, pos.Y + YOffset, Width, Height);
        }

        /// <summary>
        /// Matching ignores case, and a null or empty name on a node never matches. Checks this
        /// node, then searches its subtree depth-first and returns the first match; this node's own
        /// siblings are not searched.
        /// </summary>
        public CLayoutObjXNA getObjByName(String name)
        {
            if ((this.name != null) && (this.name.Length > 0)&&
                (string.Compare(this.name, name, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return this;
            }

            if (childobj != null)
            {
                return childobj.getObjByNameAll(name);
            }
            return null;
        }

        /// <summary>
        /// Same match as getObjByName, but it tries children before following siblings.
        /// </summary>
        private CLayoutObjXNA getObjByNameAll(String name)
        {
            if ((this.name != null) && (this.name.Length > 0)&&
                (string.Compare(this.name, name, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return this;
            }
            if (childobj != null)
            {
                CLayoutObjXNA node = childobj.getObjByNameAll(name);
                if (node != null)
                {
                    return node;
                }
            }
            if (nextobj != null)
            {
                return nextobj.getObjByNameAll(name);
            }
            return null;
        }

        /// <summary>
        /// Draws this node, then its subtree, then its siblings. It must run between spriteBatch
        /// Begin and End. For a non-AlphaBlend state, the batch is ended, restarted Immediate with
        /// that state for one draw, then restarted with Begin() defaults, which replace whatever
        /// settings the caller had begun with.
        /// </summary>
        public void drawAll(Color defaultSceneColor)
        {
            // Runs for every node before its own drawing, whether it is visible or has any
            // content.
            if (listener != null)
            {
                listener.onDrawElement(this, defaultSceneColor);
            }

           
            if (image != null)
            {
                // Vertical culling only: the image is drawn while its top is above
                // nativeHeight+256 and its bottom below -256. It uses the texture height, not
                // Height, and horizontal position never culls.
                if ((visible == true) && (pos.Y + YOffset < mainGame.nativeHeight + 256) && (pos.Y + image.Height + YOffset > -256))
                {
                    // The tint starts white. If alpha is not 1, all four channels become 255*alpha
                    // (0.5 gives 127). The tint is then clamped per channel to the scene color.
                    tmpColor.copyColorFrom(Color.White, out tmpColor);
                    if (alpha != 1.0f)
                    {
                        tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                    }
                    tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);

                    posi.X = pos.X + XOffset;
                    posi.Y = pos.Y + YOffset;
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                    }

                    // The origin is the texture centre, so rotation pivots there. Adding the same
                    // half size to the destination corner cancels that shift, so an unrotated
                    // sprite whose Width/Height match its texture has its top-left corner at posi.
                    tmpVector2.X = image.Width / 2f;
                    tmpVector2.Y = image.Height / 2f;

                    rectangle.X = (int)(posi.X + tmpVector2.X);
                    rectangle.Y = (int)(posi.Y + tmpVector2.Y);
                    rectangle.Width = Width;
                    rectangle.Height = Height;

                    mainGame.spriteBatch.Draw(
                                        image,
                                        rectangle,
                                        null,
                                        tmpColor,
                                        rotation,
                                        tmpVector2,
                                        spriteEffects,
                                        0
                                );
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin();
                    }
                }
            }

            if (anim != null)
            {
                if ((visible == true) && (pos.Y + YOffset < mainGame.nativeHeight + 256) && (pos.Y + anim.getTexture().Height + YOffset > -256))
                {
                    tmpColor.copyColorFrom(Color.White, out tmpColor);
                    if (alpha != 1.0f)
                    {
                        tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                    }
                    tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                    }
                    tmpVector2.X = anim.getTexture().Width / 2f;
                    tmpVector2.Y = anim.getTexture().Height / 2f;

                    // Here posi already includes the half size and is truncated before going into
                    // the rectangle.
                    posi.X = (int)(pos.X + XOffset + tmpVector2.X);
                    posi.Y = (int)(pos.Y + YOffset + tmpVector2.Y);

                    rectangle.X = (int) posi.X;
                    rectangle.Y = (int) posi.Y;
                    rectangle.Width = Width;
                    rectangle.Height = Height;

                    mainGame.spriteBatch.Draw(
                                        anim.getTexture(),
                                        rectangle,
                                        null,
                                        tmpColor,
                                        rotation,
                                        tmpVector2,
                                        spriteEffects,
                                        0
                                );
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin();
                    }
                }
            }

            // Text is drawn at the top-left without rotation, effects or culling.
            if ((text != null) && (visible == true) && (font != null))
            {
                tmpColor.copyColorFrom(Color.White, out tmpColor);
                if (alpha != 1.0f)
                {
                    tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                }
                tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);

                posi.X = pos.X + XOffset;
                posi.Y = pos.Y + YOffset;

                if (blendState != BlendState.AlphaBlend)
                {
                    mainGame.spriteBatch.End();
                    mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                }
                mainGame.spriteBatch.DrawString(
                                    font,
                                    text,
                                    posi,
                                    tmpColor
                            );

                if (blendState != BlendState.AlphaBlend)
                {
                    mainGame.spriteBatch.End();
                    mainGame.spriteBatch.Begin();
                }
            }

            // A hidden node hides its whole subtree, but its siblings are still drawn.
            if (childobj != null)
            {
                if (visible == true)
                {
                    childobj.drawAll(defaultSceneColor);
                }
            }

            if (nextobj != null)
            {
                nextobj.drawAll(defaultSceneColor);
            }
        }

        /// <summary>
        /// Works like drawAll, but ignores XOffset/YOffset, does no culling and follows only
        /// childobj links, so no sibling is ever drawn. The listener runs only when the node has a
        /// visible image.
        /// </summary>
        public void draw(Color defaultSceneColor)
        {
            if (image != null)
            {
                if (visible == true)
                {
                    if (listener != null)
                    {
                        listener.onDrawElement(this, defaultSceneColor);
                    }

                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                    }

                    tmpColor.copyColorFrom(Color.White, out tmpColor);

                    if (alpha != 1.0f)
                    {
                        tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                    }
                    tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);
                    tmpVector2.X = image.Width / 2f;
                    tmpVector2.Y = image.Height / 2f;

                    rectangle.X = (int)(pos.X + tmpVector2.X);
                    rectangle.Y = (int)(pos.Y + tmpVector2.Y);
                    rectangle.Width = Width;
                    rectangle.Height = Height;

                    mainGame.spriteBatch.Draw(
                                        image,
                                        rectangle,
                                        null,
                                        tmpColor,
                                        rotation,
                                        tmpVector2,
                                        spriteEffects,
                                        0
                                );
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin();
                    }
                }
            }

            if (anim != null)
            {
                if (visible == true)
                {
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                    }

                    tmpColor.copyColorFrom(Color.White, out tmpColor);
                    if (alpha != 1.0f)
                    {
                        tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                    }
                    tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);
                    tmpVector2.X = anim.getTexture().Width / 2f;
                    tmpVector2.Y = anim.getTexture().Height / 2f;

                    rectangle.X = (int)(pos.X + tmpVector2.X);
                    rectangle.Y = (int)(pos.Y + tmpVector2.Y);
                    rectangle.Width = Width;
                    rectangle.Height = Height;

                    mainGame.spriteBatch.Draw(
                                        anim.getTexture(),
                                        rectangle,
                                        null,
                                        tmpColor,
                                        rotation,
                                        tmpVector2,
                                        spriteEffects,
                                        0
                                );
                    if (blendState != BlendState.AlphaBlend)
                    {
                        mainGame.spriteBatch.End();
                        mainGame.spriteBatch.Begin();
                    }
                }
            }

            if ((text != null) && (visible == true) && (font != null))
            {
                tmpColor.copyColorFrom(Color.White, out tmpColor);
                if (alpha != 1.0f)
                {
                    tmpColor.B = tmpColor.G = tmpColor.R = tmpColor.A = (byte)((255 * alpha));
                }
                tmpColor.copyColorIfLighter(defaultSceneColor, out tmpColor);

                if (blendState != BlendState.AlphaBlend)
                {
                    mainGame.spriteBatch.End();
                    mainGame.spriteBatch.Begin(SpriteSortMode.Immediate, blendState);
                }
                mainGame.spriteBatch.DrawString(
                                    font,
                                    text,
                                    pos,
                                    tmpColor
                            );

                if (blendState != BlendState.AlphaBlend)
                {
                    mainGame.spriteBatch.End();
                    mainGame.spriteBatch.Begin();
                }
            }

            if (childobj != null)
            {
                if (visible == true)
                {
                    childobj.draw(defaultSceneColor);
                }
            }
        }

        /// <summary>
        /// For this node, its subtree and its following siblings, it replaces each animation with
        /// what anim.dispose returns and drops each image reference. Textures themselves are not
        /// disposed here, and no listener is called.
        /// </summary>
        public void disposeAll(CLayoutObjXNA node)
        {
            if (node.anim != null)
            {
                node.anim = node.anim.dispose();
            }
            if (node.image != null)
            {
                node.image = null;
            }
            if (node.childobj != null)
            {
                node.childobj.disposeAll(node.childobj);
            }
            if (node.nextobj != null)
            {
                node.nextobj.disposeAll(node.nextobj);
            }
        }

        /// <summary>
        /// Covers this node and its subtree only. listener.dispose runs for this node alone, not
        /// for its descendants.
        /// </summary>
        public void dispose(CLayoutObjXNA node)
        {
            if (node.anim != null)
            {
                node.anim = node.anim.dispose();
            }
            if (node.image != null)
            {
                node.image = null;
            }
            if (node.listener != null)
            {
                node.listener.dispose(node);
            }
            if (node.childobj != null)
            {
                node.childobj.disposeAll(node.childobj);
            }
        }
        /// <summary>
        /// Per node: the animation, then the subtree, then the listener, so the listener sees the
        /// node after its children have updated. Following siblings come last.
        /// </summary>
        public void updateAll(float time)
        {
            if (anim != null)
            {
                anim.update(time);
            }
            if (childobj != null)
            {
                childobj.updateAll(time);
            }
            if (listener != null)
            {
                listener.onUpdateElement(this, time);
            }
            if (nextobj != null)
            {
                nextobj.updateAll(time);
            }
        }

        /// <summary>
        /// Updates this node's animation and its subtree, without calling the listener or updating
        /// this node's siblings.
        /// </summary>
        public void update(float time)
        {
            if (anim != null)
            {
                anim.update(time);
            }
            if (childobj != null)
            {
               childobj.updateAll(time);
            }
        }
    }
}
