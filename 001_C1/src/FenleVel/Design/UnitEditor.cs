using System;
using System.ComponentModel;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Text box that holds an absolute Unit; the visible text is always rewritten from Value, so
	/// invalid input never survives validation.
	/// </summary>
	internal class UnitEditor : System.Windows.Forms.TextBox
	{
		Unit _value;
		EventHandler _valueChanged;

		public UnitEditor()
		{
			this.Value = Unit.Empty;
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			// parse user input
			string s = base.Text.Replace(" ", "");
			double result = 0;
			UnitTypeEnum unitType = UnitTypeEnum.Default;
			// Spaces are stripped first, so "10 mm" and "10mm" parse alike; on failure the text
			// reverts to the last accepted value.
			if(!LengthBase.ParseLengthAbs(s, false, ref result, ref unitType))
			{
				// if parsing fails, restore previous value
				base.Text = _value.ToString();
			}
			else
			{
				// if ok, create new unit (preserve previous unit type, if it was not specified by user)
				if (unitType == UnitTypeEnum.Default)
					unitType = this.Value.Units;
				// A bare number keeps the current unit type, so typing 5 while the value is in
				// inches gives 5 inches.
				this.Value = new Unit(result, unitType);
			}

			base.OnValidating(e);
		}

		/// <summary>
		/// Raises <see cref="ValueChanged"/> event.
		/// </summary>
		protected virtual void OnValueChanged()
		{
			if(_valueChanged != null)
				_valueChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Text and TextChanged are hidden so callers work through Value and ValueChanged;
		/// base.Text is used internally to show the value.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public string Text
		{
			get { return null; }
			set { }
		}
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler TextChanged
		{
			add { }
			remove { }
		}

		/// <summary>
		/// Gets or sets current value.
		/// </summary>
		public Unit Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Assigning an equal value is a no-op, so ValueChanged fires only on real changes.
				if(_value == value)
					return;
				// Only absolute units are accepted; a relative unit throws ArgumentException
				// before any state changes.
				if(!value.IsAbs)
					throw new ArgumentException();

				_value = value;
				base.Text = _value.ToString();
				OnValueChanged();
			}
		}

		/// <summary>
		/// Raises when <see cref="Value"/> is changed.
		/// </summary>
		public event EventHandler ValueChanged
		{
			add { _valueChanged += value; }
			remove { _valueChanged -= value; }
		}
	}
}
