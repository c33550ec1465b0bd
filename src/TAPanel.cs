/*
 * A Windows Forms panel that draws a Template as a graph of nodes and edges, scaled to fit. It can
 * render the same picture to the screen, to a PNG file, or as frames of an animated GIF. Every
 * render goes through DrawTemplate, which takes a static lock and then repaints the whole picture
 * from scratch. On screen the panel draws into a BufferedGraphics sized to its client area and
 * then renders that buffer. The buffer is reallocated on resize. DisplayTemplate caches the
 * template's bounding box, and Animate advances a frame counter that rotates the active-node
 * marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using AnimatedGif;
using System.Drawing.Text;
namespace TASysTest
{
    class TAPanel : Panel
    {
        /// <summary>
        /// Diameter of a node circle in template units; it also sets the margin around the drawing,
        /// the arrowhead length and where text sits around nodes.
        /// </summary>
        private float _NodeWidth = 30;
        private float _NailWidth = 5;
        private AnimatedGifCreator gif;
        /// <summary>
        /// Off-screen buffer tied to bgTarget and fixed at DisplayRectangle's size when allocated,
        /// so OnResize must replace both.
        /// </summary>
        private BufferedGraphics bg;
        private Graphics bgTarget;
        private Font TextFont;
        /// <summary>
        /// _TemplateOrigin holds the negated minimum coordinate, so adding it shifts the leftmost
        /// and topmost point to zero; _TemplateMax holds the raw maximum.
        /// </summary>
        private PointF _TemplateOrigin = new PointF(), _TemplateMax = new PointF();
        private Template _DisplayTemplate;
        private static Color cNode = Color.Black;
        private static Color cEdge = Color.FromArgb(80, 80, 80);
        private static Color cInvariant = Color.FromArgb(0, 0, 255);
        private static Color cGuard = Color.FromArgb(180, 0, 180);
        private static Color cAssign = Color.FromArgb(0, 160, 0);
        private static Color cNail = Color.FromArgb(127, cEdge);
        private static Color cTraceBase = Color.FromArgb(255, 0, 0);
        /// <summary>
        /// Trace colours with rising alpha; position 3 is the most opaque.
        /// </summary>
        private static List<Color> cEdgeTrace = new List<Color>() {
            Color.FromArgb(100, cTraceBase),
            Color.FromArgb(150, cTraceBase),
            Color.FromArgb(200, cTraceBase),
            Color.FromArgb(250, cTraceBase)
        };
        private static Color cActiveNode = Color.FromArgb(255, 0, 63);
        private static Color cSync = Color.FromArgb(255, 0, 63);
        private PrivateFontCollection pfc;
        /// <summary>
        /// Set on a left click; DrawTemplateLocked uses its own local of the same name for the
        /// scale factor.
        /// </summary>
        public bool zoom = false;

        /// <summary>
        /// Both setters redraw at once, so a change shows without waiting for a paint message.
        /// </summary>
        public float NodeWidth { get { return _NodeWidth; } set { _NodeWidth = value; Refresh(); } }
        public float NailWidth { get { return _NailWidth; } set { _NailWidth = value; Refresh(); } }
        private bool mHover = false;
        private int gifFrame = 0;

        public Template DisplayTemplate
        {
            get { return _DisplayTemplate; }
            set
            {
                _DisplayTemplate = value;
                if (_DisplayTemplate != null)
                {
                    // Bounds are computed here only, when a template is assigned.
                    _TemplateOrigin = FindMinimum(_DisplayTemplate);
                    _TemplateMax = FindMaximum(_DisplayTemplate);
                }
                else
                {
                    // A null template gets a unit box; drawing returns before using it.
                    _TemplateOrigin = new PointF(0, 0);
                    _TemplateMax = new PointF(1, 1);
                }
                Refresh();
            }
        }

        public TAPanel()
        {
            // Buffer and target graphics are created together so they can be disposed together in
            // OnResize.
            bg = BufferedGraphicsManager.Current.Allocate(bgTarget = CreateGraphics(), DisplayRectangle);
            bg.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            bg.Graphics.Clear(Color.Black);
            pfc = new PrivateFontCollection();
            try
            {
                // Loads the font from a file path relative to the working directory; if loading
                // fails or yields no family, the panel's own Font is used.
                pfc.AddFontFile("monof55.ttf");
                TextFont = new Font(pfc.Families[0], 10);
            }
            catch
            {
                TextFont = Font;
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            // Disposes the old buffer and its target graphics before allocating new ones at the
            // new size, then redraws at once.
            bg.Dispose();
            bgTarget.Dispose();
            bg = BufferedGraphicsManager.Current.Allocate(bgTarget = CreateGraphics(), DisplayRectangle);
            bg.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawTemplate(bg.Graphics, DisplayRectangle.Width, DisplayRectangle.Height);
            bg.Render();
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                zoom = true;
            }

        }
        protected override void OnMouseEnter(EventArgs e)
        {
            mHover = true;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            mHover = false;
        }
        /// <summary>
        /// Redraws synchronously into the buffer and copies it to the screen, instead of
        /// invalidating and waiting for a paint.
        /// </summary>
        public override void Refresh()
        {
            DrawTemplate(bg.Graphics, DisplayRectangle.Width, DisplayRectangle.Height);
            bg.Render();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Scans node positions and every nail on every edge. If there are none, the sentinel
        /// values come back unchanged (negated here).
        /// </summary>
        private PointF FindMinimum(Template t)
        {
            float minX = float.MaxValue, minY = float.MaxValue;
            foreach (Node n in t.Nodes)
            {
                minX = n.X < minX ? n.X : minX;
                minY = n.Y < minY ? n.Y : minY;
            }
            foreach (Edge e in t.Edges)
            {
                foreach (Nail n in e.Nails)
                {
                    minX = n.X < minX ? n.X : minX;
                    minY = n.Y < minY ? n.Y : minY;
                }
            }
            // Returned negated so it can be added directly as a translation.
            return new PointF(-minX, -minY);
        }
        private PointF FindMaximum(Template t)
        {
            float maxX = float.MinValue, maxY = float.MinValue;
            foreach (Node n in t.Nodes)
            {
                maxX = n.X > maxX ? n.X : maxX;
                maxY = n.Y > maxY ? n.Y : maxY;
            }
            foreach (Edge e in t.Edges)
            {
                foreach (Nail n in e.Nails)
                {
                    maxX = n.X > maxX ? n.X : maxX;
                    maxY = n.Y > maxY ? n.Y : maxY;
                }
            }
            return new PointF(maxX, maxY);

        }

        int frame = 0;
        /// <summary>
        /// Each call moves the active-node arcs on by one degree, because frame is added to their
        /// start angles.
        /// </summary>
        public void Animate()
        {
            frame++;
            Refresh();
        }

        // the GIF frames are drawn on other threads: GDI+ objects (Brushes.White, the fonts) must not be used by two at once
        private static readonly object DrawLock = new object();
        private void DrawTemplate(Graphics graphic, int width, int height)
        {
            lock (DrawLock)
                DrawTemplateLocked(graphic, width, height);
        }

        /// <summary>
        /// Callers hold DrawLock. The whole picture is cleared and rebuilt on every call, in
        /// layers: corner text, then edges, then nodes over them, then edge labels over everything.
        /// </summary>
        private void DrawTemplateLocked(Graphics graphic, int width, int height)
        {
            graphic.Clear(Color.White);
            graphic.ResetTransform();

            // Corner text stacks upward from the bottom-right: the time with six decimals, then
            // the template name one line up, then the GIF frame count one line above that.
            string time = Heartbeat.MonotoneTime.ToString("F6");
            SizeF tSize = graphic.MeasureString(time, TextFont);
            graphic.DrawString(time, TextFont, Brushes.Black, width - tSize.Width, height - tSize.Height);

            if (_DisplayTemplate != null)
            {
                var tName = _DisplayTemplate.Name;
                var tSize2 = graphic.MeasureString(tName, TextFont);
                graphic.DrawString(tName, TextFont, Brushes.Black, width - tSize2.Width, height - 2 * tSize2.Height);

            }

            if (gifFrame > 0)
            {
                var tName = gifFrame.ToString();
                var tSize2 = graphic.MeasureString(tName, TextFont);
                graphic.DrawString(tName, TextFont, Brushes.Black, width - tSize2.Width, height -  3 * tSize2.Height);
            }

            // While the mouse is over the panel, a 4-pixel border is drawn along all four sides.
            if (mHover)
            {
                graphic.DrawLine(new Pen(Color.WhiteSmoke, 4), new Point(0, 0), new Point(width, 0));
                graphic.DrawLine(new Pen(Color.WhiteSmoke, 4), new Point(0, 0), new Point(0, height-1));
                graphic.DrawLine(new Pen(Color.WhiteSmoke, 4), new Point(width-1, 0), new Point(width-1, height-1));
                graphic.DrawLine(new Pen(Color.WhiteSmoke, 4), new Point(0, height-1), new Point(width-1, height-1));
            }

            if (DisplayTemplate == null)
                return;

            // Fit-to-size scaling is skipped for areas 32 pixels or smaller in either direction,
            // which draw unscaled.
            if (width > 32 && height > 32)
            {
                // Span of the content plus two node widths of margin on each side. Example: nodes
                // from x=-50 to 200 with NodeWidth 30 give 200+50+120=370; a 740-wide panel gives
                // zoomX 2, reduced to 1.9.
                float fullWidth = _TemplateMax.X + _TemplateOrigin.X + 4 * NodeWidth;
                float fullHeight = _TemplateMax.Y + _TemplateOrigin.Y + 4 * NodeWidth;
                float zoomX = width / fullWidth;
                float zoomY = height / fullHeight;
                if (zoomX > 1)
                    zoomX -= 0.1f;
                if (zoomY > 1)
                    zoomY -= 0.1f;
                // The smaller factor keeps the aspect ratio and makes both axes fit.
                float zoom = zoomX < zoomY ? zoomX : zoomY;
                graphic.ScaleTransform(zoom, zoom);
            }

            // Applied after the scale in the matrix, so a point maps to (x + origin +
            // 2·NodeWidth)·zoom. In the example, x=-50 lands at 60 before scaling.
            graphic.TranslateTransform(_TemplateOrigin.X + 2 * NodeWidth, _TemplateOrigin.Y + 2 * NodeWidth);

            Node activeNode = DisplayTemplate.ActiveNode;


            foreach (Edge e in DisplayTemplate.Edges)
            {
                // Polyline from the source through each nail to the target; nail dots are drawn
                // along the way.
                List<PointF> Points = new List<PointF>();
                Points.Add(new PointF(e.Source.X, e.Source.Y));
                foreach (Nail n in e.Nails)
                {
                    Points.Add(new PointF(n.X, n.Y));
                    graphic.FillEllipse(new SolidBrush(cNail), n.X - NailWidth / 2, n.Y - NailWidth / 2, NailWidth, NailWidth);
                }
                Points.Add(new PointF(e.Target.X, e.Target.Y));


                while(DisplayTemplate.lastEdges.Count > 4)
                { }


                // Takes a snapshot of the recent edge indices under a lock on lastEdges, so the
                // colour loop below works on a stable array.
                int[] EdgeTrace = new int[4];
                lock (DisplayTemplate.lastEdges)
                {
                    int[] lastEdges = DisplayTemplate.lastEdges.ToArray();
                    if (lastEdges.Length > 4)
                        EdgeTrace = new int[4] { lastEdges[0], lastEdges[1], lastEdges[2], lastEdges[3] };
                    else
                        EdgeTrace = lastEdges;
                }

                Color edgeColor = Color.FromArgb(255, cEdge);
                int plus = 0;
                // With fewer than four entries, colours shift to the opaque end. Example: two
                // entries give plus=2, so entry 0 uses alpha 200 and entry 1 uses alpha 250.
                if (EdgeTrace.Length < 4)
                {
                    plus = 4 - EdgeTrace.Length;
                }
                for (int i = 0; i < EdgeTrace.Length; i++)
                {
                    // An edge that appears in the trace gets a 10-wide translucent underlay; the
                    // thin edge line is drawn over it afterwards.
                    if (EdgeTrace[i] == e.Index)
                    {
                        edgeColor = cEdgeTrace[i + plus];
                        using (Pen tracePen = new Pen(edgeColor, 10))
                            for (int j = 0; j < Points.Count - 1; j++)
                                graphic.DrawLine(tracePen, Points[j], Points[j + 1]);
                    }
                }

                edgeColor = Color.FromArgb(255, cEdge);
                using (Pen edgePen = new Pen(edgeColor))
                    for (int j = 0; j < Points.Count - 1; j++)
                        graphic.DrawLine(edgePen, Points[j], Points[j + 1]);


                // Direction from the target back to the previous point (the last nail, or the
                // source if there are none). The two arrowhead strokes start on the node rim at
                // NodeWidth/2 and reach 0.875·NodeWidth, 0.1 radians to either side.
                double angle = Math.Atan2(Points[Points.Count - 2].Y - e.Target.Y, Points[Points.Count - 2].X - e.Target.X);
                graphic.DrawLine(new Pen(cEdge), (e.Target.X + NodeWidth / 2 * (float)Math.Cos(angle)), (e.Target.Y + NodeWidth / 2 * (float)Math.Sin(angle)), (e.Target.X + 0.875f * NodeWidth * (float)Math.Cos(angle + 0.1f)), (e.Target.Y + 0.875f * NodeWidth * (float)Math.Sin(angle + 0.1f)));
                graphic.DrawLine(new Pen(cEdge), (e.Target.X + NodeWidth / 2 * (float)Math.Cos(angle)), (e.Target.Y + NodeWidth / 2 * (float)Math.Sin(angle)), (e.Target.X + 0.875f * NodeWidth * (float)Math.Cos(angle - 0.1f)), (e.Target.Y + 0.875f * NodeWidth * (float)Math.Sin(angle - 0.1f)));
            }

            foreach (Node n in DisplayTemplate.Nodes)
            {
                // The white fill covers the edge ends that run into the node centre.
                graphic.FillEllipse(Brushes.White, n.X - NodeWidth / 2, n.Y - NodeWidth / 2, NodeWidth, NodeWidth);
                if (n == activeNode)
                {
                    Pen activePen = new Pen(cActiveNode, 4);
                    // Six 50° arcs spaced 60° apart form a dashed ring slightly larger than the
                    // node.
                    for (int i = 0; i < 6; i++)
                        graphic.DrawArc(activePen, n.X - (NodeWidth + 5) / 2, n.Y - (NodeWidth + 5) / 2, NodeWidth + 5, NodeWidth + 5, frame + 60 * i, 50);
                }
                graphic.DrawEllipse(new Pen(cNode), n.X - NodeWidth / 2, n.Y - NodeWidth / 2, NodeWidth, NodeWidth);
                graphic.DrawString(n.Name, TextFont, new SolidBrush(Color.Black), n.X, n.Y + NodeWidth / 2);
                if (n.Invariant != string.Empty)
                    graphic.DrawString(n.Invariant, TextFont, new SolidBrush(cInvariant), n.X, n.Y + NodeWidth / 2+10);
                // A zero relevance is not drawn.
                if (n.Relevance != 0)
                {
                    graphic.DrawString(n.Relevance.ToString(), TextFont, new SolidBrush(cNode), n.X - NodeWidth / 4, n.Y - NodeWidth / 4);
                }
                if (n.type != string.Empty && n.type != null)
                {
                    // Only the values "urgent" and "committed" produce a label; other values draw
                    // nothing.
                    switch (n.type)
                    {
                        case "urgent":
                            graphic.DrawString("Urgent", TextFont, new SolidBrush(cNode), n.X + NodeWidth / 3, n.Y - NodeWidth / 2);
                            break;
                        case "committed":
                            graphic.DrawString("Committed", TextFont, new SolidBrush(cNode), n.X + NodeWidth / 3, n.Y - NodeWidth / 2);
                            break;
                        default:
                            break;
                    }
                    
                }
            }

            // Labels are drawn in a separate pass after the nodes, so nodes do not cover them.
            foreach (Edge e in DisplayTemplate.Edges)
            {
                PointF point = PointF.Empty;
                List<PointF> Points = new List<PointF>();
                Points.Add(new PointF(e.Source.X, e.Source.Y));
                foreach (Nail n in e.Nails)
                    Points.Add(new PointF(n.X, n.Y));
                Points.Add(new PointF(e.Target.X, e.Target.Y));
                // With an odd count the middle point is used: one nail gives 3 points, so the
                // label sits at the nail. With an even count the two middle points are averaged: a
                // straight edge gets its midpoint.
                if ((Points.Count & 1) == 1)
                    point = Points[Points.Count / 2];
                else
                    point = new PointF((Points[Points.Count / 2 - 1].X + Points[Points.Count / 2].X) / 2.0f, (Points[Points.Count / 2 - 1].Y + Points[Points.Count / 2].Y) / 2.0f);
                // Sync, guard and assignment lines stack downward 10 units apart; an empty one
                // leaves no gap.
                int plus = 0;
                if (e.Sync != string.Empty)
                {
                    graphic.DrawString(e.Sync, TextFont, new SolidBrush(cSync), new PointF(point.X, point.Y + plus));
                    plus += 10;
                }
                if (e.Guard != string.Empty)
                {
                    graphic.DrawString(e.Guard, TextFont, new SolidBrush(cGuard), new PointF(point.X, point.Y + plus));
                    plus += 10;
                }
                if (e.Assign != string.Empty)
                {
                    graphic.DrawString(e.Assign, TextFont, new SolidBrush(cAssign), new PointF(point.X, point.Y + plus));
                    plus += 10;
                }
            }

            graphic.ResetTransform();
        }

        /// <summary>
        /// Renders off-screen at a fixed 1920×1080, regardless of the panel size, and appends
        /// ".png" to the given name.
        /// </summary>
        public void savePanelPicture(String pictureName)
        {
            Bitmap bitmap = new Bitmap(1920, 1080);

            Graphics graphics = Graphics.FromImage(bitmap);           
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawTemplate(graphics, bitmap.Width, bitmap.Height);
            graphics.Dispose();

            bitmap.Save(pictureName + ".png", System.Drawing.Imaging.ImageFormat.Png);
            bitmap.Dispose();
        }

        public void createGif(String name)
        {
            // Starts a new GIF file with a default frame delay of 250 and restarts the frame
            // counter shown in the corner.
            gif = AnimatedGif.AnimatedGif.Create(name+".gif", 250);
            gifFrame = 0;
        }

        /// <summary>
        /// Requires createGif first, since gif is only set there.
        /// </summary>
        public void gifAddFrame()
        {
            Bitmap bitmap = new Bitmap(1920, 1080);

            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawTemplate(graphics, bitmap.Width, bitmap.Height);
            graphics.Dispose();
            // The counter is raised after drawing, so the first frame shows no number, and frame N
            // shows N−1.
            gifFrame++;
            // AddFrame keeps a copy of the frame, not the bitmap
            gif.AddFrame(bitmap);
            bitmap.Dispose();
        }

        /// <summary>
        /// Ends the GIF begun by createGif; gif is not cleared afterwards.
        /// </summary>
        public void disposeGif()
        {
            gif.Dispose();
        }
    }
}
