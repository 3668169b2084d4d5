// Stand-in for Tao.Platform.Windows.SimpleOpenGlControl, whose WGL context cannot be made on Linux.
// It keeps the members that the program uses and makes a real OpenGL context through GLX (Debian's
// Tao.Platform.X11) on the X11 window that Mono's Windows Forms gives the control.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tao.OpenGl;
using Tao.Platform.X11;

namespace Tao.Platform.Windows
{
    public class SimpleOpenGlControl : UserControl
    {
        private static IntPtr display;
        private IntPtr window;
        private IntPtr context;

        [DllImport("libX11.so.6")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")]
        private static extern int XDefaultScreen(IntPtr display);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XDefaultVisual(IntPtr display, int screen);
        [DllImport("libX11.so.6")]
        private static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XVisualIDFromVisual(IntPtr visual);
        [DllImport("libX11.so.6")]
        private static extern IntPtr XGetVisualInfo(IntPtr display, IntPtr mask, XVisualInfo template, out int count);

        public SimpleOpenGlControl()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.DoubleBuffer, false);
        }

        /// <summary>
        /// These bit counts are only stored in this stub and play no part in the context, which
        /// always takes the screen's default visual; in the Tao control they describe the pixel
        /// format it asks Windows for.
        /// </summary>
        public byte AccumBits { get; set; }
        public byte ColorBits { get; set; }
        public byte DepthBits { get; set; }
        public byte StencilBits { get; set; }
        public bool AutoCheckErrors { get; set; }
        public bool AutoFinish { get; set; }
        public bool AutoMakeCurrent { get; set; }
        public bool AutoSwapBuffers { get; set; }

        /// <summary>
        /// The context is made on the client X11 window with that window's own visual, so that
        /// glXMakeCurrent accepts them together.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (display == IntPtr.Zero)
                display = XOpenDisplay(IntPtr.Zero);
            Type hwndType = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            object hwnd = hwndType.GetMethod("ObjectFromHandle", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { this.Handle });
            this.window = (IntPtr)hwndType.GetProperty("ClientWindow", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hwnd, null);
            XVisualInfo template = new XVisualInfo();
            template.visualid = XVisualIDFromVisual(XDefaultVisual(display, XDefaultScreen(display)));
            int count;
            IntPtr visual = XGetVisualInfo(display, (IntPtr)1, template, out count);
            this.context = Glx.glXCreateContext(display, visual, IntPtr.Zero, true);
            XFree(visual);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (this.context != IntPtr.Zero)
            {
                Glx.glXMakeCurrent(display, IntPtr.Zero, IntPtr.Zero);
                Glx.glXDestroyContext(display, this.context);
                this.context = IntPtr.Zero;
            }
            base.OnHandleDestroyed(e);
        }

        public void MakeCurrent()
        {
            Glx.glXMakeCurrent(display, this.window, this.context);
        }

        public void SwapBuffers()
        {
            Glx.glXSwapBuffers(display, this.window);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Raises Paint with the context current, then finishes and swaps as the Auto properties say.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (this.context == IntPtr.Zero)
                return;
            if (this.AutoMakeCurrent)
                this.MakeCurrent();
            base.OnPaint(e);
            if (this.AutoCheckErrors && Gl.glGetError() != Gl.GL_NO_ERROR)
                throw new InvalidOperationException("OpenGL error");
            if (this.AutoFinish)
                Gl.glFinish();
            if (this.AutoSwapBuffers)
                this.SwapBuffers();
        }
    }
}
