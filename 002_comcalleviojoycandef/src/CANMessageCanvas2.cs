/*
 * Draws a CAN message's bits as an 8 by 8 grid of cells, one row per byte, and lets the user drag
 * a variable to a new start bit. Each paint draws the headers into a double buffer that the Load
 * handler creates. A layout pass then places each visible variable from its start bit and size,
 * and refills the per-cell tables that map a cell to a variable index, a name and a segment flag.
 * The mouse handlers read those tables: a press records the variable under the cursor in swap, and
 * a release on another cell writes a new VariableStartBit and asks the parent layout manager to
 * refresh. The tables reflect only the last pass, and Load runs one before any input.
 * Right-to-left mode mirrors only the screen column; the tables and start bits stay in bit order.
 */
using System;
using System.Collections.Generic;
using com.callevio.joy.can;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace com.callevio.joy.candef
{
    public class CANMessageCanvas2 : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Pixel size of one grid cell. The grid is 9 by 9 cells: row 0 and column 0 hold the
        /// headers, so the bit cells start one cell in from the top left.
        /// </summary>
        private static int WIDTH = 96;
        private static int HEIGHT = 26;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Pairs a message variable with a visibility flag. The draw passes and MouseUp skip hidden
        /// entries, and hidden entries do not count toward the variable index used in iMatrix,
        /// cMatrix and swap.
        /// </summary>
        public class DisplayMessageVariable
        {
            private bool _Visible;
            private com.callevio.joy.can.CANMessageVariable _MessageVariable;

            public DisplayMessageVariable(com.callevio.joy.can.CANMessageVariable canvar)
            {
                this.MessageVariable = canvar;
                // New entries start visible.
                this.Visible = true;
            }
            public bool Visible
            {
                get { return _Visible; }
                set { _Visible = value; }
            }
            public com.callevio.joy.can.CANMessageVariable MessageVariable
            {
                get { return _MessageVariable; }
                set { _MessageVariable = value; }
            }
            /// <summary>
            /// Gives the variable's name, or the text null when no message variable is set.
            /// </summary>
            public override string ToString()
            {
                if (this.MessageVariable != null)
                {
                    return this.MessageVariable.Variable.VariableName;
                }
                else
                    return "null";
            }
        }
        /// <summary>
        /// Chooses whether bit 0 of each byte sits in the leftmost (LTR) or rightmost (RTL) screen
        /// column; the bit numbering in the tables does not change.
        /// </summary>
        public enum eDrawDirection
        {
            RTL = 0,
            LTR = 1,
        }

        /// <summary>
        /// Per bit cell, the index of the visible variable covering it, or -1 when empty. Each draw
        /// pass and check rebuild it; MouseDown reads it to fill swap, and the drop checks in
        /// MouseUp read it too.
        /// </summary>
        private int[] iMatrix;
        /// <summary>
        /// Per bit cell, the name of the covering variable, or empty. Used for tooltips, for
        /// sSelected and for finding where a label goes.
        /// </summary>
        private string[] sMatrix;

        /// <summary>
        /// Per bit cell, whether the covering variable is a CANSegment. A press on such a cell, or
        /// a drop onto one, is refused in MouseUp.
        /// </summary>
        private bool[] segMatrix;

        /// <summary>
        /// Name of the variable under the last press, or empty when that cell had none.
        /// </summary>
        public string sSelected;
        /// <summary>
        /// Colour name per visible-variable index, empty until a draw pass picks one. Once set it
        /// is reused on later paints, and setcolor replaces it for the pressed variable.
        /// </summary>
        private string[] cMatrix;
        /// <summary>
        /// Point size for cell labels and headers.
        /// </summary>
        private int fontsize = 10;

        /// <summary>
        /// When 1, MouseUp checks each drop for overlap and overrun, and setCheck runs check. Any
        /// other value lets drops through unchecked.
        /// </summary>
        private int icheck = 0;

        /// <summary>
        /// Bit cell index, in bit order rather than screen order, under the last press or hover.
        /// </summary>
        private int iselected = 0;
        /// <summary>
        /// Set when a press lands on a segment cell; while set, no drop is accepted.
        /// </summary>
        private bool IsSegment = false;

        /// <summary>
        /// Visible-variable index of the variable under the last press, or -1. MouseUp moves this
        /// variable and setcolor recolours it.
        /// </summary>
        public int swap;
        /// <summary>
        /// Set once a draw pass meets a CANParamHeader among the visible variables; while set, no
        /// drop is accepted.
        /// </summary>
        private bool IsParam = false;
        private System.Collections.Generic.List<DisplayMessageVariable> _Vars;
        private List<CANMessage> _Message = null;
        /// <summary>
        /// Off-screen surface created in Load. OnPaint draws into it, then copies it to the screen.
        /// </summary>
        private DoubleBufferDevice dbDev = null;
        /// <summary>
        /// Screen rectangles of the 64 bit cells, indexed column + row * 8 in screen order. In RTL
        /// mode, screen column c shows bit column 7 - c.
        /// </summary>
        private Rectangle[] cells = new Rectangle[64];
        private bool selected = false;
        private bool dragging = false;
        private int x = 0;
        private int y = 0;
        /// <summary>
        /// The 16 by 16 red marker. It starts at the top-left bit cell, follows the cursor while
        /// dragging, and snaps to the cell of a drop that passes the segment and parameter rules.
        /// </summary>
        private Rectangle loc = new Rectangle(CANMessageCanvas2.WIDTH, CANMessageCanvas2.HEIGHT, 16, 16);
        private List<Rectangle> locations = new List<Rectangle>();
        /// <summary>
        /// Layout manager whose refresh is called after load, after a press or drop, and after font
        /// or colour changes.
        /// </summary>
        private IMessageLayoutManager Parent;
        /// <summary>
        /// Hex ID of the message of the last visible variable in a draw pass. OnPaint prints it
        /// before it runs the pass, so it shows the value left by the previous pass; 0x1A3 stays
        /// 0x1A3 until the next paint.
        /// </summary>
        private string messageid = "";

        /// <summary>
        /// Added to the row index in the Byte labels; with the default of 1, the first data row
        /// reads Byte 1.
        /// </summary>
        private int byteoffset = 1;

        /// <summary>
        /// Name last shown in the tooltip, so moving within the same variable does not re-show it.
        /// </summary>
        private string tooltip = "";

        private eDrawDirection _DrawDirection = eDrawDirection.LTR;
        private Color _GroupBorderColour = Color.Purple;
        /// <summary>
        /// Fill used by every draw helper. The draw passes set it to each variable's colour before
        /// drawing that variable's cells, so after a paint it holds the last variable's colour.
        /// </summary>
        private Color _GroupBackgroundColour = Color.White;
        private Color _BorderColour = Color.Black;
        /// <summary>
        /// Inset in pixels from each cell edge for fills, outlines and text; also the margin of the
        /// grey header boxes.
        /// </summary>
        private int _BorderPadding = 3;
        private ToolTip toolTip1 = new ToolTip();
        /// <summary>
        /// The parent is kept because Load, the mouse handlers and the setters call its refresh.
        /// Colours and padding are set again through the properties, to the same values as the
        /// field defaults.
        /// </summary>
        public CANMessageCanvas2(IMessageLayoutManager parent)
        {
            Parent = parent;
            this.InitializeComponent();
            // All colour slots start empty, so the first draw pass assigns colours from the Red,
            // Green, Yellow cycle.
            cMatrix = new string[64];
            for (int i = 0; i < 64; i++)
                cMatrix[i] = "";

            this.DrawDirection = CANMessageCanvas2.eDrawDirection.LTR;
            this.GroupBorderColour = System.Drawing.Color.Purple;
            this.GroupBackgroundColour = System.Drawing.Color.White;
            this.BorderColour = System.Drawing.Color.Black;
            this.BorderPadding = 3;
            // i is the screen column and j the row; the added WIDTH and HEIGHT skip the header
            // column and row. Cell 0 sits at (96, 26), and cell 9 (column 1, row 1) at (192, 52).
            for(int i = 0; i < 8; i++)
            {
                for(int j = 0; j < 8; j++)
                {
                    cells[i+j*8] = new Rectangle( i*WIDTH + WIDTH,j*HEIGHT + HEIGHT, CANMessageCanvas2.WIDTH, CANMessageCanvas2.HEIGHT);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CANMessageCanvas2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CANMessageCanvas2";
            this.Size = new System.Drawing.Size(397, 393);
            this.Load += new System.EventHandler(this.CANMessageCanvas2_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CANMessageCanvas2_MouseUp);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Setting the list calls Update, which only repaints regions already invalidated, so a new
        /// value may not show until the next Invalidate or Refresh.
        /// </summary>
        public List<CANMessage> Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                this.Update();
            }
        }
        /// <summary>
        /// Visible entries are laid out in list order, and the position among visible entries is
        /// the index stored in iMatrix and cMatrix and read into swap. Setting the list repaints
        /// only already-invalid regions.
        /// </summary>
        public System.Collections.Generic.List<DisplayMessageVariable> Vars
        {
            get { return _Vars; }
            set
            {
                _Vars = value;
                this.Update();
            }
        }
        /// <summary>
        /// Changing the direction does not repaint; the new layout appears on the next paint.
        /// </summary>
        public eDrawDirection DrawDirection
        {
            get { return _DrawDirection; }
            set { _DrawDirection = value; }
        }

        public Color GroupBorderColour
        {
            get { return _GroupBorderColour; }
            set { _GroupBorderColour = value; }
        }

        public Color GroupBackgroundColour
        {
            get { return _GroupBackgroundColour; }
            set { _GroupBackgroundColour = value; }
        }
        public Color BorderColour
        {
            get { return _BorderColour; }
            set { _BorderColour = value; }
        }

        public int BorderPadding
        {
            get { return _BorderPadding; }
            set { _BorderPadding = value; }
        }
        

        /// <summary>
        /// Middle cell of a multi-bit bar. It fills the inset band and draws only the top and
        /// bottom edges, leaving both sides open so neighbouring cells read as one bar; the fill
        /// runs one pixel past length to meet the next cell.
        /// </summary>
        private void DrawTunnel(System.Drawing.Graphics g, System.Drawing.Color colour, int x, int y, int length, int height)
        {
            g.FillRectangle(new System.Drawing.SolidBrush(GroupBackgroundColour), x, y + BorderPadding, length + 1, height - 2 * BorderPadding);

            g.DrawLine(new System.Drawing.Pen(colour, 1), x, y + BorderPadding, x + length, y + BorderPadding);
            g.DrawLine(new System.Drawing.Pen(colour, 1), x, y + height - BorderPadding, x + length, y + height - BorderPadding);
        }
        /// <summary>
        /// The overloads without a colour draw their outline in GroupBorderColour.
        /// </summary>
        private void DrawTunnel(System.Drawing.Graphics g, int x, int y, int length, int height)
        {
            DrawTunnel(g, GroupBorderColour, x, y, length, height);
        }


        /// <summary>
        /// Bar cap with edges on the top, right and bottom, open on the left. It ends an LTR bar
        /// and starts an RTL one, and its fill stops BorderPadding short of the right edge.
        /// </summary>
        private void DrawRightEnd(System.Drawing.Graphics g, System.Drawing.Color colour, int x, int y, int length, int height)
        {
            g.FillRectangle(new System.Drawing.SolidBrush(GroupBackgroundColour), x, y + BorderPadding, length - BorderPadding, height - 2 * BorderPadding);

            System.Drawing.Point[] points;
            points = new System.Drawing.Point[]{
				new System.Drawing.Point(x,y + BorderPadding),
				new System.Drawing.Point(x + length - BorderPadding,y + BorderPadding),
				new System.Drawing.Point(x + length - BorderPadding,y + height - BorderPadding),
				new System.Drawing.Point(x,y + height - BorderPadding)
			};
            g.DrawLines(new System.Drawing.Pen(colour, 1), points);

        }
        private void DrawRightEnd(System.Drawing.Graphics g, int x, int y, int length, int height)
        {
            DrawRightEnd(g, GroupBorderColour, x, y, length, height);
        }

        /// <summary>
        /// Mirror of DrawRightEnd: closed on the left, BorderPadding in from the edge, and open on
        /// the right. It starts an LTR bar and ends an RTL one.
        /// </summary>
        private void DrawLeftEnd(System.Drawing.Graphics g, System.Drawing.Color colour, int x, int y, int length, int height)
        {
            g.FillRectangle(new System.Drawing.SolidBrush(GroupBackgroundColour), x + BorderPadding, y + BorderPadding, length - BorderPadding, height - 2 * BorderPadding);

            System.Drawing.Point[] points;
            points = new System.Drawing.Point[] {
				new System.Drawing.Point(x  + length, y + BorderPadding),
				new System.Drawing.Point(x + BorderPadding, y + BorderPadding),
				new System.Drawing.Point(x + BorderPadding, y + height - BorderPadding),
				new System.Drawing.Point(x + length, y + height - BorderPadding)
			};
            g.DrawLines(new System.Drawing.Pen(colour, 1), points);
        }
        private void DrawLeftEnd(System.Drawing.Graphics g, int x, int y, int length, int height)
        {
            DrawLeftEnd(g, GroupBorderColour, x, y, length, height);
        }

        /// <summary>
        /// Closed box for a one-bit variable, inset by BorderPadding on every side; the fifth point
        /// returns to the first to close the outline.
        /// </summary>
        private void Drawblock(System.Drawing.Graphics g, System.Drawing.Color colour, int x, int y, int length, int height)
        {
            g.FillRectangle(new System.Drawing.SolidBrush(GroupBackgroundColour), x + BorderPadding, y + BorderPadding, length - 2 * BorderPadding, height - 2 * BorderPadding);

            System.Drawing.Point[] points;
            points = new System.Drawing.Point[]{
				new System.Drawing.Point(x + length - BorderPadding, y + BorderPadding),
				new System.Drawing.Point(x + BorderPadding, y + BorderPadding),
				new System.Drawing.Point(x + BorderPadding, y + height - BorderPadding),
				new System.Drawing.Point(x + length - BorderPadding, y + height - BorderPadding),
				new System.Drawing.Point(x + length - BorderPadding, y + BorderPadding)
			};
            g.DrawLines(new System.Drawing.Pen(colour, 1), points);
        }
        private void Drawblock(System.Drawing.Graphics g,int x, int y, int length, int height)
        {
            Drawblock(g, GroupBorderColour, x, y, length, height);
        }

        /// <summary>
        /// Lays out the visible variables with bit 0 in the leftmost column, drawing each one's
        /// cells and label. It clears and refills iMatrix, sMatrix and segMatrix, so the tables
        /// match only what this pass drew. Where two variables share a cell, the later one
        /// overwrites the earlier one, both in the tables and on screen.
        /// </summary>
        private void DrawLeftToRight(System.Drawing.Graphics g)
        {
            IsParam=false;
            // Fresh arrays on each pass, so cells vacated by a move read as empty.
            iMatrix = new int[64];
            sMatrix = new string[64];
            segMatrix = new bool[64];
            for (int i = 0; i < 64; i++)
                iMatrix[i] = -1;
            for (int i = 0; i < 64; i++)
                sMatrix[i] = "";
            for (int i = 0; i < 64; i++)
                segMatrix[i] = false;

            // it counts only visible variables and indexes cMatrix, so at most 64 visible
            // variables fit; col walks the Red, Green, Yellow cycle.
            int it=0;
            int col=0;
            if (_Vars != null)
                foreach (DisplayMessageVariable dV in _Vars)
                {
                    if (!dV.Visible)
                        continue;
                    com.callevio.joy.can.CANMessageVariable mV = dV.MessageVariable;
                    // Once set, IsParam stays true for the rest of the pass, so one CANParamHeader
                    // anywhere among the visible variables blocks every drop.
                    if(!IsParam)
                    {
                        if (mV.Variable is CANParamHeader)
                            IsParam = true;
                        else
                            IsParam = false;
                    }
                    int iSize = mV.Variable.VariableSize;
                    
                    // String sizes are in bytes and are widened to bits here: a 2 byte string
                    // covers 16 cells.
                    if(mV.Variable.VariableType.ToString().ToUpper()=="STRING")
                        iSize=mV.Variable.VariableSize*8;
                    messageid = string.Format("0x{0:X}", mV.VariableMessage.CANMessageId);
                    // The first pass to reach index it picks the next colour in the cycle and
                    // saves its name. Later passes read the name back with Color.FromName but
                    // still advance col, so the cycle stays in step for variables that have no
                    // colour yet.
                    if (cMatrix[it] == "")
                    {
                        switch (col)
                        {
                            case 0:
                                this.GroupBackgroundColour = System.Drawing.Color.Red;
                                col++;
                                cMatrix[it] = this.GroupBackgroundColour.Name;
                                break;
                            case 1:
                                this.GroupBackgroundColour = System.Drawing.Color.Green;
                                cMatrix[it] = this.GroupBackgroundColour.Name;
                                col++;
                                break;
                            case 2:
                                this.GroupBackgroundColour = System.Drawing.Color.Yellow;
                                cMatrix[it] = this.GroupBackgroundColour.Name;
                                col = 0;
                                break;
                            default:
                                this.GroupBackgroundColour = System.Drawing.Color.Salmon;
                                cMatrix[it] = this.GroupBackgroundColour.Name;
                                col = 10;
                                break;
                        }
                    }else {
                        this.GroupBackgroundColour = System.Drawing.Color.FromName(cMatrix[it]);
                        if(col++ == 2)
                            col = 0;
                    }

                    int startI=0;
                    int startJ=0;

                    // Start bit 13 gives column 5, row 1. The start bit must be 0 to 63, or the
                    // table writes below throw.
                    startI = mV.VariableStartBit % 8;
                    startJ = mV.VariableStartBit / 8;

                    iMatrix[startI + startJ * 8] = it;
                    sMatrix[startI + startJ * 8] = mV.Variable.VariableName;

                    // One-bit variables get a closed box with the label inside.
                    if (iSize == 1)
                    {
                        Drawblock(g, startI*WIDTH + WIDTH, startJ*HEIGHT + HEIGHT, WIDTH, HEIGHT);
                        RectangleF rect = new RectangleF();
                        // Label height is 1.5 times the font size, capped at the inset cell
                        // height: 15 px at size 10, but 20 px at size 14, because 21 > 26 - 2 * 3.
                        rect.Height = (int)System.Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding)
                            rect.Height = HEIGHT - 2 * BorderPadding;
                        rect.Width = mV.Variable.VariableSize * WIDTH - 2 * BorderPadding;
                        rect.X = startI * WIDTH + BorderPadding + WIDTH;
                        rect.Y = startJ * HEIGHT + BorderPadding + HEIGHT;
                        g.DrawString(mV.Variable.VariableName, new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.Black), rect);
                        iMatrix[startI + startJ * 8] = it;
                        sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                        segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                    }
                    else
                    {
                        // Walks cells 2 to iSize of the bar in bit order, wrapping from column 7
                        // to column 0 of the next row. Passing row 7 stops the walk, so a bar
                        // running beyond bit 63 is cut off. A size below 2 skips the walk, and a
                        // size of 0 or less leaves only the left cap drawn after it.
                        for (int i = 1; i < iSize; i++)
                        {
                            if (startI++ >= 7)
                            {
                                startI = 0;
                                if (startJ++ >= 7)
                                {
                                    break;
                                }
                            }

                            // The last cell of the walk gets the right cap; the cells before it
                            // get open tunnels.
                            if (i != iSize - 1)
                            {
                                DrawTunnel(g, startI*WIDTH + WIDTH, startJ*HEIGHT + HEIGHT, WIDTH, HEIGHT);
                                iMatrix[startI + startJ * 8] = it;
                                sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                                segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;

                            }
                            else
                            {
                                DrawRightEnd(g, startI*WIDTH + WIDTH, startJ*HEIGHT + HEIGHT, WIDTH, HEIGHT);
                                segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                                iMatrix[startI + startJ * 8] = it;
                                sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                            }

                        }
                        // Finds where the label goes. Scanning rows from the top, the first row
                        // holding any cell with this name gives T, the count of such cells in that
                        // row, and firstI, the leftmost of them. Start bit 6 with size 4 covers
                        // columns 6 and 7 of row 0 and columns 0 and 1 of row 1, so T is 2, firstI
                        // is 6, and the label spans the two cells in row 0.
                        int firstI = -1;
                        int T = 0;
                        for (int i = 0; i < 8; i++)
                        {
                            for (int j = 0; j < 8; j++)
                            {
                                if (sMatrix[j + i * 8] == mV.Variable.VariableName)
                                {
                                    T++;
                                    if (firstI == -1)
                                        firstI = j;
                                }
                            }
                            if (firstI != -1)
                                break;
                        }


                        // The start cell is recomputed because the walk moved startI and startJ;
                        // it gets its left cap and segment flag only now.
                        startI = mV.VariableStartBit % 8;

                        startJ = mV.VariableStartBit / 8;
                        segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                        DrawLeftEnd(g, startI*WIDTH + WIDTH, startJ*HEIGHT + HEIGHT, WIDTH, HEIGHT);
                        
                        RectangleF rect = new RectangleF();
                        rect.Height = (int)System.Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding)
                            rect.Height = HEIGHT - 2 * BorderPadding;
                        // Label width covers the T cells in the first row, less the padding at
                        // both ends.
                        rect.Width = T * WIDTH - 2 * BorderPadding;
                        rect.X = firstI * WIDTH + BorderPadding + WIDTH;
                        rect.Y = startJ * HEIGHT + BorderPadding + HEIGHT;
                        g.DrawString(mV.Variable.VariableName, new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.Black), rect);
                    }
                    // Only visible variables advance the index, so it matches the count used in
                    // MouseUp.
                    it++;
                }

        }
        /// <summary>
        /// Same layout as DrawLeftToRight, but each cell is drawn at screen column 7 - column, so
        /// bars run leftward: the start cell gets the right cap and the last cell the left cap. It
        /// expects _Vars to be set, and OnPaint calls it only when it is.
        /// </summary>
        private void DrawRightToLeft(System.Drawing.Graphics g)
        {
            IsParam = false;
            iMatrix = new int[64];
            sMatrix = new string[64];
            segMatrix = new bool[64];
            for (int i = 0; i < 64; i++)
                iMatrix[i] = -1;
            for (int i = 0; i < 64; i++)
                sMatrix[i] = "";
            for (int i = 0; i < 64; i++)
                segMatrix[i] = false;
            int it = 0;
            int col = 0;
            foreach (DisplayMessageVariable dV in _Vars)
            {
                if (!dV.Visible)
                    continue;
                com.callevio.joy.can.CANMessageVariable mV = dV.MessageVariable;
                if (!IsParam)
                {
                    if (mV.Variable is CANParamHeader)
                        IsParam = true;
                    else
                        IsParam = false;
                }
                int iSize = mV.Variable.VariableSize;

                if (mV.Variable.VariableType.ToString().ToUpper() == "STRING")
                    iSize = mV.Variable.VariableSize * 8;
                messageid = string.Format("0x{0:X}", mV.VariableMessage.CANMessageId);
                if (cMatrix[it] == "")
                {
                    switch (col)
                    {
                        case 0:
                            this.GroupBackgroundColour = System.Drawing.Color.Red;
                            col++;
                            cMatrix[it] = this.GroupBackgroundColour.Name;
                            break;
                        case 1:
                            this.GroupBackgroundColour = System.Drawing.Color.Green;
                            cMatrix[it] = this.GroupBackgroundColour.Name;
                            col++;
                            break;
                        case 2:
                            this.GroupBackgroundColour = System.Drawing.Color.Yellow;
                            cMatrix[it] = this.GroupBackgroundColour.Name;
                            col = 0;
                            break;
                        default:
                            this.GroupBackgroundColour = System.Drawing.Color.Salmon;
                            cMatrix[it] = this.GroupBackgroundColour.Name;
                            col = 10;
                            break;
                    }
                }else {
                        this.GroupBackgroundColour = System.Drawing.Color.FromName(cMatrix[it]);
                        if(col++ == 2)
                            col = 0;
                    }

                int startI = 0;
                int startJ = 0;

                startI = mV.VariableStartBit % 8;
                startJ = mV.VariableStartBit / 8;

                iMatrix[startI + startJ * 8] = it;
                sMatrix[startI + startJ * 8] = mV.Variable.VariableName;

                if (iSize == 1)
                {
                    // Bit column 0 lands at screen column 7: x = 7 * 96 + 96 = 768.
                    Drawblock(g, (7 - startI) * WIDTH + WIDTH, startJ * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                    iMatrix[startI + startJ * 8] = it;
                    sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                    segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                    RectangleF rect = new RectangleF();
                    rect.Height = (int)System.Math.Floor(fontsize * 1.5);
                    if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding)
                        rect.Height = HEIGHT - 2 * BorderPadding;
                    rect.Width = mV.Variable.VariableSize * WIDTH - 2 * BorderPadding;
                    rect.X = (7 - startI) * WIDTH + BorderPadding + WIDTH;
                    rect.Y = startJ * HEIGHT + BorderPadding + HEIGHT;
                    g.DrawString(mV.Variable.VariableName, new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.Black), rect);
                }
                else
                {
                    for (int i = 1; i < iSize; i++)
                    {
                        if (startI++ >= 7)
                        {
                            startI = 0;
                            if (startJ++ >= 7)
                            {
                                break;
                            }
                        }

                        if (i != iSize -1)
                        {
                            DrawTunnel(g, (7 - startI) * WIDTH + WIDTH, startJ * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                            iMatrix[startI + startJ * 8] = it;
                            sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                            segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                        }
                        else
                        {
                            DrawLeftEnd(g, (7 - startI) * WIDTH + WIDTH, startJ * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                            segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                            iMatrix[startI + startJ * 8] = it;
                            sMatrix[startI + startJ * 8] = mV.Variable.VariableName;
                        }

                    }
                    int firstI = -1;
                    int T = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        // Scans each row from bit column 7 down, so firstI is the highest bit
                        // column in the first row, which is leftmost on screen. Start bit 2 with
                        // size 3 gives columns 2 to 4, firstI 4 and T 3, so the label starts at
                        // screen column 7 - 4 = 3.
                        for (int j = 7; j >= 0; j--)
                        {
                            if (sMatrix[j + i * 8] == mV.Variable.VariableName)
                            {
                                T++;
                                if (firstI == -1)
                                    firstI = j;
                            }
                        }
                        if (firstI != -1)
                            break;
                    }


                    // The right cap goes on the start cell, in the start row and start column,
                    // whatever the type and size.
                    startI = mV.VariableStartBit % 8;
                    startJ = mV.VariableStartBit / 8;
                    segMatrix[startI + startJ * 8] = mV.Variable is CANSegment;
                    DrawRightEnd(g, (7 - startI) * WIDTH + WIDTH, startJ * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                    RectangleF rect = new RectangleF();
                    rect.Height = (int)System.Math.Floor(fontsize * 1.5);
                    if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding)
                        rect.Height = HEIGHT - 2 * BorderPadding;
                    rect.Width = T * WIDTH - 2 * BorderPadding;
                    rect.X = (7 - firstI) * WIDTH + BorderPadding + WIDTH;
                    rect.Y = startJ * HEIGHT + BorderPadding + HEIGHT;
                    g.DrawString(mV.Variable.VariableName, new System.Drawing.Font("mono",fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.Black), rect);
                }
                it++;
            }

        }
        

        /// <summary>
        /// Left empty so the base class paints no background; OnPaint fills the clip area in the
        /// buffer instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
        /// <summary>
        /// Draws everything into dbDev and copies it to the screen only when _Vars is set; with no
        /// variable list, nothing drawn here reaches the screen. dbDev is created in the Load
        /// handler, which must run before the first paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (dbDev.Enabled)
            {

                // Clears only the area being repainted, so regions invalidated around the marker
                // redraw without touching the rest.
                dbDev.Graphics.FillRectangle(new SolidBrush(SystemColors.Control), e.ClipRectangle);
                

                // Outlines all 9 by 9 cells, the header row and column included.
                for (int i = 0; i < 9; i++)
                {
                    for (int j = 0; j < 9; j++)
                    {
                        dbDev.Graphics.DrawRectangle(new Pen(Color.Black, 1), new Rectangle(j * WIDTH, i * HEIGHT, WIDTH, HEIGHT));
                    }
                }
                
                // Position i in the top row and in the left column gets a grey header box; i = 0
                // is the corner box shared by both.
                for (int i = 0; i < 9; i++)
                {
                    dbDev.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Gray), i * WIDTH + BorderPadding, BorderPadding, WIDTH - 2 * BorderPadding, HEIGHT - 2 * BorderPadding);
                    dbDev.Graphics.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Gray), BorderPadding, i * HEIGHT + BorderPadding, WIDTH - 2 * BorderPadding, HEIGHT - 2 * BorderPadding);

                    if (i > 0)
                    {
                        // Header column i shows bit i - 1 in LTR and bit 7 - (i - 1) in RTL, so in
                        // RTL column 1 reads Bit 7 (MSB) and column 8 reads Bit 0 (LSB).
                        if (DrawDirection == eDrawDirection.LTR)
                            if (i - 1 == 0)
                                dbDev.Graphics.DrawString("Bit 0 (LSB) ", new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                            else if (i - 1 == 7)
                                dbDev.Graphics.DrawString("Bit 7 (MSB)", new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                            else
                                dbDev.Graphics.DrawString("Bit " + (i - 1), new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                        else
                            if (7 - (i - 1) == 0)
                                dbDev.Graphics.DrawString("Bit 0 (LSB) ", new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                            else if (7 - (i - 1) == 7)
                                dbDev.Graphics.DrawString("Bit 7 (MSB)", new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                            else
                                dbDev.Graphics.DrawString("Bit " + (7 - (i - 1)), new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(i * WIDTH + BorderPadding, BorderPadding));
                        // Row i reads Byte i - 1 + byteoffset; with an offset of 0 the first data
                        // row is Byte 0.
                        dbDev.Graphics.DrawString("Byte " + (i - 1+byteoffset), new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(BorderPadding, i * HEIGHT + BorderPadding));

                    }
                }
                // The corner cell shows the message ID left by the previous layout pass.
                dbDev.Graphics.DrawString(messageid, new System.Drawing.Font("mono", fontsize, System.Drawing.FontStyle.Regular), new System.Drawing.SolidBrush(System.Drawing.Color.White), new System.Drawing.PointF(BorderPadding, BorderPadding));

                if (_Vars != null)
                {
                    if (this.DrawDirection == eDrawDirection.LTR)
                    {
                        // The layout pass also rebuilds the cell tables the mouse handlers read,
                        // so every paint resets them.
                        DrawLeftToRight(dbDev.Graphics);
                        
                    }
                    else if (this.DrawDirection == eDrawDirection.RTL)
                    {
                        DrawRightToLeft(dbDev.Graphics);
                        
                    }
                    // Drag marker in red, at loc.
                    dbDev.Graphics.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Red), loc);
                    System.Drawing.Point[] points;
                    // Thick lines separating the header column and header row from the bit cells.
                    points = new System.Drawing.Point[] { new System.Drawing.Point(CANMessageCanvas2.WIDTH, 0), new System.Drawing.Point(CANMessageCanvas2.WIDTH, 9 * CANMessageCanvas2.HEIGHT) };
                    dbDev.Graphics.DrawLines(new System.Drawing.Pen(System.Drawing.Color.Black, 3), points);

                    points = new System.Drawing.Point[] { new System.Drawing.Point(0, CANMessageCanvas2.HEIGHT), new System.Drawing.Point(9 * CANMessageCanvas2.WIDTH, CANMessageCanvas2.HEIGHT) };
                    dbDev.Graphics.DrawLines(new System.Drawing.Pen(System.Drawing.Color.Black, 3), points);

                    // Thick outline around the whole 9 by 9 grid.
                    points = new System.Drawing.Point[]{
					new System.Drawing.Point(0,0),
					new System.Drawing.Point(9 * CANMessageCanvas2.WIDTH,0),
					new System.Drawing.Point(9 * CANMessageCanvas2.WIDTH,9 * CANMessageCanvas2.HEIGHT),
					new System.Drawing.Point(0,9 * CANMessageCanvas2.HEIGHT),
					new System.Drawing.Point(0,0)

				};
                    dbDev.Graphics.DrawLines(new System.Drawing.Pen(System.Drawing.Color.Black, 3), points);

                    dbDev.RenderToScreen(e.Graphics);
                }
            }
        }

        /// <summary>
        /// Creates the buffer at the size the control has at load. The LTR pass run here fills the
        /// cell tables before any input arrives; the tables are in bit order, so they are right
        /// whatever the direction.
        /// </summary>
        private void CANMessageCanvas2_Load(object sender, EventArgs e)
        {
            dbDev = new DoubleBufferDevice(this.CreateGraphics(), this.Width, this.Height);
            DrawLeftToRight(dbDev.Graphics);
            Parent.refresh();
        }

        /// <summary>
        /// With the left button held after a press, moves the red marker with the cursor; otherwise
        /// it updates the hover tooltip.
        /// </summary>
        private void CANMessageCanvas2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && dragging == true)
            {
                // Invalidates the marker's old and new areas, each grown by 2 px to cover the
                // outline, so only those regions repaint.
                this.Invalidate(Rectangle.Inflate(loc, 2, 2), false);
                
                x = e.X;
                y = e.Y;
                loc.Location = e.Location;
                this.Invalidate(Rectangle.Inflate(loc, 2, 2), false);
            }
            else
            {
                // Finds the hovered cell and shows its variable name as a tooltip when it differs
                // from the last one shown. In RTL, screen column i maps to bit column 7 - i, so
                // screen column 0 of row 1 reads bit 15.
                for (int i = 0; i < 8; i++)
                {

                    if (DrawDirection == eDrawDirection.LTR)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (cells[i+j*8].Contains(e.Location))
                            {
                                iselected = i + j * 8;
                                if (sMatrix[iselected] != tooltip)
                                {
                                    toolTip1.RemoveAll();
                                    tooltip = sMatrix[iselected];

                                    System.Console.WriteLine(sMatrix[iselected]);
                                    toolTip1.Show(tooltip, this);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            if (cells[i + j * 8].Contains(e.Location))
                            {
                                iselected = (7 - i) + j * 8;
                                if (sMatrix[iselected] != tooltip)
                                {
                                    toolTip1.RemoveAll();
                                    tooltip = sMatrix[iselected];

                                    System.Console.WriteLine(sMatrix[iselected]);

                                    toolTip1.Show(tooltip, this);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Completes a press-and-release move of the variable recorded in swap. The drop is refused
        /// when the release is off the grid, when it is on a segment cell, when the pressed cell
        /// was a segment, or when any visible variable is a CANParamHeader.
        /// </summary>
        private void CANMessageCanvas2_MouseUp(object sender, MouseEventArgs e)
        {

            dragging = false;
            // swap is -1 when the press was not on an occupied bit cell.
            if (swap == -1)
                return;
            for (int x1 = 0; x1 < 8; x1++)
            {
                for (int x2 = 0; x2 < 8; x2++)
                {
                    if (cells[x1 + x2 * 8].Contains(e.Location))
                    {
                        if(!segMatrix[x1+x2*8] && !IsSegment && !IsParam)
                        {
                            // The marker snaps to the drop cell before any overlap check runs.
                            this.Invalidate(Rectangle.Inflate(loc, 2, 2), false);
                            loc.Location = cells[x1 + x2 * 8].Location;
                            this.Invalidate(Rectangle.Inflate(loc, 2, 2), false);

                            // A release on the pressed cell leaves the start bit as it is.
                            if (iselected == x1 + x2 * 8 && DrawDirection == eDrawDirection.LTR)
                                break;
                            else if (iselected == (7 - x1) + x2 * 8 && DrawDirection == eDrawDirection.RTL)
                                break;

                            // Counts visible variables the same way as the draw passes, so it
                            // reaches the variable whose index equals swap.
                            int it = 0;
                            foreach (DisplayMessageVariable dV in _Vars)
                            {
                                if (!dV.Visible)
                                    continue;
                                if (it != swap)
                                {
                                    it++;
                                    continue;
                                }
                                CANMessageVariable mV = dV.MessageVariable;
                                bool flag = false;

                                int i = 0;
                                // With icheck at 1, each of the VariableSize cells from the drop
                                // cell, in bit order, must be empty or already owned by the moved
                                // variable; otherwise an error is shown and the move is abandoned.
                                // The size is VariableSize as stored, without the string widening
                                // the draw passes apply.
                                if (DrawDirection == eDrawDirection.LTR)
                                {
                                    while (i < mV.Variable.VariableSize && x1 + x2 * 8 + i <64)
                                    {
                                        if (iMatrix[x1 + x2 * 8 + i] == -1 || iMatrix[x1 + x2 * 8 + i] == swap)
                                            ;
                                        else
                                            if (icheck == 1)
                                            {
                                                flag = true;
                                                System.Windows.Forms.MessageBox.Show("Error. Canot place that there.");
                                                break;
                                            }
                                        i++;
                                    }
                                    // Also refuses a drop whose end passes bit 63: bit 60 with
                                    // size 8 gives 68 > 64.
                                    if (x1 + x2 * 8 + mV.Variable.VariableSize > 64)
                                        if (icheck == 1)
                                        {
                                            System.Windows.Forms.MessageBox.Show("Error. Canot place that there.");
                                            flag = true;
                                        }
                                }
                                else
                                {
                                    // In RTL the drop cell's bit index is (7 - x1) + x2 * 8, and
                                    // the checks count from there in bit order.
                                    while (i < mV.Variable.VariableSize && (7 - x1) + x2 * 8 + i < 64)
                                    {
                                        if (iMatrix[(7 - x1) + x2 * 8 + i] == -1 || iMatrix[(7 - x1) + x2 * 8 + i] == swap)
                                            ;
                                        else
                                            if (icheck == 1)
                                            {
                                                flag = true;
                                                System.Windows.Forms.MessageBox.Show("Error. Canot place that there.");
                                                break;
                                            }
                                        i++;
                                    }
                                    if ((7 - x1) + x2 * 8 + mV.Variable.VariableSize > 64)
                                        if (icheck == 1)
                                        {
                                            System.Windows.Forms.MessageBox.Show("Error. Canot place that there.");
                                            flag = true;
                                        }
                                }

                                if (flag)
                                    break;
                                if (it == swap)
                                {
                                    // RTL example: a release on screen column 1 of row 2 sets
                                    // start bit 2 * 8 + (7 - 1) = 22.
                                    if (DrawDirection == eDrawDirection.RTL)
                                        mV.VariableStartBit = x2 * 8 + (7 - x1);
                                    else
                                        mV.VariableStartBit = x1 + x2 * 8;

                                    Parent.refresh();
                                    break;
                                }
                                it++;
                            }
                            // Reached after a move and after an abandoned check alike; Update
                            // repaints only invalidated regions, which include the marker areas.
                            Parent.refresh();
                            this.Update();
                            break;
                        }
                        // Reached only when the segment or parameter rule refused the drop,
                        // because every path inside the check above leaves the loop. MouseDown
                        // only sets IsSegment, so this is the one place it is cleared.
                        IsSegment = false;
                    }
                    
                }
            }

        }

        /// <summary>
        /// Records what the press is on. swap gets the visible-variable index from iMatrix, or -1
        /// on an empty cell or off the grid; sSelected gets the name and iselected the bit cell. A
        /// segment cell sets IsSegment, and dragging turns on for every press, so any left-button
        /// drag moves the marker.
        /// </summary>
        private void CANMessageCanvas2_MouseDown(object sender, MouseEventArgs e)
        {
            swap = -1;

            dragging = true;
            selected = true;
            if (loc.Contains(e.Location))
            {
                dragging = true;
                selected = true;
            }

            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    if (cells[j + i * 8].Contains(e.Location))
                    {
                        if (this.segMatrix[j + i * 8])
                            IsSegment = true;
                        // In RTL, screen column j maps to bit column 7 - j.
                        if (DrawDirection == eDrawDirection.RTL)
                        {
                            iselected = (7 - j) + i * 8;
                            swap = iMatrix[iselected];
                            sSelected = sMatrix[iselected];
                        }
                        else
                        {
                            iselected = j + i * 8;
                            swap = iMatrix[iselected];
                            sSelected = sMatrix[iselected];
                        }
                        Parent.refresh();
                        break;
                    }
                }
            }



        }

        /// <summary>
        /// Maps raw pixel coordinates to a grid position without removing the header offset, so the
        /// header row and column count as 0. A click at (100, 30) gives grid 1, 1 and cell 9; the
        /// result is only logged.
        /// </summary>
        private void CANMessageCanvas2_MouseClick(object sender, MouseEventArgs e)
        {

            System.Console.WriteLine("Clicked on the canvas: " + e.X + ":" + e.Y);
            int maxX = 8 * WIDTH;
            int maxY = (int)(8 * HEIGHT);

            System.Console.WriteLine("Max X: " + maxX + " max Y: " + maxY);
            if (e.X <= maxX && e.X >= 0 && e.Y <= maxY && e.Y >= 0)
            {
                int gridX = (int)(e.X / (WIDTH));
                int gridY = (int)(e.Y / (HEIGHT));
                int cell = gridX + gridY * 8;

                System.Console.WriteLine("GridX: " + gridX + " GridY: " + gridY + " Cell: " + cell);

                if (this.Message != null)
                {
                }

            }



        }

        /// <summary>
        /// Applies to cell labels and headers; Refresh repaints at once.
        /// </summary>
        public void setfontsize(int size)
        {
            fontsize = size;

            Parent.refresh();
            this.Refresh();

        }
        /// <summary>
        /// Sets the colour name for the variable under the last press. swap must be a valid index,
        /// so after a press on an empty cell (swap -1) this throws. The draw passes read the name
        /// back with Color.FromName.
        /// </summary>
        public void setcolor(string color)
        {
            cMatrix[swap] = color;
            this.Refresh();
            Parent.refresh();
        }
        /// <summary>
        /// Accepts only the exact strings LTR and RTL; anything else leaves the direction
        /// unchanged, and no repaint is requested.
        /// </summary>
        public void setDirection(string direction)
        {
            if(direction == "LTR")
            {
                DrawDirection = eDrawDirection.LTR;
            }else if(direction == "RTL")
            {
                DrawDirection = eDrawDirection.RTL;
            }
        }
        /// <summary>
        /// Validates the layout over every variable, hidden ones included, by marking cells in a
        /// fresh iMatrix. It shows one message if two variables share a cell or a variable runs
        /// past bit 63. Until the next paint rebuilds iMatrix, the drop checks in MouseUp see these
        /// indexes, which count hidden variables too.
        /// </summary>
        private void check()
        {
            iMatrix = new int[64];
            for (int i = 0; i < 64; i++)
                iMatrix[i] = -1;
            int it = 0;
            bool flag = false;
            foreach (DisplayMessageVariable dV in _Vars)
            {
                CANMessageVariable mV = dV.MessageVariable;
                int i = 0;
                int j = 0;

                i = mV.VariableStartBit % 8;
                j = mV.VariableStartBit / 8;

                // Sizes are taken as stored, so string variables count in bytes here. An overlap
                // stops marking this variable, but the scan goes on to the next one.
                for (int k = 0; k < mV.Variable.VariableSize; k++)
                {
                    if (iMatrix[i + j * 8] != -1)
                    {
                        flag = true;
                        break;
                    }
                    iMatrix[i + j * 8] = it;
                    if (i++ >= 7)
                    {
                        i = 0;
                        if (j++ >= 7)
                        {
                            break;
                        }
                    }

                }
                it++;
                // An overrun ends the scan: start bit 60 with size 8 gives 68 > 64. The start bit
                // must be 0 to 63, or the marking above throws first.
                if (mV.VariableStartBit + mV.Variable.VariableSize > 64)
                {
                    flag = true;
                    break;
                }
            }
            if (flag)
                MessageBox.Show("errors exists");

        }
        /// <summary>
        /// Update repaints only invalid regions, so the new Byte labels may appear only at the next
        /// full paint.
        /// </summary>
        public void setByteOffset(int x)
        {
            byteoffset=x;
            this.Update();
        }

        /// <summary>
        /// A value of 1 turns on the drop checks in MouseUp and validates the current layout at
        /// once; any other value turns the checks off without repainting.
        /// </summary>
        public void setCheck(int x)
        {
            icheck = x;

            if(icheck==1)
                check();

        }
    }
}
