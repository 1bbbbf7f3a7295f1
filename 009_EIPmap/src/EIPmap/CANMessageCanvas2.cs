/*
 * Draws a bit-map grid of a message: eight bit columns by a variable number of byte rows, with
 * each EIPVariable shown as a shaded bar starting at its StartBit and running VariableSize cells.
 * Each paint redraws everything into a double buffer, created in the Load handler, and rebuilds
 * the per-cell tables that the mouse handlers then read. Pressing on a cell picks the variable
 * there; releasing on another cell moves that variable's StartBit there, optionally refusing
 * overlaps first. Public setters change font, colour, direction, byte numbering and row count, and
 * notify the owning layout manager through its refresh methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using com.callevio.joy.eipmap;


namespace EIPmap
{
	public partial class CANMessageCanvas2 : UserControl
	{        
		/// <summary>
		/// Label font size, read by every DrawString call; the label box height is derived from it.
		/// </summary>
		private int fontsize = 10;
        /// <summary>
        /// When 1, MouseUp refuses drops that overlap another variable or run past the grid; any
        /// other value skips those checks.
        /// </summary>
        int icheck = 0;

		#region variables

		/// <summary>
		/// Pixel size of one grid cell; column 0 and row 0 are the header, so data cell (col, row)
		/// starts at ((col+1)*WIDTH, (row+1)*HEIGHT).
		/// </summary>
		private static int WIDTH = 96;
		private static int HEIGHT = 24;

		/// <summary>
		/// Backing value for AssemblySize; 0 means the default of eight rows.
		/// </summary>
		private int _AssemblySize;

		private List<com.callevio.joy.eip.EIPVariable> _Vars;
		
		/// <summary>
		/// Red 16x16 drag marker, starting in the first data cell. MouseMove drags it with the
		/// cursor and MouseUp snaps it to the drop cell.
		/// </summary>
		Rectangle loc = new Rectangle( WIDTH, HEIGHT, 16,16);
        List<Rectangle> locations = new List<Rectangle>();
		/// <summary>
		/// Off-screen drawing target created in the Load handler; OnPaint reads it, so painting
		/// depends on Load having run.
		/// </summary>
		DoubleBufferDevice dbDev;

		// Byte Bit numbering
		int irow = 8;
		/// <summary>
		/// Bits per byte; fixed at 8, and much of the code writes 8 directly instead of using it.
		/// </summary>
		int icol = 8;
	
		/// <summary>
		/// Hit-test rectangles in bit order: index i + j*8 is bit column i of byte row j, laid out
		/// left to right regardless of DrawDirection.
		/// </summary>
		Rectangle[] cells;
		/// <summary>
		/// Per-cell variable index (position in Vars), -1 for an empty cell; rebuilt on each paint
		/// and by check().
		/// </summary>
		int[] iMatrix;
        /// <summary>
        /// Per-cell variable name, "" for an empty cell; used for tooltips, selection and label
        /// width.
        /// </summary>
        string[] sMatrix;

        /// <summary>
        /// Colour name per variable, indexed by position in Vars rather than by cell; kept across
        /// paints so a colour chosen once stays with the variable.
        /// </summary>
        string[] cMatrix;

		/// <summary>
		/// Number printed on the first byte row's header; later rows count up from it.
		/// </summary>
		int byteoffset = 1;
		
		bool selected, dragging;

		int	x,y;

        /// <summary>
        /// Owner that is told to refresh after selection, moves and setting changes.
        /// </summary>
        IMessageLayoutManager Parent;
        /// <summary>
        /// Name of the variable in the cell last pressed, "" when the cell was empty.
        /// </summary>
        public string sSelected;
        /// <summary>
        /// Bit index (col + row*8) of the cell last pressed or hovered; MouseUp compares the drop
        /// cell with it.
        /// </summary>
        int iselected;

        /// <summary>
        /// Index in Vars of the variable picked by MouseDown, -1 when the press was on an empty
        /// cell; setcolor and MouseUp act on it.
        /// </summary>
        public int swap;
        /// <summary>
        /// Text currently shown in the tooltip, so hovering within the same variable does not
        /// re-show it.
        /// </summary>
        string tooltip="";
        ToolTip toolTip1 = new ToolTip();
		#endregion


        public CANMessageCanvas2(IMessageLayoutManager parent)
        {
            Parent = parent;
            InitializeComponent();
            // One colour slot per possible cell, so each variable index up to 63 has an entry
            // before the first paint.
            cMatrix = new string[icol * irow];
            for (int i = 0; i < icol * irow; i++)
            {
                cMatrix[i] = "";
            }
            DrawDirection = eDrawDirection.LTR;
            GroupBorderColour = System.Drawing.Color.Purple;
            GroupBackgroundColour = System.Drawing.Color.White;
            BorderColour = System.Drawing.Color.Black;
            BorderPadding = 3;
            // Same layout as the Vars setter and setRow: cell i + j*8 sits one cell right and down
            // of the grid origin.
            cells = new Rectangle[irow * icol];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < irow; j++)
                {
                    cells[i + j * 8] = new Rectangle(i * WIDTH + WIDTH, j * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                }
            }
        }

        #region public properties

        /// <summary>
        /// Sets the row count directly: a non-zero size becomes the number of byte rows and 0
        /// restores eight.
        /// </summary>
        public int AssemblySize
        {
            get { return _AssemblySize; }
            set
            {
                _AssemblySize = value;

                if (_AssemblySize != 0)
                {
                    irow = _AssemblySize;
                }
                else
                {
                    irow = 8;
                }
            }
        }



		public List<com.callevio.joy.eip.EIPVariable> Vars
		{
			get { return _Vars; }
			set 
			{ 
				_Vars = value;
                // Grows irow so the last bit of every variable fits, and never shrinks it.
                // Example: StartBit 60, VariableSize 10 ends at bit 69, so (69)/8 + 1 = 9 rows.
                foreach (com.callevio.joy.eip.EIPVariable eip in _Vars)
                {
                    int num = (eip.StartBit + eip.VariableSize - 1) / 8 + 1;
                    if (num > irow)
                    { 
                        irow = num;
                    }
                }
                // The hit-test cells must match the new row count, or MouseDown and MouseUp would
                // index past the array.
                cells = new Rectangle[irow * icol];
                for (int i = 0; i < 8; i++)
                {
                    for (int j = 0; j < irow; j++)
                    {
                        cells[i + j * 8] = new Rectangle(i * WIDTH + WIDTH, j * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                    }
                }
                this.Update();
            }
		}

		public enum eDrawDirection {  RTL, LTR };

		public eDrawDirection DrawDirection
		{
			get;
			set;
		}

		public System.Drawing.Color GroupBorderColour
		{
			get;
			set;
		}

		public System.Drawing.Color GroupBackgroundColour
		{
			get;
			set;
		}

		public System.Drawing.Color BorderColour
		{
			get;
			set;
		}

		public int BorderPadding
		{
			get;
			set;
		}
		#endregion


		#region drawing methods
		/// <summary>
		/// Middle piece of a multi-cell bar: fills between the padded top and bottom edges and
		/// draws only those two lines, leaving both sides open so neighbouring pieces join.
		/// </summary>
		private void DrawTunnel(Graphics g, Color colour, int x, int y, int length, int height)
		{
			// The fill uses GroupBackgroundColour, which the draw loops set per variable just
			// before calling this.
			g.FillRectangle(new SolidBrush(GroupBackgroundColour), x, y + BorderPadding, length  + 1, height  - 2*BorderPadding);
			g.DrawLine(new Pen(colour), x, y + BorderPadding, x + length , y + BorderPadding);
			g.DrawLine(new Pen(colour), x, y + height - BorderPadding, x + length , y + height - BorderPadding);

		}
		private void DrawTunnel(Graphics g,  int x, int y, int length, int height)
		{
			DrawTunnel(g, GroupBorderColour, x, y, length, height);
		}


		/// <summary>
		/// Closing piece on the right: fill plus top, right and bottom lines, with the left side
		/// open toward the rest of the bar.
		/// </summary>
		private void DrawRightEnd(Graphics g, Color colour, int x,int y, int length, int height)
		{
			g.FillRectangle(new SolidBrush(GroupBackgroundColour), x , y  + BorderPadding, length - BorderPadding, height - 2*BorderPadding);
			Point[] points = new Point[]{new Point(x, y + BorderPadding),
                                           new Point(x+length - BorderPadding, y + BorderPadding),
                                           new Point(x+length-BorderPadding, y+height - BorderPadding),
                                           new Point(x, y + height- BorderPadding)};
			g.DrawLines(new Pen(colour), points);
			
		}

		private void DrawRightEnd(Graphics g,int x,int y, int length, int height)
		{
			DrawRightEnd(g, GroupBorderColour, x,y,length, height);
		}

		
		/// <summary>
		/// Opening piece on the left: fill plus top, left and bottom lines, with the right side
		/// open.
		/// </summary>
		private void DrawLeftEnd(Graphics g, Color colour, int x,int y, int length, int height)
		{
			
			g.FillRectangle(new SolidBrush(GroupBackgroundColour), x + BorderPadding, y + BorderPadding,length-BorderPadding, height - 2*BorderPadding);
			Point[] points = new Point[]{new Point(x + length, y+ BorderPadding),
                                           new Point(x + BorderPadding, y +BorderPadding),
                                           new Point(x+BorderPadding,  y + height - BorderPadding),
                                           new Point(x + length,y +  height - BorderPadding)};

			g.DrawLines(new Pen(colour), points);
		}

		private void DrawLeftEnd(Graphics g, int x,int y, int length, int height)
		{
			DrawLeftEnd(g, GroupBorderColour, x, y, length, height);
		}
		/// <summary>
		/// Single-cell bar: fills inside the padding on all sides and draws all four edges.
		/// </summary>
		private void Drawblock(Graphics g,Color colour, int x, int y, int length, int height)
		{
			
			g.FillRectangle(new SolidBrush(GroupBackgroundColour), x + BorderPadding, y + BorderPadding,length-2*BorderPadding, height - 2*BorderPadding);
			Point[] points = new Point[]{new Point(x + length - BorderPadding, y+ BorderPadding),
                                           new Point(x + BorderPadding, y +BorderPadding),
                                           new Point(x+BorderPadding,  y + height - BorderPadding),
                                           new Point(x + length - BorderPadding , y +  height - BorderPadding),
                                           new Point(x + length - BorderPadding , y +  BorderPadding)};
			g.DrawLines(new Pen(colour), points);
		}

		private void Drawblock(Graphics g, int x, int y, int length, int height)
		{
			Drawblock(g, GroupBorderColour, x, y, length, height);
		}
		#endregion drawing

		
		/// <summary>
		/// Draws every variable with bit 0 in the leftmost data column. It also rebuilds iMatrix
		/// and sMatrix, which the mouse handlers and check read, so they reflect the last paint.
		/// </summary>
		private void DrawLeftToRight(Graphics g)
		{
            iMatrix= new int[icol*irow];
            sMatrix = new string[icol*irow];
            // Resizes cMatrix to the current cell count, keeping existing colour names for the
            // indices both sizes share and filling the rest with "".
            string[] temp = cMatrix;
            cMatrix = new string[icol*irow];
            if (cMatrix.Length < temp.Length)
            {
                for (int i = 0; i < cMatrix.Length; i++)
                {
                    if (!string.IsNullOrEmpty(temp[i]))
                    {
                        cMatrix[i] = temp[i];
                    }
                    else
                    {
                        cMatrix[i] = "";
                    }
                }
            }
            else
            {
                for (int j = 0; j < temp.Length; j++)
                {
                    if (!string.IsNullOrEmpty(temp[j]))
                    {
                        cMatrix[j] = temp[j];
                    }
                    else
                    {
                        cMatrix[j] = "";
                    }
                }
            }
            for (int k = temp.Length; k < icol*irow; k++)
            {
                cMatrix[k] = "";
            }

            for (int i = 0; i < icol*irow; i++)
            {
                iMatrix[i] = -1;
            }
            for (int i = 0; i < icol*irow; i++)
            {
                sMatrix[i] = "";
            }
			int index = 0;
			int colourindex=0;
			foreach (com.callevio.joy.eip.EIPVariable eip in _Vars)
			{
				int vsize = eip.VariableSize;
				// An empty slot takes the next of three greys and stores its name, so the variable
				// keeps that grey on later paints; a stored name, for example one given through
				// setcolor, is used as is while the grey cycle still advances.
				if (cMatrix[index]=="")
				{
					switch (colourindex)
					{
						case 0:GroupBackgroundColour = System.Drawing.Color.LightGray; colourindex++; cMatrix[index]=GroupBackgroundColour.Name;  break;
						case 1:GroupBackgroundColour = System.Drawing.Color.Silver; cMatrix[index]=GroupBackgroundColour.Name; colourindex++; break;
						case 2:GroupBackgroundColour = System.Drawing.Color.DarkGray;cMatrix[index]=GroupBackgroundColour.Name; colourindex=0; break;
						default:GroupBackgroundColour = System.Drawing.Color.Salmon;cMatrix[index]=GroupBackgroundColour.Name; colourindex=10; break;
					}
                }
                else
                {
                    GroupBackgroundColour = System.Drawing.Color.FromName(cMatrix[index]);
                    if (colourindex++ == 2) colourindex = 0;
                }


				
					int col=0;
					int row = 0;
					// Bit position maps to a cell: StartBit 13 gives col 5, row 1.
					col = eip.StartBit%8;
					row = eip.StartBit/8;
					iMatrix[col+row*8]=index;
                    sMatrix[col + row * 8] = eip.VariableName;

					if (vsize==1)
					{
						Drawblock(g, col*WIDTH + WIDTH, row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
						RectangleF s = new RectangleF();
                        // Label height is 1.5 times the font size, capped to the cell's inner
                        // height: fontsize 10 gives 15; fontsize 14 gives 21, capped to 24 - 2*3 =
                        // 18.
                        s.Height = (int)Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding) s.Height = HEIGHT - 2 * BorderPadding;
						s.Width = (eip.VariableSize*WIDTH)-2*BorderPadding;
						s.X = (col*WIDTH)+BorderPadding + WIDTH;
						s.Y = (row*HEIGHT)+BorderPadding + HEIGHT;
						g.DrawString(eip.VariableName, new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), s);
						iMatrix[col+row*8]=index;
                        sMatrix[col + row * 8] = eip.VariableName;
					}
					else
					{
						// Walks the remaining VariableSize-1 cells, wrapping from bit 7 to bit 0
						// of the next row and stopping after the last row. The tests read col and
						// row before they are incremented.
						for (int i = 1; i < vsize; i++)
						{
							if (col++ >= 7)
							{
								col = 0; 
								if (row++ >= irow-1) 
									break;
							}
							// Cells before the last get an open tunnel; the last cell gets the
							// closing right end.
							if (i!=(vsize-1))
							{
							
								DrawTunnel(g, col*WIDTH + WIDTH, row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
								iMatrix[col+row*8]=index;
                                sMatrix[col + row * 8] = eip.VariableName;
							}
							else
							{
								DrawRightEnd(g, col*WIDTH + WIDTH,row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
								iMatrix[col+row*8]=index;
                                sMatrix[col + row * 8] = eip.VariableName;
							}
						}
					
						// Back to the start cell for the opening piece, which is drawn after the
						// rest of the bar.
						col = eip.StartBit%8;
						row = eip.StartBit/8;
						int firstPosition = -1;
						int counter = 0;
						// Finds the first row holding this variable's name and counts its cells
						// there, so the label spans only the part of the bar in that row. Example:
						// StartBit 6, size 4 fills bits 6 and 7 of row 0 and bits 0 and 1 of row
						// 1; the label starts at column 6 and is 2*96-6 = 186 pixels wide.
						for (int i = 0; i <irow; i++)
						{
							for (int j = 0; j < 8; j++)
							{
                                if (sMatrix[j + i * 8] == eip.VariableName)
								{
									counter++;
									if (firstPosition==-1)
									{
										firstPosition = j;
									}
								}
							} 
							if (firstPosition!=-1) break;
						}
                        
						DrawLeftEnd(g, col*WIDTH + WIDTH,row*HEIGHT+HEIGHT, WIDTH, HEIGHT);
						RectangleF s = new RectangleF();
                        s.Height = (int)Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding) s.Height = HEIGHT - 2 * BorderPadding;
						s.Width = (counter*WIDTH)-2*BorderPadding;
						s.X = (firstPosition*WIDTH)+BorderPadding + WIDTH;
						s.Y = (row*HEIGHT)+BorderPadding + HEIGHT;
						g.DrawString(eip.VariableName, new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), s);
					}
				
				index++;
			}
		}

		/// <summary>
		/// Same as DrawLeftToRight but mirrored: bit b is drawn at screen column 7-b, so bit 0 is
		/// rightmost and the ends of each bar swap sides. Unlike the left-to-right version it does
		/// not resize cMatrix, so it indexes the existing array.
		/// </summary>
		private void DrawRightToLeft(Graphics g)
		{
            iMatrix = new int[icol * irow];
            sMatrix = new string[icol * irow];
            for (int i = 0; i < icol * irow; i++)
            {
                iMatrix[i] = -1;
            }
            for (int i = 0; i < icol * irow; i++)
            {
                sMatrix[i] = "";
            }
			int index = 0;
			int colourindex=0;
			foreach (com.callevio.joy.eip.EIPVariable eip in _Vars)
			{
				int vsize = eip.VariableSize;
                if (cMatrix[index] == "")
                {
                    switch (colourindex)
                    {
                        case 0: GroupBackgroundColour = System.Drawing.Color.Gray; colourindex++; cMatrix[index] = GroupBackgroundColour.Name; break;
                        case 1: GroupBackgroundColour = System.Drawing.Color.LightGray; cMatrix[index] = GroupBackgroundColour.Name; colourindex++; break;
                        case 2: GroupBackgroundColour = System.Drawing.Color.DarkGray; cMatrix[index] = GroupBackgroundColour.Name; colourindex = 0; break;
                        default: GroupBackgroundColour = System.Drawing.Color.Salmon; cMatrix[index] = GroupBackgroundColour.Name; colourindex = 10; break;
                    }
                }
                else
                {

                    GroupBackgroundColour = System.Drawing.Color.FromName(cMatrix[index]);
                    if (colourindex++ == 2) colourindex = 0;
                }
					int col=0;
					int row =0;
					col = eip.StartBit%8;
					row = eip.StartBit/8;
					iMatrix[col+row*8]=index;
                    sMatrix[col + row * 8] = eip.VariableName;
					if (vsize==1)
					{
						// Screen column 7-col puts bit 0 at the right edge; bit 5 appears in data
						// column 2.
						Drawblock(g, (7-col)*WIDTH + WIDTH, row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
						RectangleF s = new RectangleF();
                        s.Height = (int)Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding) s.Height = HEIGHT - 2 * BorderPadding;
						s.Width = (eip.VariableSize*WIDTH)-2*BorderPadding;
						s.X = ((7-col)*WIDTH)+BorderPadding + WIDTH;
						s.Y = (row*HEIGHT)+BorderPadding + HEIGHT;
                        g.DrawString(eip.VariableName, new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), s);
						iMatrix[col+row*8]=index;
                        sMatrix[col + row * 8] = eip.VariableName;
					}
					else
					{
						for (int i = 1; i < vsize; i++)
						{
							if (col++ >= 7)
							{
								col = 0; 
								if (row++ >= irow-1) 
									break;
							}
							if (i!=(vsize-1))
							{
							
								DrawTunnel(g, (7-col)*WIDTH + WIDTH, row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
								iMatrix[col+row*8]=index;
                                sMatrix[col + row * 8] = eip.VariableName;
							}
							else
							{
								// The last cell is the leftmost on screen, so it gets the left end
								// here.
								DrawLeftEnd(g, (7-col)*WIDTH + WIDTH,row*HEIGHT + HEIGHT, WIDTH, HEIGHT);
								iMatrix[col+row*8]=index;
                                sMatrix[col + row * 8] = eip.VariableName;
							}
						}
					
						col = eip.StartBit%8;
						row = eip.StartBit/8;
					
						// The start cell is the rightmost on screen and gets the closing right
						// end.
						DrawRightEnd(g, (7-col)*WIDTH + WIDTH,row*HEIGHT+HEIGHT, WIDTH, HEIGHT);
						int firstPosition = -1;
						int counter = 0;
						for (int i = 0; i <irow; i++)
						{
							// Scans from bit 7 down so firstPosition is the highest bit in the
							// first row, which is the leftmost on screen. Example: StartBit 6,
							// size 4 gives firstPosition 7, screen column 0, two cells wide.
							for (int j = 7; j >= 0; j--)
							{
                                if (sMatrix[j + i * 8] == eip.VariableName)
								{
									counter++;
									if (firstPosition==-1)
									{
										firstPosition = j;
									}
								}
							} 
							if (firstPosition!=-1) 
								break;
						}
						RectangleF s = new RectangleF();
                        s.Height = (int)Math.Floor(fontsize * 1.5);
                        if (fontsize * 1.5 > HEIGHT - 2 * BorderPadding) s.Height = HEIGHT - 2 * BorderPadding;
						s.Width = (counter*WIDTH)-2*BorderPadding;
						s.X = ((7-firstPosition)*WIDTH)+BorderPadding + WIDTH;
						s.Y = (row*HEIGHT)+BorderPadding + HEIGHT;
						g.DrawString(eip.VariableName, new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.Black), s);
					}
				
				index++;
			}
		}

		/// <summary>
		/// Left empty: OnPaint fills the clip area itself in the buffer before drawing.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}
		
		/// <summary>
		/// Draws the grid, bit headers, byte headers and variables into the buffer, then copies it
		/// to the screen. The copy happens only when Vars has been set.
		/// </summary>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (dbDev.Enabled)
			{
				dbDev.Graphics.FillRectangle(new SolidBrush(System.Drawing.SystemColors.Control),  e.ClipRectangle);
				// Nine columns (one header plus eight bits) by irow+1 rows (one header plus the
				// bytes).
				for (int r = 0; r<irow+1; r++)
				{
					for (int i = 0; i < 9; i++)
					{
						dbDev.Graphics.DrawRectangle(new Pen(System.Drawing.Color.Black), new Rectangle(i*WIDTH, r*HEIGHT, WIDTH, HEIGHT));
					}
				}

				for (int i = 0; i < 9; i++)
				{
					dbDev.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Gray), (i*WIDTH)+BorderPadding, BorderPadding, WIDTH-2*BorderPadding, HEIGHT-2*BorderPadding);
					if (i>0)
					{
						// Header column i shows bit i-1 left to right, or bit 7-(i-1) right to
						// left, so the labels follow the drawing direction.
						if (DrawDirection == eDrawDirection.LTR)
						{
							if ((i-1)==0)
								dbDev.Graphics.DrawString("Bit 0 (LSB) ", new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding)); 
							else if ((i-1)==7)
								dbDev.Graphics.DrawString("Bit 7 (MSB)", new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding));
							else
								dbDev.Graphics.DrawString("Bit "+(i-1), new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding));
						}
						else
						{
							if ((7-(i-1))==0)
								dbDev.Graphics.DrawString("Bit 0 (LSB) ", new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding)); 
							else if ((7-(i-1))==7)
								dbDev.Graphics.DrawString("Bit 7 (MSB)", new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding));
							else
								dbDev.Graphics.DrawString("Bit "+(7-(i-1)), new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF( i*WIDTH+BorderPadding, BorderPadding));
						}
					}
				}
				for (int r = 0; r<irow+1; r++)
				{
					dbDev.Graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Gray), BorderPadding, r*HEIGHT+BorderPadding, WIDTH-2*BorderPadding, HEIGHT-2*BorderPadding);
					if (r>0)
					{
						// Byte numbering starts at byteoffset: with the default 1, the first data
						// row reads "Byte 1".
						dbDev.Graphics.DrawString("Byte "+(r-1+byteoffset), new System.Drawing.Font("mono", fontsize, FontStyle.Regular), new SolidBrush(System.Drawing.Color.White), new PointF(BorderPadding, r*HEIGHT+BorderPadding)); 
                    }
				}

				if (_Vars != null)
				{					  
					if (DrawDirection == eDrawDirection.LTR)
					{
						DrawLeftToRight(dbDev.Graphics);
					}
					else
					{
						DrawRightToLeft(dbDev.Graphics);
					}
					
					dbDev.Graphics.DrawRectangle(new Pen(System.Drawing.Color.Red), loc);
					// Thick lines mark off the header column and row, then the outer border, over
					// the drawn bars.
					Point[] points = new Point[]{
													new Point(WIDTH, 0),
                                                    new Point(WIDTH, (irow+1)*HEIGHT)};
					dbDev.Graphics.DrawLines(new Pen(System.Drawing.Color.Black, 3), points);
					
					points = new Point[]{
											new Point(0, HEIGHT),
                                            new Point(9*WIDTH, HEIGHT)};
					dbDev.Graphics.DrawLines(new Pen(System.Drawing.Color.Black, 3), points);

					points = new Point[]{
											new Point(0, 0),
											new Point(9*WIDTH, 0),
											new Point(9*WIDTH, (irow+1)*HEIGHT),
											new Point(0, (irow+1)*HEIGHT),
											new Point(0, 0)};
					dbDev.Graphics.DrawLines(new Pen(System.Drawing.Color.Black, 3), points);
					dbDev.RenderToScreen(e.Graphics);
				}
			}
		}

		private void CANMessageCanvas2_Load(object sender, EventArgs e)
		{
			// The buffer size comes from the control's size at load time.
			dbDev = new DoubleBufferDevice(CreateGraphics(), Width, Height);
		}

		#region control event handlers

		/// <summary>
		/// With the left button held during a drag, moves the marker with the cursor; otherwise it
		/// shows the name of the variable under the cursor as a tooltip.
		/// </summary>
		private void CANMessageCanvas2_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button==MouseButtons.Left && dragging )
			{

				// Invalidates the old and new marker areas, each grown by 2 pixels to cover the
				// pen, so only those parts repaint.
				Invalidate(Rectangle.Inflate(loc, 2,2), false);

				x = e.X;
				y = e.Y;
				loc.Location = e.Location;

				Invalidate(Rectangle.Inflate(loc, 2,2), false);
			}
			else  
			{
				for (int i = 0; i < 8; i++)
				{
					if (DrawDirection == eDrawDirection.LTR)
					{
						for (int j = 0; j < irow; j++)
						{
							if (cells[i+j*8].Contains(e.Location))
							{
                                // The empty catch swallows any exception, for instance when
                                // sMatrix has not yet been built by a paint.
                                try
                                {
                                    iselected = i + j * 8;
                                    if (sMatrix[iselected] != tooltip)
                                    {
                                        toolTip1.RemoveAll();
                                        tooltip = sMatrix[iselected];
                                        // Tooltip changes only when the name differs, so moving
                                        // within one variable or across empty cells does not
                                        // flicker.
                                        Console.WriteLine(sMatrix[iselected]);
                                        toolTip1.Show(tooltip,this);
                                    }
                                }
                                catch { }
							}
						}
					}
					else
					{
						for (int j = 0; j < 8; j++)
						{
							if (i+j*8<cells.Length && cells[i+j*8].Contains(e.Location))
							{
								// Screen column i maps to bit 7-i in right-to-left mode: column 0
								// of row 2 is bit 23.
								iselected= 7-i+j*8;
                                if (sMatrix[iselected] != tooltip)
                                {
                                    toolTip1.RemoveAll();
                                    tooltip = sMatrix[iselected];
                                    Console.WriteLine(sMatrix[iselected]);
                                    toolTip1.Show(tooltip, this);
                                }
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Ends a drag; if MouseDown picked a variable, moves its StartBit to the cell under the
		/// cursor, after optional overlap and range checks.
		/// </summary>
		private void CANMessageCanvas2_MouseUp(object sender, MouseEventArgs e)
		{
            dragging=false;
			if (swap!=-1) 
			{
				for (int i = 0; i < 8; i++)
				{
					for (int j = 0; j < irow; j++)
					{
						if (cells[i+j*8].Contains(e.Location))
						{
							Invalidate(Rectangle.Inflate(loc, 2,2), false);
							loc.Location = cells[i+j*8].Location;
							Invalidate(Rectangle.Inflate(loc, 2,2), false);

							// Dropping on the cell that was pressed is a no-op. This break leaves
							// only the row loop; no other column contains the point.
							if ((iselected==(i+j*8) && DrawDirection == eDrawDirection.LTR) || (iselected==(7-i+j*8) && DrawDirection!=eDrawDirection.LTR))
							{
								break;
							}

							int index=0;
							foreach (com.callevio.joy.eip.EIPVariable eip in _Vars)
							{
								if (index != swap) { index++; continue; }
								bool error = false;
								// Only when icheck is 1: every cell the variable would cover must
								// be empty or already its own, judged by iMatrix from the last
								// paint.
								for (int k = 0; k < eip.VariableSize; k++)
								{
									if (DrawDirection==eDrawDirection.LTR)
									{
										if (i+j*8+k<(icol*irow))
										{
											if (iMatrix[(i+j*8)+k]!=-1 && iMatrix[(i+j*8)+k]!=swap && icheck==1)
											{
												error = true;
												MessageBox.Show("Error. Canot place that there.");
												break;
											}
										}
									}
									else
									{
										if (7-i+j*8+k<(icol*irow))
										{
											if (iMatrix[(7-i+j*8)+k]!=-1 && iMatrix[(7-i+j*8)+k]!=swap && icheck==1)
											{
												error = true;
												MessageBox.Show("Error. Canot place that there.");
												break;
											}
										}
									}
								}
								// Also only when icheck is 1: the variable must end within the
								// grid. With checks off, a bar that runs past the last row is cut
								// off when drawn.
								if (DrawDirection == eDrawDirection.LTR)
								{
									if ((i+j*8+eip.VariableSize)>(icol*irow) && icheck==1)
									{
										MessageBox.Show("Error. Canot place that there.");
										error = true;
									}

								}
								else
								{
									if ((7-i+j*8+eip.VariableSize)>(icol*irow)&& icheck==1)
									{
										MessageBox.Show("Error. Canot place that there.");
										error = true;
									}

								}
								if (error) break; 
								else
								{
									// Only the variable picked in MouseDown gets a new StartBit.
									// Only it is tested at the drop cell with its own size, and
									// any error ends the loop before the move.
									if (index == swap)
									{
										// Left to right, dropping on column 3 of row 2 gives
										// StartBit 19; right to left, the same screen cell is bit
										// 2*8+7-3 = 20.
										if (DrawDirection == eDrawDirection.LTR)
                                            eip.StartBit = i + j * 8;
										else
											eip.StartBit = j*8+7-i;
										Parent.refresh();
										break;
									}                                      
								}
								index++;
							}
							Parent.refresh();
							this.Update();											
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Picks the variable under the pressed cell: swap gets its index in Vars and sSelected its
		/// name, or -1 and "" for an empty cell.
		/// </summary>
		private void CANMessageCanvas2_MouseDown(object sender, MouseEventArgs e)
		{
            
            // Until the first paint has built the cell tables there is nothing to pick.
            if ((sMatrix == null) || (iMatrix == null))
                return;
            dragging = true;
			selected = true;
			// Reset so a press outside every cell leaves no variable picked and MouseUp does
			// nothing.
			swap = -1;
			if (loc.Contains(e.Location))
			{
				dragging = true;
				selected = true;
			}

			for (int j = 0; j< irow; j++)
			{
				for (int i = 0; i< 8; i++)
				{
					if (cells[i+j*8].Contains(e.Location)) 
					{
						if (DrawDirection == eDrawDirection.LTR)
						{
							iselected = i+j*8;
							swap = iMatrix[iselected];
                            sSelected = sMatrix[iselected];
						}
						else
						{
							iselected = 7-i+j*8;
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
		/// Only writes the click position and a computed grid cell to the console; it changes no
		/// state.
		/// </summary>
		private void CANMessageCanvas2_MouseClick(object sender, MouseEventArgs e)
		{
            Console.WriteLine("Clicked on the canvas: " + e.X + ":" + e.Y);
            int MAXX = WIDTH * 8;
            int MAXY = irow * HEIGHT;
            Console.WriteLine("Max X: " + MAXX + " max Y: " + MAXY);
            if ((e.X <= MAXX) && (e.X >= 0) && (e.Y <= MAXY) && (e.Y >= 0))
            {
                int GRIDX = e.X / HEIGHT;
                int GRIDY = e.Y / WIDTH;
                int cell = GRIDX + (GRIDY * 8);
                Console.WriteLine("GridX: " + GRIDX + " GridY: " + GRIDY + " Cell: " + cell);
                
            }
            
		}
		#endregion

        /// <summary>
        /// Applies a new label size and repaints at once, since label heights derive from it.
        /// </summary>
        public void setfontsize(int size)
        {
            fontsize = size;
            Parent.refresh();
            this.Refresh();
        }
        /// <summary>
        /// Stores a colour name for the picked variable; the draw loops read it back through
        /// Color.FromName, so it should be a known colour name.
        /// </summary>
        public void setcolor(string color)
        {
            if ((swap >= 0) && (cMatrix != null) && (cMatrix.Length > swap))
            {
                cMatrix[swap] = color;
                this.Refresh();
                Parent.refresh();
            }
        }

        /// <summary>
        /// Accepts only "LTR" or "RTL"; any other string leaves the direction unchanged. It does
        /// not repaint.
        /// </summary>
        public void setDirection(string direction)
        {
            if (direction == "LTR")
            {
                DrawDirection = eDrawDirection.LTR;
            }
            else if (direction == "RTL")
            {
                DrawDirection = eDrawDirection.RTL;
            }
        }


        /// <summary>
        /// Rebuilds iMatrix from StartBit and VariableSize without drawing, and reports failure
        /// with a message box. It fails if a variable ends past icol*irow cells or lands on an
        /// occupied cell.
        /// </summary>
        private bool check()
        {
            iMatrix = new int[icol * irow];
            for (int i = 0; i < icol * irow; i++)
            {
                iMatrix[i] = -1;
            }
            int index = 0;
            bool error = false;
            foreach (com.callevio.joy.eip.EIPVariable eip in _Vars)
            {
                int col = 0;
                int row = 0;
                col = eip.StartBit % 8;
                row = eip.StartBit / 8;
                // Checked before walking the cells, so the walk below stays inside iMatrix.
                if ((eip.StartBit + eip.VariableSize) > icol * irow)
                {
                    error = true;
                    break;
                }
                for (int i = 0; i < eip.VariableSize; i++)
                {
                    // This break leaves only the cell walk; later variables are still placed, but
                    // error is already set.
                    if (iMatrix[col + row * 8] != -1)
                    {
                        error = true;
                        break;
                    }
                    iMatrix[col + row * 8] = index;
                    if (col++ >= 7)
                    {
                        col = 0;
                        if (row++ >= 7) break;
                    }
                }
                index++;
            }
            if (error)
            {
                MessageBox.Show("errors exists");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A value of 1 turns on the drop checks and validates the current layout at once; the
        /// result is shown only through the message box.
        /// </summary>
        public void setCheck(int x)
        {
            icheck = x;
            if (icheck == 1)
            {
                check();
            }
        }
        
        /// <summary>
        /// Changes the header numbering: 0 labels the first data row "Byte 0".
        /// </summary>
        public void setByteOffset(int x)
        {
            byteoffset = x;
            this.Update();
        }


        /// <summary>
        /// Sets the row count and returns the resulting count; -1 only returns the current count.
        /// Shrinking is kept only if check() passes at the new size. Example: with a variable at
        /// StartBit 40, setRow(4) fails because 40 + size exceeds 32 cells, so eight rows are kept.
        /// </summary>
        public int setRow(int x)
        {
            if (x == -1)
            {
                return irow;
            }
            int oldrow = irow;
            irow = x;
            if (irow < oldrow)
            {
                if (!check())
                {
                    irow = oldrow;
                }
            }
            // The cells must match the row count that was finally kept, so they are rebuilt after
            // any restore.
            cells = new Rectangle[irow * icol];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < irow; j++)
                {
                    cells[i + j * 8] = new Rectangle(i * WIDTH + WIDTH, j * HEIGHT + HEIGHT, WIDTH, HEIGHT);
                }
            }
            this.Update();
            Parent.Refresh();
            return irow;
        }
    }
}
