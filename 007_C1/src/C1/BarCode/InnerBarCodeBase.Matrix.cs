using System;
using C1.Win.Interop;

namespace C1.BarCode
{
	/// <summary>
	/// Shared layout of symbols built from a grid of square modules (matrix and stacked codes):
	/// the encoder fills m_Modules, rows may be several modules high.
	/// </summary>
	internal abstract partial class InnerBarCodeBase
	{
		/// <summary>Dark modules by [row, column].</summary>
		protected bool[,] m_Modules;
		/// <summary>Height of one grid row in modules.</summary>
		protected double m_RowHeight = 1;

		/// <summary>
		/// Fits whole-pixel modules into the clip size; at least one pixel, or the clip width
		/// alone when no height is given.
		/// </summary>
		protected void CalculateGridModuleSize()
		{
			int rows = m_Modules.GetLength(0);
			int columns = m_Modules.GetLength(1);
			double module = 1;
			if (ClipSize.Width > 0)
			{
				module = ClipSize.Width / columns;
				if (ClipSize.Height > 0)
				{
					module = Math.Min(module, ClipSize.Height / (rows * m_RowHeight));
				}
				module = Math.Max(1, Math.Floor(module));
			}
			InnerModuleSize = module;
		}

		protected Size GridSize()
		{
			m_DataWidth = m_Modules.GetLength(1) * InnerModuleSize;
			m_yModule = InnerModuleSize * m_RowHeight;
			return new Size(m_DataWidth, m_Modules.GetLength(0) * m_yModule);
		}

		/// <summary>
		/// Draws each run of dark modules of a row as one bar.
		/// </summary>
		protected void RenderGrid(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			int rows = m_Modules.GetLength(0);
			int columns = m_Modules.GetLength(1);
			double module = InnerModuleSize;
			double rowHeight = module * m_RowHeight;
			for (int r = 0; r < rows; r++)
			{
				int c = 0;
				while (c < columns)
				{
					if (!m_Modules[r, c])
					{
						c++;
						continue;
					}
					int start = c;
					while (c < columns && m_Modules[r, c])
					{
						c++;
					}
					DrawBar(dc, fillColor, start * module, r * rowHeight, c * module, (r + 1) * rowHeight);
				}
			}
		}

		/// <summary>Copies a ZXing QR byte matrix (1 = dark) into m_Modules.</summary>
		protected void SetModules(ZXing.QrCode.Internal.ByteMatrix matrix)
		{
			m_Modules = new bool[matrix.Height, matrix.Width];
			for (int r = 0; r < matrix.Height; r++)
			{
				for (int c = 0; c < matrix.Width; c++)
				{
					m_Modules[r, c] = matrix[c, r] == 1;
				}
			}
		}

		/// <summary>Copies a ZXing bit matrix into m_Modules.</summary>
		protected void SetModules(ZXing.Common.BitMatrix matrix)
		{
			m_Modules = new bool[matrix.Height, matrix.Width];
			for (int r = 0; r < matrix.Height; r++)
			{
				for (int c = 0; c < matrix.Width; c++)
				{
					m_Modules[r, c] = matrix[c, r];
				}
			}
		}
	}

	/// <summary>
	/// Base of the symbols whose whole module grid is made by the encoder.
	/// </summary>
	internal abstract class InnerGridBarCode : InnerBarCodeBase
	{
		protected override void CalculateAutoModuleSize()
		{
			CalculateGridModuleSize();
		}

		protected override Size OnCalculateSize()
		{
			return GridSize();
		}

		protected override void OnRender(IDrawingDevice dc, System.Drawing.Color fillColor)
		{
			RenderGrid(dc, fillColor);
		}
	}
}
