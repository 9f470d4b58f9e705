/*
 * Describes theme background brushes as small value objects that can be encoded to a string,
 * rebuilt from one, cloned, compared and turned into a GDI+ Brush for a given rectangle. A static
 * registry maps each concrete brush type to a string alias and each alias to a factory. Encoding
 * writes the alias followed by the type's values; decoding reads the alias, creates a blank
 * instance and lets it read the remaining values. Subclasses chain EncodeValues, DecodeValues and
 * AssignFrom to their base, so each level's fields appear in a fixed order, base first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Win.Themes.Shared;
using C1.Win.Themes.Shared.Utils;

namespace C1.Win.Themes.Shared
{
    internal abstract class ThemeBrushBase : ICloneable
    {
        private delegate ThemeBrushBase CreateBrushDelegate();

        /// <summary>
        /// Both dictionaries are filled once in the static constructor and must stay in step: each
        /// alias maps back to a factory for the same type it was registered with.
        /// </summary>
        private static Dictionary<Type, string> s_TypeToAlias = new Dictionary<Type, string>();
        private static Dictionary<string, CreateBrushDelegate> s_AliasToObject = new Dictionary<string, CreateBrushDelegate>();

        static ThemeBrushBase()
        {
            Register(typeof(ThemeSolidBrush), "ThemeSolidBrush", () => { return new ThemeSolidBrush(); });
            Register(typeof(ThemeTwoColorLinearBrush), "ThemeTwoColorLinearBrush", () => { return new ThemeTwoColorLinearBrush(); });
            Register(typeof(ThemeMultiColorLinearBrush), "ThemeMultiColorLinearBrush", () => { return new ThemeMultiColorLinearBrush(); });
            Register(typeof(ThemeTwoColorRadialBrush), "ThemeTwoColorRadialBrush", () => { return new ThemeTwoColorRadialBrush(); });
            Register(typeof(ThemeMultiColorRadialBrush), "ThemeMultiColorRadialBrush", () => { return new ThemeMultiColorRadialBrush(); });
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated type or alias, so each type and each alias can be
        /// registered only once.
        /// </summary>
        private static void Register(Type brushType, string alias, CreateBrushDelegate createDelegate)
        {
            s_TypeToAlias.Add(brushType, alias);
            s_AliasToObject.Add(alias, createDelegate);
        }

        /// <summary>
        /// Creates a blank instance of the runtime type, which needs a public parameterless
        /// constructor for Activator.CreateInstance, then copies values with AssignFrom. Reference
        /// fields are shared rather than duplicated; in ThemeTwoColorLinearBrush, the clone and the
        /// original hold the same Blend object.
        /// </summary>
        public ThemeBrushBase Clone()
        {
            ThemeBrushBase clonedBrush = (ThemeBrushBase)Activator.CreateInstance(this.GetType());
            clonedBrush.AssignFrom(this);

            return clonedBrush;
        }

        /// <summary>
        /// The alias comes first so TryDecodeFromString can pick the factory before any values are
        /// read. The dictionary indexer throws KeyNotFoundException for a type that was never
        /// registered.
        /// </summary>
        public string EncodeToString()
        {
            ValuesStore store = new ValuesStore();

            store.Add(s_TypeToAlias[this.GetType()]);
            this.EncodeValues(store);

            return store.GetData();
        }

        /// <summary>
        /// Two nulls count as equal and one null as unequal; otherwise the result is the first
        /// brush's virtual Equals.
        /// </summary>
        public static bool IsBrushesEqual(ThemeBrushBase tb1, ThemeBrushBase tb2)
        {
            if (tb1 == null && tb2 == null)
            {
                return true;
            }

            if (tb1 == null && tb2 != null ||
               tb1 != null && tb2 == null)
            {
                return false;
            }

            return tb1.Equals(tb2);
        }

        protected abstract void EncodeValues(ValuesStore store);
        protected abstract bool DecodeValues(ValuesStore store);

        public abstract void AssignFrom(ThemeBrushBase source);
        /// <summary>
        /// Callers own the returned Brush and may get null, as the solid brush does for a
        /// transparent colour and the linear brush does for a zero-sized rectangle.
        /// </summary>
        public abstract Brush GetBrush(Rectangle brushRect);
        
        /// <summary>
        /// True when GetBrush's result depends on the rectangle passed in, so a brush built for one
        /// rectangle cannot simply be reused for another.
        /// </summary>
        public abstract bool DependOnRect();
        
        /// <summary>
        /// Returns false with value null when the string yields no first token, the alias is
        /// unknown, or the brush's DecodeValues rejects what follows. A partly decoded brush is
        /// discarded rather than returned.
        /// </summary>
        public static bool TryDecodeFromString(string s, out ThemeBrushBase value)
        {
            value = null;
            ValuesStore store = new ValuesStore(s);
            if (!store.Next())
            {
                return false;
            }

            CreateBrushDelegate createBrushDelegate;
            if (!s_AliasToObject.TryGetValue(store.Value, out createBrushDelegate))
            {
                return false;
            }

            ThemeBrushBase tb = createBrushDelegate();

            if (!tb.DecodeValues(store))
            {
                return false;
            }

            value = tb;

            return true;
        }


        object System.ICloneable.Clone()
        {
            return Clone();
        }
        
        protected ThemeBrushBase() { }
    }

    internal class ThemeSolidBrush : ThemeBrushBase
    {
        private static readonly Color c_DefColor = Color.Transparent;

        private Color _color = c_DefColor;        

        public ThemeSolidBrush() { }
        public ThemeSolidBrush(Color color) 
        {
            _color = color;
        }

        protected override void EncodeValues(ValuesStore store)
        {
            store.Add(Utils.Utils.ColorToString(_color));
        }

        /// <summary>
        /// Reads exactly one token as the colour; TryDecodeFromString keeps the instance only when
        /// this returns true.
        /// </summary>
        protected override bool DecodeValues(ValuesStore store)
        {
            if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out _color))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies nothing when the source is another brush type, leaving this brush's colour as it
        /// was.
        /// </summary>
        public override void AssignFrom(ThemeBrushBase source)
        {
            ThemeSolidBrush src = source as ThemeSolidBrush;
            if (src != null)
            {
                _color = src._color;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// Returns null for Empty or Transparent, so callers get nothing to paint with. Otherwise a
        /// new SolidBrush is created on each call and belongs to the caller.
        /// </summary>
        public override Brush GetBrush(Rectangle brushRect)
        {
            if (_color.IsEmpty || _color == Color.Transparent)
            {
                return null;
            }

            return new SolidBrush(this.Color);
        }

        public override bool DependOnRect()
        {
            return false;
        }

        /// <summary>
        /// Uses the same ARGB value as Equals, so brushes that compare equal always hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return _color.ToArgb();
        }

        public override bool Equals(object obj)
        {
            ThemeSolidBrush styleBrush = obj as ThemeSolidBrush;

            // Compared by ARGB, so a named colour and an equal unnamed one are treated as equal.
            return styleBrush != null &&
                   _color.ToArgb() == styleBrush._color.ToArgb();
        }
    }

    internal abstract class ThemeGradientBrush : ThemeBrushBase
    {
        public override bool DependOnRect()
        {
            return true;
        }

        protected ThemeGradientBrush() { }
    }

    internal abstract class ThemeLinearBrush : ThemeGradientBrush
    {
        /// <summary>
        /// Defaults for a blank linear brush: gamma correction on and a 0° angle, which
        /// LinearGradientBrush treats as left to right.
        /// </summary>
        private const bool c_DefGammaCorrection = true;
        private const float c_DefAngle = 0;

        private bool _gammaCorrection = c_DefGammaCorrection;        
        private float _angle = c_DefAngle;

        /// <summary>
        /// Writes gamma correction then angle; DecodeValues reads them back in the same order, and
        /// derived types append their own values after these.
        /// </summary>
        protected override void EncodeValues(ValuesStore store)
        {
            store.Add(Utils.Utils.BoolToString(this._gammaCorrection));
            // Invariant culture keeps the decimal separator stable across locales, so 22.5 is
            // written as "22.5" and never "22,5".
            store.Add(this._angle.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override bool DecodeValues(ValuesStore store)
        {
            if (!store.Next() || !Utils.Utils.TryBoolFromString(store.Value, out _gammaCorrection))
            {
                return false;
            }

            if (!store.Next() || !float.TryParse(store.Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out _angle))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies only the linear settings; derived classes call this first and then copy their own
        /// fields.
        /// </summary>
        public override void AssignFrom(ThemeBrushBase source)
        {
            ThemeLinearBrush src = source as ThemeLinearBrush;
            if (src != null)
            {
                _gammaCorrection = src.GammaCorrection;
                _angle = src.Angle;
            }
        }

        protected ThemeLinearBrush() { }

        public bool GammaCorrection
        {
            get
            {
                return _gammaCorrection;
            }
            set
            {
                _gammaCorrection = value;
            }
        }
        public float Angle
        {
            get
            {
                return _angle;
            }
            set
            {
                _angle = value;
            }
        }
    }

    internal class ThemeTwoColorLinearBrush : ThemeLinearBrush
    {
        private static readonly Color c_DefStartColor = Color.Transparent;
        private static readonly Color c_DefEndColor = Color.Transparent;

        private Color _startColor = c_DefStartColor;
        private Color _endColor = c_DefEndColor;
        private Blend _blend;

        public ThemeTwoColorLinearBrush() { }

        /// <summary>
        /// Full token order after the alias: gamma correction, angle, start colour, end colour,
        /// blend.
        /// </summary>
        protected override void EncodeValues(ValuesStore store)
        {
            base.EncodeValues(store);

            store.Add(Utils.Utils.ColorToString(this._startColor));
            store.Add(Utils.Utils.ColorToString(this._endColor));
            store.Add(Utils.Utils.BlendToString(this._blend));
        }

        protected override bool DecodeValues(ValuesStore store)
        {
            if (!base.DecodeValues(store))
            {
                return false;
            }

            if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out _startColor))
            {
                return false;
            }

            if (!store.Next() || !Utils.Utils.TryColorFromString(store.Value, out _endColor))
            {
                return false;
            }

            if (!store.Next() || !Utils.Utils.TryBlendFromString(store.Value, out _blend))
            {
                return false;
            }

            return true;
        }

        public override void AssignFrom(ThemeBrushBase source)
        {
            base.AssignFrom(source);

            ThemeTwoColorLinearBrush src = source as ThemeTwoColorLinearBrush;
            if (src != null)
            {
                _startColor = src._startColor;
                _endColor = src._endColor;
                _blend = src._blend;
            }
        }
                        
        public Color StartColor
        {
            get
            {
                return _startColor;
            }
            set
            {
                _startColor = value;
            }
        }

        public Color EndColor
        {
            get
            {
                return _endColor;
            }
            set
            {
                _endColor = value;
            }
        }

        public Blend Blend
        {
            get
            {
                return _blend;              
            }
            set
            {
                _blend = value;
            }
        }

        /// <summary>
        /// LinearGradientBrush does not accept a rectangle with zero width or height, so such a
        /// rectangle yields null instead of a brush.
        /// </summary>
        public override Brush GetBrush(Rectangle brushRect)
        {
            if (brushRect.Width == 0 || brushRect.Height == 0)
            {
                return null;
            }

            // Angle is in degrees, measured clockwise from the x-axis as LinearGradientBrush
            // defines it.
            LinearGradientBrush gradientBrush = new LinearGradientBrush(brushRect, _startColor, _endColor, this.Angle);
            gradientBrush.GammaCorrection = this.GammaCorrection;

            // With no Blend, the brush keeps its default linear falloff from start colour to end
            // colour.
            if (_blend != null)
            {
                gradientBrush.Blend = _blend;
            }

            return gradientBrush;
        }

        /// <summary>
        /// Angle is truncated to int before the XOR, so 45.2 and 45.9 hash alike. The Blend is left
        /// out, which still keeps equal brushes hashing equally.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this.Angle
                 ^ (this.GammaCorrection ? 1 : 0)
                 ^ _startColor.ToArgb()
                 ^ _endColor.ToArgb();
        }

        /// <summary>
        /// Blend equality is delegated to Utils.IsBlendEqual rather than reference comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            ThemeTwoColorLinearBrush tclb = obj as ThemeTwoColorLinearBrush;

            return (tclb != null &&
                this.GammaCorrection == tclb.GammaCorrection &&
                this.Angle == tclb.Angle &&
                _startColor.ToArgb() == tclb._startColor.ToArgb() &&
                _endColor.ToArgb() == tclb._endColor.ToArgb() &&
                Utils.Utils.IsBlendEqual(_blend, tclb._blend));
        }
    }
}
