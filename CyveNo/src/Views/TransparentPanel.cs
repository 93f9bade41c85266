/*
 * A WinForms panel that skips painting its own background and adds an extra extended window style
 * when its handle is created, so whatever lies beneath can show through. It keeps designer-visible
 * settings for a border (color, width, dash style), a start and end point, a rectangle size and a
 * background opacity. Setters clamp negative sizes to zero and opacity into 0–255, and only the
 * dash style and opacity setters force a repaint. Painting itself is left to the base Panel with
 * double buffering switched on.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CyveNo.Views
{
    public class TransparentPanel : Panel
    {

        /// <summary>
        /// Contructor
        /// </summary>
        public TransparentPanel()
        {
            InitializeComponent();
            // UserPaint makes the control draw itself instead of leaving that to the operating
            // system.
            SetStyle(ControlStyles.UserPaint, true);
            // AllPaintingInWmPaint together with DoubleBuffer routes erase and paint through one
            // buffered WM_PAINT pass, which limits flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        public TransparentPanel(IContainer container)
        {
            // Adding the panel to the container first means disposing that container also disposes
            // the panel; this overload does not set the paint styles that the parameterless
            // constructor sets.
            container.Add(this);

            InitializeComponent();
        }



        #region Properties
        /// <summary>
        /// Outside Border Color.
        /// </summary>
        [Category("Custom")]
        [Description("Border Color")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        /// <summary>
        /// Outside Border Width.
        /// </summary>
        [Category("Custom")]
        [Description("Border Width")]
        [DefaultValue(1)]
        public int BorderWidth
        {
            get { return _borderWidth; }
            set
            {
                // Negative widths are stored as 0, e.g. -3 becomes 0; no repaint is triggered
                // here.
                if (value < 0) value = 0;
                _borderWidth = value;
            }
        }

        /// <summary>
        /// 开始x,y
        /// </summary>
        [Category("Custom")]
        [Description("m_ptStart")]
        [DefaultValue(1)]
        public Point ptStart
        {
            get { return m_ptStart; }
            set
            {
                m_ptStart = value;
            }
        }

        /// <summary>
        /// 结束x,y
        /// </summary>
        [Category("Custom")]
        [Description("m_ptEnd")]
        [DefaultValue(1)]
        public Point ptEnd
        {
            get { return m_ptEnd; }
            set
            {
               m_ptEnd = value;
            }
        }

        /// <summary>
        /// 矩形宽度
        /// </summary>
        [Category("Custom")]
        [Description("m_RectWidth")]
        [DefaultValue(1)]
        public int RectWidth
        {
            get { return m_RectWidth; }
            set
            {
                // Same clamp as BorderWidth: a negative width becomes 0.
                if (value < 0) value = 0;
                m_RectWidth = value;
            }
        }

        /// <summary>
        /// 矩形高度
        /// </summary>
        [Category("Custom")]
        [Description("m_RectHeigth")]
        [DefaultValue(1)]
        public int RectHeigth
        {
            get { return m_RectHeigth; }
            set
            {
                // A negative height becomes 0, e.g. -5 is stored as 0.
                if (value < 0) value = 0;
                m_RectHeigth = value;
            }
        }

        /// <summary>
        /// Outside Border Style.
        /// </summary>
        [Category("Custom")]
        [Description("Border Style")]
        [DefaultValue(DashStyle.Solid)]
        public DashStyle BorderStyleNew
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                // Repaints at once so a new dash style shows without waiting for another
                // invalidation.
                Invalidate();
            }
        }



        /// <summary>
        /// 背景的透明度. 
        /// </summary>
        [Description("背景的透明度. 有效值0-255")]
        [Category("Custom")]
        [DefaultValue(125)]
        [Bindable(true)]
        public int Opacity
        {
            get { return _opacity; }
            set
            {
                // Clamps into 0–255, e.g. 300 becomes 255 and -10 becomes 0, before storing and
                // repainting.
                if (value > 255) value = 255;
                else if (value < 0) value = 0;

                _opacity = value;

                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Left empty so the base class never fills the client area with BackColor, leaving the
        /// pixels behind the panel visible.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }


        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parms = base.CreateParams;
                // ORs one more flag into the extended window style; CreateParams is read when the
                // window handle is created, so the flag takes effect from that point.
                parms.ExStyle |= 0x20;
                return parms;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Switches on double buffering on every paint, then lets the base Panel raise the
            // Paint event for subscribers.
            DoubleBuffered = true;
            base.OnPaint(e);
        }


        #region Private Fields


        private Color _borderColor = Color.Red;

        private int _borderWidth = 1;

        private int _opacity = 125;


        /// <summary>
        /// Not initialized, so it starts as the enum's zero value, DashStyle.Solid, which matches
        /// its DefaultValue.
        /// </summary>
        private DashStyle _borderStyle;
        private Point m_ptStart = new Point(0, 0);
        private Point m_ptEnd = new Point(0, 0);
       
        /// <summary>
        /// Both start at 0.
        /// </summary>
        private int m_RectWidth, m_RectHeigth;
       
        #endregion


        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only when called from Dispose() is the designer container released, and that happens
            // before the base control is disposed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
