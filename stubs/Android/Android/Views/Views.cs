// Stands in for Android.Views View/ViewGroup/Window (Mono.Android): plain view objects that keep their
// properties (layout params, padding, background, size); the stand-in screen prints Forms pages, so nothing
// here is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Views
{
    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public Context Context { get; }

        public Drawable Background { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public ViewGroup Parent { get; internal set; }

        internal LayerType LayerType { get; private set; }

        internal Paint LayerPaint { get; private set; }

        internal int BackgroundResource { get; private set; }

        /// <summary>Places the view; its size becomes (r - l) by (b - t).</summary>
        public void Layout(int l, int t, int r, int b)
        {
            Width = r - l;
            Height = b - t;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void SetBackgroundResource(int resid)
        {
            BackgroundResource = resid;
            // Only the id is kept and the background is cleared; Android loads that resource's
            // drawable and makes it the background.
            Background = null;
        }

        public void SetBackgroundDrawable(Drawable background) => Background = background;

        public void SetLayerPaint(Paint paint) => LayerPaint = paint;

        public void SetLayerType(LayerType layerType, Paint paint)
        {
            LayerType = layerType;
            LayerPaint = paint;
        }

        /// <summary>
        /// Does nothing; Android schedules a redraw that calls OnDraw, which this stub never calls.
        /// </summary>
        public virtual void Invalidate()
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child)
        {
            // A child that already has a parent is moved from it here; Android's AddView throws
            // IllegalStateException for such a child instead.
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
                view.Parent = null;
        }

        protected virtual bool DrawChild(Canvas canvas, View child, long drawingTime) => false;

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
            {
                // A null source gives WrapContent by WrapContent here; Android's copy constructor
                // reads the source's fields and so throws on null.
                if (source != null)
                {
                    Width = source.Width;
                    Height = source.Height;
                }
                else
                {
                    Width = WrapContent;
                    Height = WrapContent;
                }
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                    SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    /// <summary>The activity's window: keeps the status-bar and title colours the app sets.</summary>
    public class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
        }

        internal Color StatusBarColor { get; private set; }

        internal Color TitleColor { get; private set; }

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void SetTitleColor(Color color) => TitleColor = color;
    }
}
