/*
 * Lays out and draws a stacked RSS Expanded symbol: the element widths in gh are cut into portions
 * of 21 entries, each 49 modules wide, and spread over RowCount rows. GetElementCount settles the
 * row count and the row width in modules, and both the auto module size and the reported size are
 * built from it. It returns 0 to hand composite symbols with one row or at most two portions back
 * to the base code. OnCalculateSize also fixes MinHeight, the height of each row, which OnRender
 * reads, so sizing must run before drawing.
 */
using System.Windows.Forms;
using C1.Win.Interop;

namespace C1.BarCode
{
	internal class InnerRSSExpandedStacked : InnerRSSExpanded
	{
		/// <summary>
		/// Requested number of rows; GetElementCount lowers it in place so that no row is left
		/// empty.
		/// </summary>
		public int RowCount = 2;

		/// <summary>
		/// Returns the width of one row in modules (49 per portion plus 4), or 0 when the base
		/// layout applies. For example 5 portions on 4 rows give 2 per row; 2*4-5=3 leaves a whole
		/// row empty, so RowCount drops to 3 and the result is 2*49+4=102.
		/// </summary>
		private double GetElementCount()
		{
			int digitsOnRow = 21;
			int portionCount = gh.Length / digitsOnRow;

			if (GS1CompositeType == GS1CompositeType.None && RowCount > portionCount)
				RowCount = portionCount;

			// Ceiling division: the last row takes the remainder.
			int elementsPerRow = portionCount / RowCount;
			elementsPerRow += (portionCount % RowCount == 0) ? 0 : 1;

			if (GS1CompositeType == GS1CompositeType.None)
				while (elementsPerRow * RowCount - portionCount >= elementsPerRow)
					RowCount--;

			if (GS1CompositeType != GS1CompositeType.None)
			{
				if (RowCount == 1 || portionCount <= 2)
					return 0;

				// Composite rows hold at least two portions; the clamp and the empty-row loop then
				// run again against that width.
				elementsPerRow = (elementsPerRow > 2 ? elementsPerRow : 2);

				if (RowCount > portionCount)
					RowCount = portionCount;
				while (elementsPerRow * RowCount - portionCount >= elementsPerRow)
					RowCount--;
			}

			return elementsPerRow * 49 + 4;
		}
		
		/// <summary>
		/// Picks the module size that fits ClipSize in both width and height, but never below 250
		/// units after DPI conversion.
		/// </summary>
		protected override void CalculateAutoModuleSize()
		{
			double totalElementCount = GetElementCount();

			if (totalElementCount == 0)
			{
				base.CalculateAutoModuleSize();
				return;
			}

			InnerModuleSize = 250;

			if (DpiX != -1)
				ConvertModuleSize();

			double newModuleSize;
			double width = ClipSize.Width;
			if (width < 0) width = 0;
			double height = ClipSize.Height;
			if (height < 0) height = 0;

			if (ClipSize.Width == -1)
				newModuleSize = InnerModuleSize;
			else
			{
				// The *10 and /10 cancel: this is width over module count, e.g. 3060 over 102
				// gives 30.
				newModuleSize = width * 10 / totalElementCount / 10;
			}

			if (ClipSize.Height != -1)
			{
				// Each row is 10 modules high with 3 modules between rows, so 3 rows need
				// 3*10+2*3=36 modules.
				double height2 = height * 10 / ((RowCount - 1) * 3 + 0 + 10 * RowCount) / 10;
				if (height2 < newModuleSize)
					newModuleSize = height2;
			}

			if (newModuleSize < InnerModuleSize)
			{
				newModuleSize = InnerModuleSize;
			}

			InnerModuleSize = newModuleSize;
		}

		protected override Win.Interop.Size OnCalculateSize()
		{
			int type = (GS1CompositeType == GS1CompositeType.None ? 0 : 1);

			// Also settles RowCount, which the height below and OnRender use.
			double candidateCount = GetElementCount();

			if (candidateCount == 0)
				return base.OnCalculateSize();

			m_DataWidth = candidateCount * InnerModuleSize;
			double renderWidth = m_DataWidth;
			m_yModule = InnerModuleSize;
			// Scales the vertical module by DpiY/DpiX so rows keep their height when pixels are
			// not square.
			if (DpiX != -1)
				m_yModule = m_yModule * DpiY / DpiX;

			if (m_yModule < 1) m_yModule = 1;
            
			double minHeight2 = m_yModule * 34;
            double minHeight3 = m_yModule * (GS1CompositeType == GS1CompositeType.None ? 10 : 34);

            // -1 means unset: rows default to 34 modules and are never lower than 10 modules, or
            // 34 for composite symbols.
            if (MinHeight == -1)
                MinHeight = minHeight2;
            if (MinHeight < minHeight3)
                MinHeight = minHeight3;

			// Rows plus 3 modules between each pair, plus one module for composite; e.g. 3 rows,
			// MinHeight 68, m_yModule 2, no composite: 204+12=216.
			double renderHeight = MinHeight * RowCount + (RowCount - 1) * 3 * m_yModule + m_yModule * type;

			return new C1.Win.Interop.Size((int)renderWidth, (int)renderHeight);
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			double x = 0.0;
			double y = 0.0;

			int digitsOnRow = 21;
			int portionCount = gh.Length / digitsOnRow;
			// Uses RowCount as left by GetElementCount; it is not reduced again here.
			int elementsPerRow = portionCount / RowCount;
			elementsPerRow += (portionCount % RowCount == 0) ? 0 : 1;

			// Composite symbols shift every row down by one bar ratio, the space used by the
			// separator drawn above the first row.
			double dxL = (GS1CompositeType == GS1CompositeType.None ? 0 : CalcBarRatio(InnerModuleSize));

			if (GS1CompositeType != GS1CompositeType.None)
			{
				if (RowCount == 1 || portionCount <= 2)
				{
					base.OnRender(dc, fillColor);
					return;
				}
				else
					elementsPerRow = (elementsPerRow > 2 ? elementsPerRow : 2);
			}

            // True when the next element is a bar; it is not reset per row, so the bar/space
            // alternation carries across rows.
            bool color0 = false;

            for (int row = 0; row < RowCount; row++)
            {
                // All rows but the last are full; the last gets what is left.
                int elementOnRow = (row + 1 < RowCount ? elementsPerRow : portionCount - row * elementsPerRow);
                // Odd rows with an even portion count are drawn right to left: the step is
                // negative and xC starts at the row's right edge.
                bool reversedRow = (row % 2 == 1 && elementOnRow % 2 == 0);

                int start_index = row * digitsOnRow * elementsPerRow;
                int finish_index = start_index + elementOnRow * digitsOnRow;

                double mXd = (reversedRow ? -InnerModuleSize : InnerModuleSize);
                double xC = (reversedRow ? (elementOnRow * 49 + 4) * InnerModuleSize : 0);

                // Solid separator fills are clamped to these bounds.
                double leftGuard = InnerModuleSize * 4;
                double rightGuard = InnerModuleSize * (elementOnRow * 49);

                //Renderling left guard
                if (color0) DrawBar(dc, fillColor, x + xC, y + dxL, x + xC + CalcBarRatio(mXd), y + MinHeight + dxL);
                // The left guard is two one-module elements; with color0 false the first is a
                // space.
                color0 = !color0;
                xC += mXd;

                if (color0) DrawBar(dc, fillColor, x + xC, y + dxL, x + xC + CalcBarRatio(mXd), y + MinHeight + dxL);
                color0 = !color0;
                xC += mXd;

                //Renderling data
                while (start_index < finish_index)
                {
                    // Each gh entry is an element width in modules.
                    int value = gh[start_index];

                    if (color0)
                        DrawBar(dc, fillColor, x + xC, y + dxL, x + xC + CalcBarRatio(mXd * value), y + MinHeight + dxL);
                    else
                    {
                        int digitCount = start_index % digitsOnRow;
                        double xl = 0.0;
                        double xr = 0.0;

                        // For entries 8 to 12 of each portion the separator is single modules
                        // every other module rather than a solid fill.
                        if (digitCount >= 8 && digitCount < 13)
                        {
                            //Renderling middle guard
                            double f = xC;
                            for (int i = 0; i < value; i += 2)
                            {
                                if (row + 1 < RowCount)
                                {
                                    DrawBar(dc, fillColor, x + f, y + MinHeight + dxL, x + f + mXd, y + MinHeight + m_yModule + dxL);
                                    if (GS1CompositeType != GS1CompositeType.None)
                                        DrawBar(dc, fillColor, x + f, y + dxL - CalcBarRatio(InnerModuleSize), x + f + mXd, y + dxL);
                                }
                                if (row > 0)
                                    DrawBar(dc, fillColor, x + f, y - m_yModule + dxL, x + f + mXd, y + dxL);

                                f += 2 * mXd;
                            }
                        }
                        else
                        {
                            // Other spaces get a solid separator spanning the space, swapped so xl
                            // is less than xr on reversed rows.
                            xl = xC;
                            xr = xC + mXd * value;

                            if (xr < xl)
                            {
                                double temp = xl;
                                xl = xr;
                                xr = temp;
                            }
                        }

                        // xl stays 0 after the middle-guard branch, which skips the solid fill.
                        if (xl != 0.0)
                        {
                            if (xl < leftGuard)
                                xl = leftGuard;
                            if (xr > rightGuard)
                                xr = rightGuard;

                            if (xr > xl)
                            {
                                if (row + 1 < RowCount)
                                {
                                    DrawBar(dc, fillColor, x + xl, y + MinHeight + dxL, x + xr, y + MinHeight + m_yModule + dxL);
                                    if (GS1CompositeType != GS1CompositeType.None)
                                        DrawBar(dc, fillColor, x + xl, y - CalcBarRatio(InnerModuleSize) + dxL, x + xr,
                                                y + dxL);
                                }
                                if (row > 0)
                                    DrawBar(dc, fillColor, x + xl, y - m_yModule + dxL, x + xr, y + dxL);
                            }
                        }
                    }

                    xC += mXd * value;
                    color0 = !color0;
                    start_index++;
                }

                // If the last element was a bar, leave a one-module space before the right guard
                // bar.
                if (!color0)
                    xC += mXd;

                //Render right guard
                DrawBar(dc, fillColor, x + xC, y + dxL, x + xC + CalcBarRatio(mXd), y + MinHeight + dxL);

                // Steps past the row and the separator under it.
                y += MinHeight + m_yModule;

                // Checkered line between rows: one-module bars every two modules between the
                // guards.
                if (row + 1 < RowCount)
                {
                    xC = leftGuard + InnerModuleSize;
                    while (xC < rightGuard)
                    {
                        DrawBar(dc, fillColor, x + xC, y + dxL, x + xC + InnerModuleSize, y + m_yModule + dxL);
                        xC += InnerModuleSize * 2;
                    }
                }

                // Completes the three-module gap; the next row draws its upper separator in the
                // last module.
                y += 2 * m_yModule;
            } // operation with rows
        } // OnRender
	}
}
