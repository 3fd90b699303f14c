using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolreRen.Controls
{
    /// <summary>
    /// Snaps a form's edges to the screen's working area and to the program's other open forms
    /// when they come within gStickGap pixels while the form is moved or resized.
    /// </summary>
    public class StickyWindow
    {
        private const int   gStickGap = 15;

        private Form        gForm;
        private bool        gIsSnapping;
        private bool        gStickOnMove;
        private bool        gStickOnResize;
        private bool        gStickToOther;
        private bool        gStickToScreen;

        public StickyWindow(Form TheForm)
        {
            gForm = TheForm;
            gForm.Move += new EventHandler(Form_Move);
            gForm.Resize += new EventHandler(Form_Resize);
        }

        public bool StickOnMove
        {
            get { return gStickOnMove; }
            set { gStickOnMove = value; }
        }

        public bool StickOnResize
        {
            get { return gStickOnResize; }
            set { gStickOnResize = value; }
        }

        public bool StickToOther
        {
            get { return gStickToOther; }
            set { gStickToOther = value; }
        }

        public bool StickToScreen
        {
            get { return gStickToScreen; }
            set { gStickToScreen = value; }
        }

        private void Form_Move(object sender, EventArgs e)
        {
            if (gStickOnMove)
                Snap(false);
        }

        private void Form_Resize(object sender, EventArgs e)
        {
            if (gStickOnResize)
                Snap(true);
        }

        /// <summary>
        /// A move shifts the whole form onto the nearest edge; a resize only stretches the right
        /// and bottom edges, the ones the user drags.
        /// </summary>
        private void Snap(bool IsResize)
        {
            if (gIsSnapping || gForm.WindowState != FormWindowState.Normal)
                return;

            Rectangle Bounds = gForm.Bounds;
            int BestX = gStickGap + 1, BestY = gStickGap + 1;

            if (gStickToScreen)
            {
                Rectangle Area = Screen.FromControl(gForm).WorkingArea;
                FindSnap(Bounds, Area.Left, Area.Right, Area.Top, Area.Bottom, IsResize, ref BestX, ref BestY);
            }

            if (gStickToOther)
            {
                foreach (Form Other in Application.OpenForms)
                {
                    if (Other == gForm || Other.Visible == false || Other.WindowState != FormWindowState.Normal)
                        continue;
                    Rectangle Near = Other.Bounds;
                    Near.Inflate(gStickGap, gStickGap);
                    if (Near.IntersectsWith(Bounds) == false)
                        continue;
                    // Outside edges touch: our left to its right, our top to its bottom and so on.
                    FindSnap(Bounds, Other.Right, Other.Left, Other.Bottom, Other.Top, IsResize, ref BestX, ref BestY);
                }
            }

            if (Math.Abs(BestX) > gStickGap)
                BestX = 0;
            if (Math.Abs(BestY) > gStickGap)
                BestY = 0;
            if (BestX == 0 && BestY == 0)
                return;

            gIsSnapping = true;
            if (IsResize)
                gForm.Size = new Size(Bounds.Width + BestX, Bounds.Height + BestY);
            else
                gForm.Location = new Point(Bounds.X + BestX, Bounds.Y + BestY);
            gIsSnapping = false;
        }

        /// <summary>
        /// Keeps in BestX/BestY the smallest shift that puts an edge of Bounds onto one of the
        /// given lines.
        /// </summary>
        private void FindSnap(Rectangle Bounds, int LeftLine, int RightLine, int TopLine, int BottomLine, bool IsResize, ref int BestX, ref int BestY)
        {
            if (!IsResize)
            {
                Closer(LeftLine - Bounds.Left, ref BestX);
                Closer(TopLine - Bounds.Top, ref BestY);
            }
            Closer(RightLine - Bounds.Right, ref BestX);
            Closer(BottomLine - Bounds.Bottom, ref BestY);
        }

        private void Closer(int Shift, ref int Best)
        {
            if (Math.Abs(Shift) < Math.Abs(Best))
                Best = Shift;
        }
    }
}
