/*
 * Wraps an inner symbol encoder that is built only when needed, behind the public barcode
 * settings. Setters, Init and option objects (through INotify) only raise a dirty flag. The next
 * call to CalculateSize, Render, CaptionLabel or HasFnc1Support goes through InitBarCode, which
 * asks the subclass for a new inner object, copies the value and module-size settings into it and
 * encodes. The inner Render copies the size stored by the inner CalculateSize, so calling
 * CalculateSize after a change and before Render keeps the two consistent.
 */
using System;
using System.Drawing;
using C1.Win.Interop;
using Interop = C1.Win.Interop;

namespace C1.BarCode
{
	internal abstract class BarCodeBase : IBarCode, INotify
	{
		/// <summary>
		/// Empty by default, so using the barcode before Init yields zero bytes and the encode step
		/// throws NotHaveValue.
		/// </summary>
		private string m_Value = string.Empty;
		private bool m_CheckDigit = true;
		/// <summary>
		/// Starts false; the null m_BarCode alone forces the first build.
		/// </summary>
		private bool m_IsDirty;
		private bool m_IsAutoModuleSize = true;
		private InnerBarCodeBase m_BarCode;
		protected BarCodeOptionsBase m_Options;

		protected abstract InnerBarCodeBase OnCreateBarCode();

		public string CaptionLabel
		{
			get { InitBarCode(); return m_BarCode.Label; }
		}

		public bool HasFnc1Support
		{
			get { InitBarCode(); return m_BarCode.HasFnc1Support; }
		}

		public BarCodeOptionsBase Options
		{
			get { return m_Options; }
		}

		private GS1CompositeType m_GS1CompositeType = GS1CompositeType.None;
		public GS1CompositeType GS1CompositeType
		{
			get { return m_GS1CompositeType; }
			set
			{
				if (m_GS1CompositeType == value)
				{
					return;
				}
				m_GS1CompositeType = value;
				this.NotifyChangeValue(this);
			}
		}

		public bool IsAutoModuleSize
		{
			get { return m_IsAutoModuleSize; }
			set
			{
				if (m_IsAutoModuleSize == value)
				{
					return;
				}
				m_IsAutoModuleSize = value;
				this.NotifyChangeValue(this);
			}
		}
		private double m_FixedModuleSize = 0.0;
		public double FixedModuleSize
		{
			get { return m_FixedModuleSize; }
			set
			{
				// Math.Abs(diff) < double.Epsilon holds only for an exact match, so any other
				// value marks the symbol dirty.
				if (Math.Abs(m_FixedModuleSize - value) < double.Epsilon )
				{
					return;
				}
				m_FixedModuleSize = value;
				this.NotifyChangeValue(this);
			}
		}

		public void Init(string value, bool checkDigit)
		{
			// Skips the dirty flag when neither argument changed, so repeated Init calls with the
			// same data do not force a rebuild.
			if (m_Value == value && m_CheckDigit == checkDigit)
			{
				return;
			}
			m_Value = value;
			m_CheckDigit = checkDigit;
			this.NotifyChangeValue(this);
		}

		public void Render(IDrawingDevice dc, Color fillColor, Interop.Point location)
		{
			this.InitBarCode();
			m_BarCode.Render(dc, fillColor, new Interop.Point(location.X, location.Y));
		}

		#region SizeCalc
		public Interop.Size CalculateSize(Interop.Size desiredSize)
		{
			this.InitBarCode();

			m_BarCode.ClipSize = desiredSize.IsEmpty ? new Interop.Size(0, 0) : desiredSize;
			Interop.Size size = m_BarCode.CalculateSize();
			if (size.Width == 0)
			{
				size.Width = desiredSize.Width;
			}

			// Returns the computed size unless it matches desiredSize within 0.005 in both
			// dimensions. Example: desired 100x50 and computed 100.003x50 give 100x50, while
			// computed 120x50 gives 120x50. Computed 0x50 first has its width replaced by 100, so
			// it also gives 100x50.
			if (desiredSize.IsEmpty || Math.Abs(desiredSize.Width - size.Width) > 0.005 || Math.Abs(desiredSize.Height - size.Height) > 0.005)
			{
				return size;
			}

			return desiredSize;
		}

		#endregion

		#region INotify impl
		/// <summary>
		/// Option objects call this through the listener set by SetNotify, so option edits trigger
		/// a rebuild the same way property setters do.
		/// </summary>
		void INotify.ChangeValue(object sender)
		{
			this.NotifyChangeValue(this);
		}

		private void NotifyChangeValue(object sender)
		{
			// Only raises the flag; the rebuild waits for the next call that needs the inner
			// symbol.
			m_IsDirty = true;
		}
		#endregion

		/// <summary>
		/// Rebuilds from scratch rather than patching the old symbol; the dirty flag is cleared
		/// only once the new symbol has encoded, so an exception still leaves a fresh attempt for
		/// the next call.
		/// </summary>
		private void InitBarCode()
		{
			if (m_BarCode != null && !m_IsDirty)
			{
				return;
			}

			// Needed on the first build as well. If ConvertCode throws, m_BarCode already holds
			// the half-built object, and without the flag the next call would reuse it.
			m_IsDirty = true;
			m_BarCode = this.OnCreateBarCode();
			m_BarCode.IsAutoModuleSize = this.IsAutoModuleSize;
			m_BarCode.FixedMoudleSize = this.FixedModuleSize;
			// Value is assigned after creation because its setter turns the string into bytes with
			// the Encoding that OnCreateBarCode has already set.
			m_BarCode.Value = m_Value;
			m_BarCode.CheckDigit = m_CheckDigit;

			m_BarCode.ConvertCode();
			m_IsDirty = false;
		}
	}
}
