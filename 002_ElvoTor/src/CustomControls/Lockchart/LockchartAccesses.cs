/*
 * Renders a lockchart's access grid as a WPF element. RefreshAccessesArea reads the row count,
 * column count and region size from the owning Lockchart, clips the drawable area to that region
 * and fetches the visible slice of accesses into a matrix. OnRender then paints several layers in
 * order: a background for unavailable or inaccessible cells, the selection highlight, grid lines,
 * the access symbols of each cell and a red outline around the selection. FirstColumn and FirstRow
 * are 1-based. The fractional draw offsets shift every layer by the same amount, so a partly
 * scrolled cell shows at the top or left edge.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ElvoTor.Commands;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using Telerik.Windows.Controls;


namespace ElvoTor.CustomControls.Lockchart
{

	public class LockchartAccesses : FrameworkElement
	{

		#region Resource Fields

		/// <summary>
		/// Resource brushes and the icon are resolved once in the constructor from application
		/// resources; each cast requires the resource to be a SolidColorBrush or an ImageSource.
		/// </summary>
		private Brush _lightCKeyAccessBrush;
		private Brush _medCKeyAccessBrush;
		private Brush _strongCKeyBrush;
		private Brush _normalCKeyBrush;
		private Brush _unavailableBrush;
		private Brush _inaccessibleBrush;
		private Brush _invertedSelectionBrush;
		private ImageSource _accessIcon;

		#endregion Resource Fields

		#region Fields

		// Controls sizes
		private Size _accessesRegionSize;
		/// <summary>
		/// Drawable part of the region: the column count times the cell size, capped at the region
		/// width, and likewise rows against height. Every drawing layer clips to this size.
		/// </summary>
		private Size _accessesAreaSize;

		// Parent controls
		private Lockchart _lockchart;

		// Zoom and aspect settings
		private int _firstColumn = 1;
		/// <summary>
		/// 1-based index of the first visible row; list index = _firstRow - 1.
		/// </summary>
		private int _firstRow = 1;
		/// <summary>
		/// Side length of one cell in pixels.
		/// </summary>
		private int _accessesSize;
		/// <summary>
		/// Pixel shift of the partly visible leading column or row; zero means the first visible
		/// cell starts exactly at the edge.
		/// </summary>
		private double _drawHorizontalOffset = 0.0;
		private double _drawVerticalOffset = 0.0;

		private int _columnsCount;
		private int _linesCount;

		/// <summary>
		/// Half the cell side, used to split a double access into left and right halves.
		/// </summary>
		private int _accessesSideSize;
		/// <summary>
		/// Inset between a cell's edge and its filled access rectangle.
		/// </summary>
		private int _accessBorderWidth = 6;
		private double _accessSeparationWidth = 0.5;

		/// <summary>
		/// Fill for ON cells. _accessColor is the fill for OFF, plus and minus cells and for the
		/// whole region background.
		/// </summary>
		private Brush _accessBorder = Brushes.Black; 
		private Brush _accessColor = Brushes.White;

		/// <summary>
		/// _offBrush fills Disabled cells and _onBrush fills OFF_ON cells.
		/// </summary>
		private Brush _offBrush = Brushes.LightGray;
		private Brush _onBrush = Brushes.Yellow;

		/// <summary>
		/// _selectionPen draws the grid lines, _mousePen the selection outline, and _insertionPen
		/// the white divider drawn over joined halves of a double access.
		/// </summary>
		private Pen _accessBorderPen;
		private Pen _linesPen;
		private Pen _selectionPen;
		private Pen _insertionPen;
		private Pen _mousePen;


		// Lockchart access settings
		private AccessTypes[,] _accesses = new AccessTypes[0, 0];

		/// <summary>
		/// Selection rectangle in control coordinates, stored by DrawAccessesGrid and read by
		/// DrawAccessesInsertion in the same render; null until the first grid pass.
		/// </summary>
		private Rect? _selectionRect;

		#endregion Fields


		#region Properties

		/// <summary>
		/// Get or set the zoom size of the item.
		/// </summary>
		public int AccessesSize
		{
			get
			{
				return _accessesSize;
			}

			// Only a changed value refreshes. Unlike SetZoom, this setter leaves _accessesSideSize
			// and the border widths as they were.
			set
			{
				if (_accessesSize == value)
					return;

				_accessesSize = value;

				RefreshAccessesArea();
			}
		}


		/// <summary>
		/// Get or set the first access column to be drawn.
		/// </summary>
		public int FirstColumn
		{
			get
			{
				return _firstColumn;
			}

			// Equal values return early, so repeated scroll updates do not refetch the accesses.
			set
			{
				if (_firstColumn == value)
					return;

				_firstColumn = value;

				RefreshAccessesArea();
			}
		}

		/// <summary>
		/// Get or set the first access line to be drawn.
		/// </summary>
		public int FirstRow
		{
			get
			{
				return _firstRow;
			}

			set
			{
				if (_firstRow == value)
					return;

				_firstRow = value;

				RefreshAccessesArea();
			}
		}

		/// <summary>
		/// Get the horizontal offset of the first displayed access.
		/// </summary>
		public double DrawHorizontalOffset
		{
			get
			{
				return _drawHorizontalOffset;
			}
		}

		/// <summary>
		/// Get the vertical offset of the first displayed access.
		/// </summary>
		public double DrawVerticalOffset
		{
			get
			{
				return _drawVerticalOffset;
			}
		}

		#endregion Properties

		/// <summary>
		/// Resolves brushes and the icon through Application.Current, so a running application with
		/// these resource keys is required; FindResource throws when a key is missing.
		/// </summary>
		public LockchartAccesses()
		{
			_accessBorderPen = new Pen(Brushes.Black, 1);
			_insertionPen = new Pen(Brushes.White, 1);
			_linesPen = new Pen(Brushes.White, 1);
			_mousePen = new Pen(Brushes.Red, 2);
			
			// The grid-line pen and the selection fill share the same resource brush.
			_selectionPen = new Pen(((SolidColorBrush) Application.Current.FindResource("Lockchart.Selection.Selection")), 1);

			_lightCKeyAccessBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.CKeySelection.Light");
			_medCKeyAccessBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.CKeySelection.Med");
			_strongCKeyBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.CKeySelection.Strong");
			_normalCKeyBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.CKeySelection.Normal");
			_accessIcon = (ImageSource) Application.Current.FindResource("Lockchart.Selection.Access");
			_unavailableBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.Accesses.Unavailable");
			_inaccessibleBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.Accesses.Inaccessible");
			_invertedSelectionBrush = (SolidColorBrush) Application.Current.FindResource("Lockchart.Selection.Selection");

			// Resizing triggers OnSizeChanged, which needs the lockchart set by Initialize.
			SizeChanged += OnSizeChanged;
		}


		/// <summary>
		/// Initialize the lockchart accesses control
		/// </summary>
		/// <param name="lockchart"></param>
		/// <param name="accessSize"></param>
		/// <param name="borderWidth"></param>
		/// <param name="separationWidth"></param>
		public void Initialize(Lockchart lockchart, int accessSize, int borderWidth, int separationWidth)
		{
			// Stores the settings without refreshing; the first fetch and paint wait for
			// RefreshAccessesArea, a zoom change or a size change.
			_lockchart = lockchart;
			
			_accessesSize = accessSize;
			// Integer division, so a 25-pixel cell gives a half size of 12.
			_accessesSideSize = accessSize / 2;
			_accessBorderWidth = borderWidth;
			_accessSeparationWidth = separationWidth;

			_accessesRegionSize = _lockchart.GetAccessesRegionSize();
		}


		/// <summary>
		/// Always refreshes, even when the cell size is unchanged, because the border and
		/// separation widths may differ.
		/// </summary>
		public void SetZoom(int accessSize, int borderWidth, int separationWidth)
		{
			_accessesSize = accessSize;
			_accessesSideSize = accessSize/2;
			_accessBorderWidth = borderWidth;
			_accessSeparationWidth = separationWidth;

			RefreshAccessesArea();
		}

		/// <summary>
		/// Recomputes the counts and area size, refetches the visible accesses and schedules a
		/// repaint. It returns early, without fetching or invalidating, when no lockchart is set or
		/// either item list is null.
		/// </summary>
		public void RefreshAccessesArea()
		{
			// No lockchart connected
			if (_lockchart == null)
			{
				_linesCount = 0;
				_columnsCount = 0;

				return;
			}

			// No lines or columns in lockchart
			if (_lockchart.VerticalItems == null)
			{
				_linesCount = 0;
				return;
			}

			// Missing columns leave _linesCount at its last value.
			if (_lockchart.HorizontalItems == null)
			{
				_columnsCount = 0;
				return;
			}

			// Update lockchart elements
			_accessesRegionSize = _lockchart.GetAccessesRegionSize();

			// Area example: 40 columns of 25 pixels in a 600-wide region give min(1000, 600) =
			// 600; 10 rows in a 400-high region give min(250, 400) = 250.
			_linesCount = _lockchart.VerticalItems.Count;
			_columnsCount = _lockchart.HorizontalItems.Count;
			
			// Calculate sizes of lockchart and access area

			_accessesAreaSize = new Size(Math.Min(_columnsCount * _accessesSize, _accessesRegionSize.Width), Math.Min(_linesCount * _accessesSize, _accessesRegionSize.Height));
			
			// The matrix fetch uses the new area size, so it must follow the size calculation.
			// InvalidateVisual then queues OnRender.
			UpdateAccessesMatrix();

			InvalidateVisual();
		}

		/// <summary>
		/// Set the horizontal draw offset of the chart
		/// </summary>
		/// <param name="offset"></param>
		public void SetDrawHorizontalOffset(double offset)
		{
			// Refreshes only when the offset crosses between zero and non-zero, because that is
			// when UpdateAccessesMatrix changes whether it fetches one extra leading column. A
			// change from 3.0 to 7.0 only stores the value and does not repaint here.
			bool invalidate = false;
			
			if (offset == 0 && _drawHorizontalOffset != 0)
				invalidate = true;
			
			if (offset != 0 && _drawHorizontalOffset == 0)
				invalidate = true;

			_drawHorizontalOffset = offset;

			if (invalidate)
				RefreshAccessesArea();
		}

		/// <summary>
		/// Set the vertical draw offset of the chart
		/// </summary>
		/// <param name="offset"></param>
		public void SetDrawVerticalOffset(double offset)
		{
			// Same zero-crossing rule as SetDrawHorizontalOffset, applied to rows.
			bool invalidate = false;

			if (offset == 0 && _drawVerticalOffset != 0)
				invalidate = true;

			if (offset != 0 && _drawVerticalOffset == 0)
				invalidate = true;

			_drawVerticalOffset = offset;

			if (invalidate)
				RefreshAccessesArea();
		}

		/// <summary>
		/// WPF calls this after InvalidateVisual; each pass redraws every layer from scratch.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			DrawAccesses(drawingContext);
		}


		#region Private Methods

		/// <summary>
		/// Nothing is drawn while the area has no width or height, which is the case before any
		/// successful refresh.
		/// </summary>
		private void DrawAccesses(DrawingContext context)
		{
			// Do not draw the access matrix when there is not enough space for it
			if (_accessesAreaSize.Width <= 0)
				return;

			if (_accessesAreaSize.Height <= 0)
				return;

			// Freezing lets WPF treat the pens as immutable while it renders.
			_accessBorderPen.Freeze();
			_linesPen.Freeze();
			_selectionPen.Freeze();
			_mousePen.Freeze();
			
			double halfThickness = (_accessBorderPen.Thickness/2);

			// Guidelines at the cell size plus half the pen width ask WPF to snap lines there to
			// device pixels, keeping one-pixel lines sharp.
			var snappingGroup = new GuidelineSet();
			snappingGroup.GuidelinesX.Add(AccessesSize + halfThickness);
			snappingGroup.GuidelinesX.Add(AccessesSize + halfThickness);
			snappingGroup.GuidelinesY.Add(AccessesSize + halfThickness);
			snappingGroup.GuidelinesY.Add(AccessesSize + halfThickness);

			// The guideline set is pushed without a matching Pop, so it applies to all of the
			// drawing that follows in this render.
			context.PushGuidelineSet(snappingGroup);

			// Order matters. The background goes first, then the highlight, the grid lines and the
			// symbols, and the red outline goes last so it stays on top. DrawAccessesInsertion
			// uses the _selectionRect that DrawAccessesGrid has just stored.
			DrawAccessBackGround(context);
			DrawAccessesGrid(context);
			DrawAccessesLines(context);
			DrawAccessesColumns(context);
			DrawAccessesElements(context);

			DrawAccessesInsertion(context);
		}

		/// <summary>
		/// Fills the whole region white, then tints each visible cell. A broken or lost row or
		/// column item gets _unavailableBrush. A cylinder the authenticated CKey cannot open on its
		/// side gets _inaccessibleBrush.
		/// </summary>
		private void DrawAccessBackGround(DrawingContext dc)
		{
			// Any exception, for example an index past a list that changed between refresh and
			// render, ends this pass with the background only partly drawn.
			try
			{
				// Draw material area
				Rect material = new Rect(0, 0, _accessesRegionSize.Width, _accessesRegionSize.Height);
				dc.DrawRectangle(_accessColor, null, material);

				// locX and locY are pixel positions from the first visible cell; lockLocX and
				// lockLocY are 0-based list indices.
				double locY = 0.0;
				double locX = 0.0;
				int lockLocY = _firstRow - 1;
				int lockLocX = _firstColumn - 1;

				bool access = false;
				bool accessible = false;
				bool everAccessible = false;
				
				// Rows and columns are 1-based, so a zero leaves only the white region fill.
				if ((_firstRow == 0) || (_firstColumn == 0))
					return;

				// Draw accesses background
				for (double iy = (_firstRow - 1); iy < _linesCount; iy++)
				{
					// Each row restarts at the left edge and at the first visible column index.
					locX = 0;
					lockLocX = _firstColumn - 1;

					if (locY > _accessesAreaSize.Height)
						break;
					
					for (double ix = (_firstColumn - 1); ix < _columnsCount; ix++)
					{
						accessible = false;
						access = false;
						everAccessible = false;

						// The double counters ix and iy only bound the loops; the lists are
						// indexed by lockLocX and lockLocY, which are checked against the counts
						// here as well.
						if ((locX > _accessesAreaSize.Width) || (lockLocY >= _linesCount) || (lockLocX >= _columnsCount))
							break;

						// Not flipped means rows are keys and columns are cylinders. The row type,
						// CKey or KeyListItemAdapter, is decided by the first row alone.
						if (_lockchart.Flipped == false)
						{
							if (_lockchart.VerticalItems[0] is CKey)
							{
								// A broken or lost key marks every cell in its row as unavailable.
								if (((CKey) _lockchart.VerticalItems[lockLocY]).Status == Types.CKeys.CKeyStatus.Broken ||
								    ((CKey) _lockchart.VerticalItems[lockLocY]).Status == Types.CKeys.CKeyStatus.Lost)
								{
									access = true;
								}
							}
							else
							{
								if (((KeyListItemAdapter) _lockchart.VerticalItems[lockLocY]).Status == Types.Keys.KeyStatus.Broken ||
								    ((KeyListItemAdapter) _lockchart.VerticalItems[lockLocY]).Status == Types.Keys.KeyStatus.Lost)
								{
									access = true;
								}
							}

							CylinderListItemAdapter verticalCylinderItem = (CylinderListItemAdapter) _lockchart.HorizontalItems[lockLocX];

							// A broken or lost cylinder sets accessible, which is painted the same
							// way as access.
							if (verticalCylinderItem.Status == Types.Cylinders.CylinderStatus.Broken ||
							    verticalCylinderItem.Status == Types.Cylinders.CylinderStatus.Lost)
							{
								accessible = true;
							}

							// everAccessible is set when the authenticated CKey lacks access on
							// the cylinder's single side. For Both it is set only when neither
							// side A nor side B is accessible.
							if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.A)
							{
								if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.A))
									everAccessible = true;
							}

							if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.B)
							{
								if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.B))
									everAccessible = true;
							}

							if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.Both)
							{
								if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.A))
								{
									if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.B))
										everAccessible = true;
								}
							}
						}
						else 
						{
							// Flipped means rows are cylinders and columns are keys. A broken or
							// lost cylinder skips the CKey side checks entirely.
							if (((CylinderListItemAdapter) _lockchart.VerticalItems[lockLocY]).Status == Types.Cylinders.CylinderStatus.Broken ||
							    ((CylinderListItemAdapter) _lockchart.VerticalItems[lockLocY]).Status == Types.Cylinders.CylinderStatus.Lost)
							{
								access = true;
							}
							else 
							{
								CylinderListItemAdapter verticalCylinderItem = (CylinderListItemAdapter) _lockchart.VerticalItems[lockLocY];

								if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.A)
								{
									if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.A))
										everAccessible = true;
								}

								if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.B)
								{
									if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.B))
										everAccessible = true;
								}

								if (CylinderTypeAccess(verticalCylinderItem) == LockchartAccessSide.Both)
								{
									if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.A))
									{
										if (!CKeyHasCylinderAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, verticalCylinderItem, LockchartAccessSide.B))
											everAccessible = true;
									}
								}
							}

							// The column key type is decided by the first column alone, mirroring
							// the unflipped row check.
							if (_lockchart.HorizontalItems[0] is CKey)
							{
								if (((CKey) _lockchart.HorizontalItems[lockLocX]).Status == Types.CKeys.CKeyStatus.Broken ||
								    ((CKey) _lockchart.HorizontalItems[lockLocX]).Status == Types.CKeys.CKeyStatus.Lost)
								{
									access = true;
								}
							}
							else
							{
								if (((KeyListItemAdapter) _lockchart.HorizontalItems[lockLocX]).Status == Types.Keys.KeyStatus.Broken ||
								    ((KeyListItemAdapter) _lockchart.HorizontalItems[lockLocX]).Status == Types.Keys.KeyStatus.Lost)
								{
									accessible = true;
								}
							}
						}

						// Broken or lost takes precedence: such a cell gets only the unavailable
						// brush, never the inaccessible one.
						if (access || accessible)
						{
							// Place a rectangle on broken or lost locations
							if (locY + _accessesSize > _accessesAreaSize.Height)
							{
								// A cell crossing the bottom edge gets zero height, and one
								// crossing the right edge zero width, so cut cells draw no tint.
								// Example: area height 240 and cell 25 at locY 225 give 250 > 240,
								// hence height 0.
								material = new Rect((locX + DrawHorizontalOffset), (locY + DrawVerticalOffset), _accessesSize, 0);
							}
							else if (locX + _accessesSize > _accessesAreaSize.Width)
							{
								material = new Rect((locX + DrawHorizontalOffset), (locY + DrawVerticalOffset), 0, _accessesSize);
							}
							else
							{
								material = new Rect(locX + DrawHorizontalOffset, (locY + DrawVerticalOffset), _accessesSize, _accessesSize);
							}

							dc.DrawRectangle(_unavailableBrush, null, material);
						}
						else if (everAccessible)
						{
							// Place a invalid CKey rectangle on empty locations
							if (locY + _accessesSize > _accessesAreaSize.Height)
							{
								material = new Rect(locX + DrawHorizontalOffset, (locY + DrawVerticalOffset), _accessesSize, 0);
							}
							else if (locX + _accessesSize > _accessesAreaSize.Width)
							{
								material = new Rect(locX + DrawHorizontalOffset, (locY + DrawVerticalOffset), 0, _accessesSize);
							}
							else
							{
								material = new Rect(locX + DrawHorizontalOffset, (locY + DrawVerticalOffset), _accessesSize, _accessesSize);
							}

							dc.DrawRectangle(_inaccessibleBrush, null, material);
						}
						
						// Index and pixel position advance together, one cell per column.
						lockLocX++;
						locX += _accessesSize;
					}

					lockLocY++;
					locY += _accessesSize;
				}
			}
			catch (Exception)
			{
				// CModule Array is out of sync, wait for next refresh
			}
		}

		/// <summary>
		/// Paints the selection highlight and stores _selectionRect. For a single cell it draws two
		/// bands: a vertical band from the top down to the cell and a horizontal band from the left
		/// edge to it. A multi-cell selection fills the clamped selection rectangle instead.
		/// </summary>
		private void DrawAccessesGrid(DrawingContext dc)
		{
			int selY = _lockchart.VerticalItems.IndexOf(_lockchart.SelectedVerticalItem);
			int selX = _lockchart.HorizontalItems.IndexOf(_lockchart.SelectedHorizontalItem);
			
			// Converts the 0-based selection index into visible position. Example: selY 12 with
			// first row 10 gives visSelY 3 and locY 75 at 25-pixel cells.
			int visSelY = (selY - (_firstRow - 1));
			double locX = (selX - (_firstColumn - 1)) * _accessesSize;
			double locY = visSelY * _accessesSize;

			if (_drawHorizontalOffset != 0)
				locX = locX + _drawHorizontalOffset;

			if (_drawVerticalOffset != 0)
				locY = locY + _drawVerticalOffset;

			// Selection span in cells. Abs plus one makes a one-cell selection size 1 in either
			// drag direction.
			int sizeX = Math.Abs(_lockchart.LastHorizontalItemXPos - _lockchart.FirstHorizontalItemXPos) + 1;
			int sizeY = Math.Abs(_lockchart.LastVerticalItemYPos - _lockchart.FirstVerticalItemYPos) + 1;

			// An inverted selection extends toward lower indices, so the start moves back by span
			// minus one cells. Example: sizeX 4 at 25 pixels moves locX left by 75.
			if (_lockchart.HorizontalInvertedSelection == true)
			{
				locX = locX - (_accessesSize * (sizeX - 1));
			}

			if (_lockchart.VerticalInvertedSelection == true)
			{ 
				locY = locY - (_accessesSize * (sizeY - 1));
			}


			// Taken when the far edge of the first cell is inside the area, meaning the selection
			// is at least partly visible at the top left.
			if (locX + _accessesSize > 0 && locY + _accessesSize > 0)
			{
				_selectionRect = new Rect(locX, locY, _accessesSize * Math.Max(sizeX, 1), _accessesSize * Math.Max(sizeY, 1));
				// Both corners are clamped into the area, so a partly scrolled-off selection fills
				// only its visible part.
				Rect selectionRect = _selectionRect.Value;
				
				// Limit the lengths for element to be drawed inside the size limits of the accesses control
				Rect limitedRect = new Rect(new Point(Math.Max(0, Math.Min(selectionRect.Left, _accessesAreaSize.Width)), Math.Max(0, Math.Min(selectionRect.Top, _accessesAreaSize.Height))), 
					new Point(Math.Min(Math.Max(0, selectionRect.Right), _accessesAreaSize.Width), Math.Min(Math.Max(0, selectionRect.Bottom), _accessesAreaSize.Height)));
				
				// Generate a limited rect for the invert horizontal selection
				double widthWithOffset = _accessesSize * Math.Max(sizeX, 1);
				
				// When the offset cuts the selected cell at the left edge, the band is as wide as
				// the visible sliver, which equals the offset.
				if (_drawHorizontalOffset != 0 && locX < 0)
				{
					widthWithOffset = _drawHorizontalOffset;
				}

				// Generate a limited rect for the invert vertical selection
				double heightWithOffset = _accessesSize * Math.Max(sizeY, 1);

				if (_drawVerticalOffset != 0 && locY < 0)
				{
					heightWithOffset = _drawVerticalOffset;
				}

				// Clamped to zero, so the bands start at the edge even when the cell is partly
				// off-screen; Intersect then trims them to the area.
				locX = Math.Max(locX, 0);
				locY = Math.Max(locY, 0);
				Rect inverseHorizontal = new Rect(locX, 0, widthWithOffset, locY + heightWithOffset);
				inverseHorizontal.Intersect(new Rect(0, 0, _accessesAreaSize.Width, _accessesAreaSize.Height));

				// Single-cell selections get both bands; larger ones skip them and use
				// limitedRect.
				if (sizeY == 1 && sizeX == 1)
					dc.DrawRectangle(_invertedSelectionBrush, null, inverseHorizontal);

				// Generate a limited rect for the invert vertical selection
				Rect inverseVertical = new Rect(0, locY, locX + widthWithOffset, heightWithOffset);
				inverseVertical.Intersect(new Rect(0, 0, _accessesAreaSize.Width, _accessesAreaSize.Height));
				
				if (sizeY == 1 && sizeX == 1)
				{
					dc.DrawRectangle(_invertedSelectionBrush, null, inverseVertical);
				}
				else
				{					
					dc.DrawRectangle(_invertedSelectionBrush, null, limitedRect);					
				}

				return;
			}

			// Reached when the selection's first cell lies fully above or left of the view. The
			// rect is still stored for the outline; for a single cell the clamped fill collapses
			// to zero size on the edge.
			_selectionRect = new Rect(locX, locY, _accessesSize*Math.Max(sizeX, 1), _accessesSize*Math.Max(sizeY, 1));

			Rect normalizedRect = _selectionRect.Value;

			// Limit the lengths for element to be drawed inside the size limits of the accesses control
			Rect normalizedLimitedRect = new Rect(new Point(Math.Max(0, Math.Min(normalizedRect.Left, _accessesAreaSize.Width)), Math.Max(0, Math.Min(normalizedRect.Top, _accessesAreaSize.Height))), 
				new Point(Math.Min(Math.Max(0, normalizedRect.Right), _accessesAreaSize.Width), Math.Min(Math.Max(0, normalizedRect.Bottom), _accessesAreaSize.Height)));

			dc.DrawRectangle(_invertedSelectionBrush, null, normalizedLimitedRect);
		}

		/// <summary>
		/// Draws each side of _selectionRect with the red pen only when that side lies inside the
		/// area, clipping the line's ends to it. A partly scrolled-off selection therefore shows
		/// only its visible edges.
		/// </summary>
		private void DrawAccessesInsertion(DrawingContext dc)
		{
			if (_selectionRect == null)
				return;

			Rect selectionRect = _selectionRect.Value;

			if (selectionRect.Left >= 0 &&
				selectionRect.Left <= _accessesAreaSize.Width && selectionRect.Top < _accessesAreaSize.Height && selectionRect.Bottom >= 0)
			{
				dc.DrawLine(_mousePen, new Point(selectionRect.Left, Math.Max(0, selectionRect.Top)), new Point(selectionRect.Left, Math.Min(selectionRect.Bottom, _accessesAreaSize.Height)));
			}

			if (selectionRect.Right >= 0 &&
				selectionRect.Right <= _accessesAreaSize.Width && selectionRect.Top < _accessesAreaSize.Height && selectionRect.Bottom >= 0)
			{
				dc.DrawLine(_mousePen, new Point(selectionRect.Right, Math.Max(0, selectionRect.Top)), new Point(selectionRect.Right, Math.Min(selectionRect.Bottom, _accessesAreaSize.Height)));
			}

			if (selectionRect.Top >= 0 &&
				selectionRect.Top <= _accessesAreaSize.Height && selectionRect.Left <= _accessesAreaSize.Width && selectionRect.Right >= 0)
			{
				dc.DrawLine(_mousePen, new Point(Math.Max(0, selectionRect.Left), selectionRect.Top), new Point(Math.Min(selectionRect.Right, _accessesAreaSize.Width), selectionRect.Top));
			}

			if (selectionRect.Bottom >= 0 &&
				selectionRect.Bottom <= _accessesAreaSize.Height && selectionRect.Left <= _accessesAreaSize.Width && selectionRect.Right >= 0)
			{
				dc.DrawLine(_mousePen, new Point(Math.Max(0, selectionRect.Left), selectionRect.Bottom), new Point(Math.Min(selectionRect.Right, _accessesAreaSize.Width), selectionRect.Bottom));
			}
		}

		/// <summary>
		/// Draws horizontal grid lines at every cell boundary down to the area height. With an
		/// offset the first line sits at the offset: cell 25 and offset 10 give 25 - (25 - 10) =
		/// 10, then 35, 60 and so on.
		/// </summary>
		private void DrawAccessesLines(DrawingContext drawingContext)
		{
			double lineY = _accessesSize;

			if (_drawVerticalOffset != 0)
			{
				lineY = lineY - (_accessesSize - _drawVerticalOffset);
			}

			while (lineY <= _accessesAreaSize.Height)
			{
				drawingContext.DrawLine(_selectionPen, new Point(0, lineY), new Point(_accessesAreaSize.Width, lineY));
				lineY = lineY + _accessesSize;
			}
		}

		/// <summary>
		/// Vertical counterpart of DrawAccessesLines; the first line lands at the horizontal offset
		/// when one is set.
		/// </summary>
		private void DrawAccessesColumns(DrawingContext drawingContext)
		{
			double lineX = _accessesSize;

			if (_drawHorizontalOffset != 0)
			{
				lineX = lineX - (_accessesSize - _drawHorizontalOffset);
			}

			while (lineX <= _accessesAreaSize.Width)
			{
				drawingContext.DrawLine(_selectionPen, new Point(lineX, 0), new Point(lineX, _accessesAreaSize.Height));
				lineX = lineX + _accessesSize;
			}
		}

		/// <summary>
		/// Walks the matrix column by column: the first index of _accesses is the column and the
		/// second the row. With an offset, drawing starts one cell before zero so the extra leading
		/// cell fetched by UpdateAccessesMatrix shows its trailing part. Example: cell 25, offset
		/// 10 gives xPos -15.
		/// </summary>
		private void DrawAccessesElements(DrawingContext drawingContext)
		{
			int accessIndexI = 0;
			int accessIndexJ = 0;
			int accessSizeI = _accesses.GetLength(0);
			int accessSizeJ = _accesses.GetLength(1);
			
			double xPos = 0;

			if (_drawHorizontalOffset != 0)
			{
				xPos = xPos - (_accessesSize - _drawHorizontalOffset);
			}

			double yPosInitial = 0;

			if (_drawVerticalOffset != 0)
			{
				yPosInitial = yPosInitial - (_accessesSize - _drawVerticalOffset);
			}

			double yPos = yPosInitial;

			// Draw all the accesses in the matrix
			while (xPos < _accessesAreaSize.Width && accessIndexI < accessSizeI)
			{
				while (yPos < _accessesAreaSize.Height && accessIndexJ < accessSizeJ)
				{
					AccessTypes accessType = _accesses[accessIndexI, accessIndexJ];

					if (!accessType.IsEmpty())
					{
						DrawAccess(drawingContext, accessType, xPos, yPos);
					}

					yPos = yPos + _accessesSize;
					accessIndexJ++;
				}

				yPos = yPosInitial;
				accessIndexJ = 0;
				xPos = xPos + _accessesSize;
				accessIndexI++;
			}
		}

		private void DrawAccess(DrawingContext dc, AccessTypes item, double locX, double locY)
		{
			// brush and linesPen hold side A and side B of the access.
			AccessType brush = item.A;
			AccessType linesPen = item.B;

			// Don't draw any V
			if (item.IsEmpty())
				return;

			Rect access;

			// Draw single accesses
			bool isSingle = item.IsSingle();

			if (isSingle)
			{
				access = GetAccessRect(locX, locY);

				// Clips to the area; Rect.Intersect turns the rect into Rect.Empty when there is
				// no overlap.
				access.Intersect(new Rect(0, 0, _accessesAreaSize.Width, _accessesAreaSize.Height));

				switch (brush)
				{
					case AccessType.OFF:
					case AccessType.OFF_OFF:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						break;
					
					case AccessType.ON:
					case AccessType.ON_ON:
						dc.DrawRectangle(_accessBorder, _accessBorderPen, access);
						break;
					
					case AccessType.Disabled:
						dc.DrawRectangle(_offBrush, _accessBorderPen, access);
						break;
					
					case AccessType.OFF_ON:
						dc.DrawRectangle(_onBrush, _accessBorderPen, access);
						break;
					
					case AccessType.ON_OFF:
						dc.DrawRectangle(_lightCKeyAccessBrush, _accessBorderPen, access);
						break;

					case AccessType.Plus:
					case AccessType.OFF_Plus:
					case AccessType.ON_Plus:
					case AccessType.Plus_OFF:
					case AccessType.Plus_ON:
					case AccessType.Plus_Plus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						DrawPlus(dc, access);
						break;
					
					case AccessType.Minus:
					case AccessType.OFF_Minus:
					case AccessType.ON_Minus:
					case AccessType.Minus_OFF:
					case AccessType.Minus_ON:
					case AccessType.Minus_Minus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						DrawMinus(dc, access);
						break;
					
					case AccessType.Minus_Plus:
					case AccessType.Plus_Minus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						DrawMinusPlus(dc, access, isSingle);
						break;

					case AccessType.MasterCKeyON:
						dc.DrawRectangle(_medCKeyAccessBrush, _accessBorderPen, access);
						break;
					
					case AccessType.SubMasterCKeyON:
						dc.DrawRectangle(_strongCKeyBrush, _accessBorderPen, access);
						break;
					
					case AccessType.NormalCKeyON:
						dc.DrawRectangle(_normalCKeyBrush, _accessBorderPen, access);
						break;

					// When side A is None, side B is drawn with the same mapping as side A.
					case AccessType.None:
						switch (linesPen)
						{
							case AccessType.OFF:
							case AccessType.OFF_OFF:
								dc.DrawRectangle(_accessColor, _accessBorderPen, access);
								break;
							
							case AccessType.ON:
							case AccessType.ON_ON:
								dc.DrawRectangle(_accessBorder, _accessBorderPen, access);
								break;
							
							case AccessType.Disabled:
								dc.DrawRectangle(_offBrush, _accessBorderPen, access);
								break;
							
							case AccessType.OFF_ON:
								dc.DrawRectangle(_onBrush, _accessBorderPen, access);
								break;
							
							case AccessType.ON_OFF:
								dc.DrawRectangle(_lightCKeyAccessBrush, _accessBorderPen, access);
								break;

							case AccessType.Plus:
							case AccessType.OFF_Plus:
							case AccessType.ON_Plus:
							case AccessType.Plus_OFF:
							case AccessType.Plus_ON:
							case AccessType.Plus_Plus:
								dc.DrawRectangle(_accessColor, _accessBorderPen, access);
								DrawPlus(dc, access);
								break;
							
							case AccessType.Minus:
							case AccessType.OFF_Minus:
							case AccessType.ON_Minus:
							case AccessType.Minus_OFF:
							case AccessType.Minus_ON:
							case AccessType.Minus_Minus:
								dc.DrawRectangle(_accessColor, _accessBorderPen, access);
								DrawMinus(dc, access);
								break;
							
							case AccessType.Minus_Plus:
							case AccessType.Plus_Minus:
								dc.DrawRectangle(_accessColor, _accessBorderPen, access);
								DrawMinusPlus(dc, access, isSingle);
								break;

							case AccessType.MasterCKeyON:
								dc.DrawRectangle(_medCKeyAccessBrush, _accessBorderPen, access);
								break;
							
							case AccessType.SubMasterCKeyON:
								dc.DrawRectangle(_strongCKeyBrush, _accessBorderPen, access);
								break;
							
							case AccessType.NormalCKeyON:
								dc.DrawRectangle(_normalCKeyBrush, _accessBorderPen, access);
								break;
						}

						break;
				}

				return;
			}

			// Side 1 draws A in the left half and side 2 draws B in the right half.
			AccessType currentBrush = AccessType.None;

			// Draw double access by sides
			for (int side = 1; side <= 2; side++)
			{
				if (side == 1)
				{
					currentBrush = brush;
					access = GetLeftAccessRect(locX, locY);
				}
				else
				{
					currentBrush = linesPen;
					access = GetRightAccessRect(locX, locY);
				}

				access.Intersect(new Rect(0, 0, _accessesAreaSize.Width, _accessesAreaSize.Height));
				
				switch (currentBrush)
				{
					case AccessType.OFF:
					case AccessType.OFF_OFF:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						break;
					
					case AccessType.ON:
					case AccessType.ON_ON:
						dc.DrawRectangle(_accessBorder, _accessBorderPen, access);

						// Fill the gap of other access type
						if (side != 2 )
							break;
						
						if (!(brush == AccessType.ON || brush == AccessType.OFF_ON || brush == AccessType.ON_ON))
							break;

						dc.DrawLine(_insertionPen, new Point(access.Left, access.Top), new Point(access.Left, access.Bottom));

						break;
					
					case AccessType.Disabled:
						dc.DrawRectangle(_offBrush, _accessBorderPen, access);

						if (side != 2)
							break;

						// Two Disabled halves get a black divider on the shared edge.
						if (brush != AccessType.Disabled)
							break;

						dc.DrawLine(_accessBorderPen, new Point(access.Left, access.Top), new Point(access.Left, access.Bottom));
						break;
					
					case AccessType.OFF_ON:
						dc.DrawRectangle(_onBrush, _accessBorderPen, access);
						break;
					
					case AccessType.ON_OFF:
						dc.DrawRectangle(_lightCKeyAccessBrush, _accessBorderPen, access);
						break;

					case AccessType.Plus:
					case AccessType.OFF_Plus:
					case AccessType.ON_Plus:
					case AccessType.Plus_OFF:
					case AccessType.Plus_ON:
					case AccessType.Plus_Plus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						// Halves use DrawPlusInverse, whose vertical stroke is inset 30% instead
						// of 20%, giving a shorter stroke in the narrower half.
						DrawPlusInverse(dc, access);
						break;
					
					case AccessType.Minus:
					case AccessType.OFF_Minus:
					case AccessType.ON_Minus:
					case AccessType.Minus_OFF:
					case AccessType.Minus_ON:
					case AccessType.Minus_Minus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						DrawMinus(dc, access);
						break;
					
					case AccessType.Minus_Plus:
					case AccessType.Plus_Minus:
						dc.DrawRectangle(_accessColor, _accessBorderPen, access);
						DrawMinusPlusInverse(dc, access, isSingle);
						break;

					case AccessType.MasterCKeyON:
						dc.DrawRectangle(_medCKeyAccessBrush, _accessBorderPen, access);
						break;
					
					case AccessType.SubMasterCKeyON:
						dc.DrawRectangle(_strongCKeyBrush, _accessBorderPen, access);
						break;
					
					case AccessType.NormalCKeyON:
						dc.DrawRectangle(_normalCKeyBrush, _accessBorderPen, access);
					
						// Two NormalCKeyON halves are joined with the same white divider as the ON
						// case.
						if (side == 2 && brush == AccessType.NormalCKeyON)
						{
							dc.DrawLine(_insertionPen, new Point(access.Left, access.Top), new Point(access.Left, access.Bottom));
						}

						break;
				}
			}
		}

		/// <summary>
		/// Horizontal stroke through the middle, inset 20% of the width at each end. Example: a
		/// 13-wide rect at x 6 gives a line from 8.6 to 16.4.
		/// </summary>
		private void DrawMinus(DrawingContext dc, Rect access)
		{
			double midPoint = access.Top + access.Height/2;
			double thirdStart = access.Left + access.Width*0.2;
			double thirdEnd = access.Right - access.Width*0.2;
			
			dc.DrawLine(_accessBorderPen, new Point(thirdStart, midPoint), new Point(thirdEnd, midPoint));
		}

		/// <summary>
		/// Same horizontal stroke as DrawMinus plus a vertical stroke inset 20% of the height.
		/// </summary>
		private void DrawPlus(DrawingContext dc, Rect access)
		{
			double midPoint = access.Top + access.Height/2;
			double thirdStart = access.Left + access.Width*0.2;
			double thirdEnd = access.Right - access.Width*0.2;
			
			dc.DrawLine(_accessBorderPen, new Point(thirdStart, midPoint), new Point(thirdEnd, midPoint));

			double mid = access.Left + access.Width/2;
			double topThirdStart = access.Top + access.Height*0.2;
			double topThirdEnd = access.Bottom - access.Height*0.2;

			dc.DrawLine(_accessBorderPen, new Point(mid, topThirdStart), new Point(mid, topThirdEnd));
		}

		/// <summary>
		/// Like DrawPlus, but the vertical stroke is inset 30% of the height.
		/// </summary>
		private void DrawPlusInverse(DrawingContext dc, Rect access)
		{
			double midPoint = access.Top + access.Height/2;
			double thirdStart = access.Left + access.Width*0.2;
			double thirdEnd = access.Right - access.Width*0.2;
			
			dc.DrawLine(_accessBorderPen, new Point(thirdStart, midPoint), new Point(thirdEnd, midPoint));

			double mid = access.Left + access.Width/2;
			double topThirdStart = access.Top + access.Height*0.3;
			double topThirdEnd = access.Bottom - access.Height*0.3;

			dc.DrawLine(_accessBorderPen, new Point(mid, topThirdStart), new Point(mid, topThirdEnd));
		}

		/// <summary>
		/// Draws the icon with per-size pixel offsets for cell sizes 20, 25, 30, 35 and 40; any
		/// other size draws nothing. Double halves shift further left than single cells. A rect
		/// clipped to the top edge (Y == 0) shifts by the vertical offset instead of the fixed
		/// value: at size 25 with offset 4, 11 - (4 - 11) = 18 pixels up.
		/// </summary>
		private void DrawMinusPlus(DrawingContext dc, Rect access, bool isSingle)
		{
			if (_accessIcon == null) return;
			
			int offset = 0;

			switch (_accessesSize)
			{
				case 20:
					if(access.Y == 0)
					{
						offset = 8 - (Convert.ToInt32(_drawVerticalOffset) - 8);
					}
					else
					{
						offset = 3;
					}

					if (isSingle)
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 1, access.Y - offset));
					}
					else
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 4, access.Y - offset));
					}

					return;
				
				case 25:
					if (access.Y == 0)
					{
						offset = 11 - (Convert.ToInt32(_drawVerticalOffset) - 11);
					}
					else
					{
						offset = 3;
					}

					if (isSingle)
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 2, access.Y - offset));
					}
					else
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 6, access.Y - offset));
					}

					return;

				case 30:
					if (access.Y == 0)
					{
						offset = 13 - (Convert.ToInt32(_drawVerticalOffset) - 13);
					}
					else
					{
						offset = 3;
					}

					if (isSingle)
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 3, access.Y - offset));
					}
					else
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 7, access.Y - offset));
					}

					return;

				case 35:
					if (access.Y == 0)
					{
						offset = 16 - (Convert.ToInt32(_drawVerticalOffset) - 16);
					}
					else
					{
						offset = 4;
					}

					if (isSingle)
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 5, access.Y - offset));
					}
					else
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 10, access.Y - offset));
					}

					return;

				case 40:
					if (access.Y == 0)
					{
						offset = 18 - (Convert.ToInt32(_drawVerticalOffset) - 18);
					}
					else
					{
						offset = 4;
					}

					if (isSingle)
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 5, access.Y - offset));
					}
					else
					{
						dc.DrawImage(_accessIcon, GetAccessIconRect(access.X - 11, access.Y - offset));
					}

					return;
			}
		}

		private void DrawMinusPlusInverse(DrawingContext dc, Rect access, bool isSingle)
		{
			// Halves use the same icon placement; isSingle selects the larger left shift.
			DrawMinusPlus(dc, access, isSingle);
		}

		/// <summary>
		/// Cell inset by the border on every side. Example: cell 25 and border 6 give a 13 by 13
		/// rect at (x + 6, y + 6). A border over half the cell makes the width negative, and the
		/// Rect constructor throws.
		/// </summary>
		private Rect GetAccessRect(double locX, double locY)
		{
			return new Rect(locX + _accessBorderWidth, locY + _accessBorderWidth, _accessesSize - (_accessBorderWidth * 2), _accessesSize - (_accessBorderWidth * 2));
		}

		/// <summary>
		/// Same inset as GetAccessRect but 4 pixels smaller on each side length, for the icon.
		/// </summary>
		private Rect GetAccessIconRect(double locX, double locY)
		{
			return new Rect(locX + _accessBorderWidth, locY + _accessBorderWidth, _accessesSize - 4 - (_accessBorderWidth * 2), _accessesSize - 4 -  (_accessBorderWidth * 2));
		}

		private Rect GetSeparationRect(double locX, double locY)
		{
			return new Rect(locX + _accessesSideSize - _accessSeparationWidth, locY + _accessBorderWidth, _accessSeparationWidth, _accessesSize - (_accessBorderWidth*2));
		}

		/// <summary>
		/// Left half runs from the border inset to the midpoint. With cell 25, border 6 and half 12
		/// it covers x + 6 to x + 12.
		/// </summary>
		private Rect GetLeftAccessRect(double locX, double locY)
		{
			return new Rect(locX + _accessBorderWidth, locY + _accessBorderWidth, _accessesSideSize - _accessBorderWidth, _accessesSize - (_accessBorderWidth*2));
		}

		/// <summary>
		/// Right half starts at the midpoint. With the same numbers it covers x + 12 to x + 18,
		/// while the single-cell rect ends at x + 19.
		/// </summary>
		private Rect GetRightAccessRect(double locX, double locY)
		{
			return new Rect(locX + _accessesSideSize, locY + _accessBorderWidth, _accessesSideSize - _accessBorderWidth, _accessesSize - (_accessBorderWidth*2));
		}

		/// <summary>
		/// Computes the visible 1-based column and row range and asks the lockchart for that slice.
		/// Example: area 600 by 250 with cell 25 gives 24 columns and 10 rows; first column 5 then
		/// gives last column 28, capped at the count. A positive offset extends the start one back.
		/// Invalid ranges keep the previous matrix.
		/// </summary>
		private void UpdateAccessesMatrix()
		{
			// Ceiling counts a partly visible cell as a full one.
			int columnsPerAreaWidth = (int)Math.Ceiling(_accessesAreaSize.Width/_accessesSize);
			int linesPerAreaHeight = (int)Math.Ceiling(_accessesAreaSize.Height/_accessesSize);

			if (columnsPerAreaWidth <= 0 || linesPerAreaHeight <= 0)
				return;
			
			columnsPerAreaWidth = Math.Min(columnsPerAreaWidth, _columnsCount);
			linesPerAreaHeight = Math.Min(linesPerAreaHeight, _linesCount);
			
			int lastColumn = Math.Min(_firstColumn + columnsPerAreaWidth - 1, _columnsCount);
			int lastRow = Math.Min(_firstRow + linesPerAreaHeight - 1, _linesCount);

			int firstColumn = _firstColumn;
			int firstRow = _firstRow;

			if (_drawHorizontalOffset > 0)
			{
				firstColumn -= 1;
			}

			if (_drawVerticalOffset > 0)
			{
				firstRow -= 1;
			}

			// Check for invalid lockchart initialization
			if (firstColumn > lastColumn)
				return;
			
			if (firstRow > lastRow)
				return;
			
			if (firstRow <= 0)
				return;
			
			if (firstColumn <= 0)
				return;

			// DrawAccessesElements reads the result with the first index as column and places
			// index 0 at the first drawn position.
			_accesses = _lockchart.AskForAccesses(firstColumn, firstRow, lastColumn, lastRow);
		}

		/// <summary>
		/// Check if the given CKey has necessary access to the cylinder in the given side
		/// </summary>
		/// <param name="authenticatedCKey"></param>
		/// <param name="verticalCylinderListItemAdapter"></param>
		/// <param name="lockchartAccessSide"></param>
		/// <returns></returns>
		private bool CKeyHasCylinderAccess(CKey authenticatedCKey, CylinderListItemAdapter verticalCylinderListItemAdapter, LockchartAccessSide lockchartAccessSide)
		{
			// In read mode CKeyOFF CylinderAccesses may be skipped
			if (ProgramContext.Current.IsReadOnlyMode || authenticatedCKey == null)
				return true;

			// Master CKeys are not supposed to have constraints
			if (authenticatedCKey.Type == Types.CKeys.CKeyType.Master)
				return true;

			// Check if the given CKey has necessary access
			if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(verticalCylinderListItemAdapter.AccessesIndex, lockchartAccessSide) == AccessType.CKeyOFF)
				return false;

			// Any value other than CKeyOFF on that side counts as access.
			return true;
		}

		/// <summary>
		/// Get the side of access in lockchart of the given cylinder
		/// </summary>
		/// <param name="verticalCylinderListItemAdapter"></param>
		/// <returns></returns>
		private LockchartAccessSide CylinderTypeAccess(CylinderListItemAdapter verticalCylinderListItemAdapter)
		{
			// Cylinder types map to sides A, B or Both. Any other type gives None, which matches
			// no check in DrawAccessBackGround, so such cylinders never get the inaccessible tint.
			switch (verticalCylinderListItemAdapter.Type)
			{
				case CylinderListItemTypeType.EM:
				case CylinderListItemTypeType.E_:
					return LockchartAccessSide.A;

				case CylinderListItemTypeType.ME:
				case CylinderListItemTypeType._E:
					return LockchartAccessSide.B;

				case CylinderListItemTypeType.MM:
				case CylinderListItemTypeType.EE:
					return LockchartAccessSide.Both;

				default:
					return LockchartAccessSide.None;
			}
		}
		#endregion Private Methods


		#region Events

		/// <summary>
		/// The region size is reread here so it stays current even when RefreshAccessesArea returns
		/// early for missing item lists.
		/// </summary>
		private void OnSizeChanged(object sender, SizeChangedEventArgs e)
		{
			_accessesRegionSize = _lockchart.GetAccessesRegionSize();

			RefreshAccessesArea();
		}

		#endregion Events

	}
}
