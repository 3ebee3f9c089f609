// Stand-in for a DockPanelSuite theme package (none is served): a plain theme that sets every
// factory DockPanel needs (the drag indicators are left out: the program turns end-user docking
// off), a tab strip that draws and switches its tabs, and a caption that shows
// the pane's text. Built into the workspace.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

public class PlainDockTheme : ThemeBase
{
    public PlainDockTheme()
    {
        Skin = new DockPanelSkin();
        Extender.AutoHideStripFactory = new Factory();
        Extender.AutoHideWindowFactory = new Factory();
        Extender.WindowSplitterControlFactory = new Factory();
        Extender.DockWindowFactory = new Factory();
        Extender.DockPaneSplitterControlFactory = new Factory();
        Extender.DockPaneCaptionFactory = new Factory();
        Extender.DockPaneStripFactory = new Factory();
        Extender.DockPaneFactory = new Factory();
        Extender.FloatWindowFactory = new Factory();
        Extender.DockIndicatorFactory = new Factory();
        Extender.DockOutlineFactory = new Factory();
        Extender.PaneIndicatorFactory = new Factory();
        Extender.PanelIndicatorFactory = new Factory();
    }

    class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
        DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockWindowFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockPaneCaptionFactory,
        DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockPaneFactory, DockPanelExtender.IFloatWindowFactory,
        DockPanelExtender.IDockIndicatorFactory, DockPanelExtender.IDockOutlineFactory,
        DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
    {
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
        public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
        public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new PlainDockWindow(dockPanel, dockState); }
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new TabStrip(pane); }
        public DockPane CreateDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show) { return new PlainDockPane(content, previousPane, alignment, proportion, show); }
        public DockPane CreateDockPane(IDockContent content, DockState visibleState, bool show) { return new PlainDockPane(content, visibleState, show); }
        public DockPane CreateDockPane(IDockContent content, FloatWindow floatWindow, bool show) { return new PlainDockPane(content, floatWindow, show); }
        public DockPane CreateDockPane(IDockContent content, Rectangle floatWindowBounds, bool show) { return new PlainDockPane(content, floatWindowBounds, show); }
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane) { return new PlainFloatWindow(dockPanel, pane); }
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds) { return new PlainFloatWindow(dockPanel, pane, bounds); }
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) { return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler); }
        public DockOutlineBase CreateDockOutline() { return new Outline(); }
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return null; }
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return null; }
    }

    class PlainDockPane : DockPane
    {
        public PlainDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show) : base(content, previousPane, alignment, proportion, show) { }
        public PlainDockPane(IDockContent content, DockState visibleState, bool show) : base(content, visibleState, show) { }
        public PlainDockPane(IDockContent content, FloatWindow floatWindow, bool show) : base(content, floatWindow, show) { }
        public PlainDockPane(IDockContent content, Rectangle floatWindowBounds, bool show) : base(content, floatWindowBounds, show) { }
    }

    class PlainFloatWindow : FloatWindow
    {
        public PlainFloatWindow(DockPanel dockPanel, DockPane pane) : base(dockPanel, pane) { }
        public PlainFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds) : base(dockPanel, pane, bounds) { }
    }

    class Outline : DockOutlineBase
    {
        /// <summary>
        /// Draws nothing while a pane is dragged, unlike the library's outline, which shows the
        /// drop area as a translucent frame.
        /// </summary>
        protected override void OnShow() { }
        protected override void OnClose() { }
    }

    class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
    }

    class AutoHideStrip : AutoHideStripBase
    {
        public AutoHideStrip(DockPanel panel) : base(panel) { }
        protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        protected override IDockContent HitTest(Point point) { return null; }
        protected override int MeasureHeight() { return 0; }

        // No auto-hide tabs are drawn, so the strip takes no room over the dock windows.
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBoundsCore(x, y, 0, 0, specified);
        }
    }

    class Caption : DockPaneCaptionBase
    {
        public Caption(DockPane pane) : base(pane) { }

        protected override int MeasureHeight()
        {
            return DockPane.IsAutoHide || DockPane.DockState == DockState.Document ? 0 : Font.Height + 6;
        }

        /// <summary>
        /// Only fills the caption and writes its text: there are no close or auto-hide buttons,
        /// unlike the library's theme captions.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, ClientRectangle);
            if (DockPane.ActiveContent != null)
            {
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, new Point(3, 3), SystemColors.ActiveCaptionText);
            }
        }
    }

    class TabStrip : DockPaneStripBase
    {
        public TabStrip(DockPane pane) : base(pane) { }

        int TabWidth(int index)
        {
            return TextRenderer.MeasureText(Tabs[index].Content.DockHandler.TabText ?? string.Empty, Font).Width + 12;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            int x = 0;
            int index = Tabs.IndexOf(tab);
            for (int i = 0; i < index; i++)
            {
                x += TabWidth(i);
            }
            return new Rectangle(x, 0, TabWidth(index), Height);
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(RectangleToScreen(GetTabBounds(Tabs[index])));
            return path;
        }

        /// <summary>
        /// Tabs past the strip's right edge are never brought into view, unlike the library's
        /// strips, which scroll the active tab in. These tabs also have no close button or window
        /// list.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content) { }

        protected override int HitTest(Point point)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (GetTabBounds(Tabs[i]).Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        protected override int MeasureHeight()
        {
            return Font.Height + 8;
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int index = HitTest(e.Location);
            if (index >= 0)
            {
                DockPane.ActiveContent = Tabs[index].Content;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
            for (int i = 0; i < Tabs.Count; i++)
            {
                Rectangle bounds = GetTabBounds(Tabs[i]);
                bool active = Tabs[i].Content == DockPane.ActiveContent;
                e.Graphics.FillRectangle(active ? SystemBrushes.Window : SystemBrushes.ControlLight, bounds);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, new Point(bounds.X + 6, bounds.Y + 4), SystemColors.ControlText);
            }
        }
    }
}
