/*
 * Captures a GDI+ brush into plain fields and rebuilds an equivalent brush later, so that brushes
 * can be saved as XML. The Brush constructor records the runtime type and copies only the
 * properties of the matching kind: solid, hatch, linear gradient, path gradient or texture.
 * _brushType then decides which ShouldSerialize methods return true and which branch BuildBrush
 * takes. Array, point and rectangle fields go to and from text through the private string
 * properties and Utils helpers, and the image goes through C1DImageData. To restore a brush, fill
 * the fields through the parameterless constructor and the setters, then call BuildBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using C1.FenleVel.Localization;

namespace C1.FenleVel.Serialization
{
	/// <summary>
	/// Serializable representation of a Brush object.
	/// This type can serialize all properties of branches descendants of Brush as XML.
	/// </summary>
	[C1ClassSerialization(true)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DBrush
	{
		/// <summary>
		/// Exact runtime type of the captured brush. Every ShouldSerialize method, the BrushType
		/// mapping and BuildBrush compare against it with ==, so only the five sealed GDI+ brush
		/// classes match. It stays null after the parameterless constructor until BrushType is set.
		/// </summary>
		private Type _brushType;

		#region SolidBrush properties

		/// <summary>
		/// <see cref="System.Drawing.SolidBrush.Color">SolidBrush.Color property</see>.
		/// </summary>
		[XmlAttribute("Color")]
		private Color _color;

		#endregion

		#region HatchBrush properties

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.HatchBrush.HatchStyle">HatchBrush.HatchStyle property</see>.
		/// </summary>
		[XmlAttribute("HatchStyle")]
		private HatchStyle _hatchStyle;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.HatchBrush.ForegroundColor">HatchBrush.ForegroundColor property</see>.
		/// </summary>
		[XmlAttribute("ForegroundColor")]
		private Color _foregroundColor;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.HatchBrush.BackgroundColor">HatchBrush.BackgroundColor property</see>.
		/// </summary>
		[XmlAttribute("BackgroundColor")]
		private Color _backgroundColor;

		#endregion

		#region LinearGradientBrush properties

		// Blend

		/// <summary>
		/// <see cref="Blend.Factors">LinearGradientBrush.Blend.Factors property</see>.
		/// </summary>
		private float[] _blendFactors;

		/// <summary>
		/// <see cref="Blend.Positions">LinearGradientBrush.Blend.Positions property</see>.
		/// </summary>
		private float[] _blendPositions;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.LinearGradientBrush.GammaCorrection">LinearGradientBrush.GammaCorrection property</see>.
		/// </summary>
		[XmlAttribute("GammaCorrection")]
		private bool _gammaCorrection;

		// InterpolationColors

		/// <summary>
		/// <see cref="ColorBlend.Colors">LinearGradientBrush.InterpolationColors.Colors property</see>.
		/// </summary>
		private Color[] _interpolationColorsColors;

		/// <summary>
		/// <see cref="ColorBlend.Positions">LinearGradientBrush.InterpolationColors.Positions property</see>.
		/// </summary>
		private float[] _interpolationColorsPositions;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.LinearGradientBrush.LinearColors">LinearGradientBrush.LinearColors property</see>.
		/// </summary>
		private Color[] _linearColors;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.LinearGradientBrush.Rectangle">LinearGradientBrush.Rectangle property</see>.
		/// </summary>
		private RectangleF _rectangle;

		/// <summary>
		/// <see cref="Matrix.Elements">LinearGradient.Transform.Elements property</see>.
		/// </summary>
		private float[] _transform;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.LinearGradientBrush.WrapMode">LinearGradientBrush.WrapMode property</see>.
		/// </summary>
		[XmlAttribute("WrapMode")]
		private WrapMode _wrapMode;

		#endregion

		#region PathGradientBrush properties

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.PathGradientBrush.CenterColor">PathGradientBrush.CenterColor property</see>.
		/// </summary>
		[XmlAttribute("CenterColor")]
		private Color _centerColor;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.PathGradientBrush.CenterPoint">PathGradientBrush.CenterPoint property</see>.
		/// </summary>
		private PointF _centerPoint;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.PathGradientBrush.FocusScales">PathGradientBrush.FocusScales property</see>.
		/// </summary>
		private PointF _focusScales;

		/// <summary>
		/// <see cref="System.Drawing.Drawing2D.PathGradientBrush.SurroundColors">PathGradientBrush.SurroundColors property</see>.
		/// </summary>
		private Color[] _surroundColors;

		#endregion

		#region TextureBrush properties

		/// <summary>
		/// <see cref="TextureBrush.Image">TextureBrush.Image property</see>.
		/// </summary>
		private Image _image;

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DBrush"/> class.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DBrush()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DBrush"/> class.
		/// </summary>
		/// <param name="brush"><see cref="Brush"/> object contains all properties to serialize.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1DBrush(Brush brush)
		{
			// The brush must not be null, because GetType would throw. The type is stored before
			// any branch runs, so an unrecognised brush still records its type but copies no
			// properties.
			_brushType = brush.GetType();
			// SolidBrush properties
			SolidBrush solidBrush = brush as SolidBrush;
			// Each branch returns after copying its own properties, so the fields of the other
			// brush kinds keep their default values, such as null arrays and empty colors and
			// points.
			if (solidBrush != null)
			{
				_color = solidBrush.Color;
				return;
			}
			// HatchBrush properties
			HatchBrush hatchBrush = brush as HatchBrush;
			if (hatchBrush != null)
			{
				_hatchStyle = hatchBrush.HatchStyle;
				_foregroundColor = hatchBrush.ForegroundColor;
				_backgroundColor = hatchBrush.BackgroundColor;
				return;
			}
			// LinearGradientBrush properties
			LinearGradientBrush lgBrush = brush as LinearGradientBrush;
			if (lgBrush != null)
			{
				// Blend may be null; then both blend arrays stay null, BuildBlend later returns
				// null, and the rebuilt brush keeps its default blend.
				if (lgBrush.Blend != null)
				{
					_blendFactors = lgBrush.Blend.Factors;
					_blendPositions = lgBrush.Blend.Positions;
				}
				_gammaCorrection = lgBrush.GammaCorrection;
				// Interpolation colors are read only when the helper reports that the brush has
				// them. Otherwise both arrays are null, BuildInterpolationColors returns null and
				// BuildBrush leaves InterpolationColors unset.
				if (GraphicsUtils.IsLinearGradientBrushHasInterpolationColors(lgBrush))
				{
					if (lgBrush.InterpolationColors != null)
					{
						_interpolationColorsColors = lgBrush.InterpolationColors.Colors;
						_interpolationColorsPositions = lgBrush.InterpolationColors.Positions;
					}
				}
				else
				{
					_interpolationColorsColors = null;
					_interpolationColorsPositions = null;
				}
				// LinearColors holds the start and end colors; BuildBrush uses entries 0 and 1 as
				// the two gradient colors.
				_linearColors = lgBrush.LinearColors;
				_rectangle = lgBrush.Rectangle;
				if (lgBrush.Transform != null)
				{
					// Matrix.Elements gives six values in the order m11, m12, m21, m22, dx, dy.
					// BuildTransform passes them in this order back to the Matrix constructor, and
					// BuildBrush feeds them to the angle helper.
					_transform = lgBrush.Transform.Elements;
				}
				_wrapMode = lgBrush.WrapMode;
				return;
			}
			// PathGradientBrush properties
			PathGradientBrush pgBrush = brush as PathGradientBrush;
			if (pgBrush != null)
			{
				if (pgBrush.Blend != null)
				{
					_blendFactors = pgBrush.Blend.Factors;
					_blendPositions = pgBrush.Blend.Positions;
				}
				_centerColor = pgBrush.CenterColor;
				_centerPoint = pgBrush.CenterPoint;
				_focusScales = pgBrush.FocusScales;
                // Any exception while reading the path brush's InterpolationColors is swallowed
                // and both arrays are cleared, so the rest of the properties are still captured.
                try
                {
                    if (pgBrush.InterpolationColors != null)
                    {
                        _interpolationColorsColors = pgBrush.InterpolationColors.Colors;
                        _interpolationColorsPositions = pgBrush.InterpolationColors.Positions;
                    }
                }
                catch { _interpolationColorsColors = null; _interpolationColorsPositions = null; }
				// This is the bounding box of the brush's path. BuildBrush rebuilds the path from
				// the four corners of this box, so a non-rectangular path comes back as its
				// bounds.
				_rectangle = pgBrush.Rectangle;
				_surroundColors = pgBrush.SurroundColors;
				if (pgBrush.Transform != null)
				{
					_transform = pgBrush.Transform.Elements;
				}
				_wrapMode = pgBrush.WrapMode;
				return;
			}
			// TextureBrush properties
			TextureBrush textureBrush = brush as TextureBrush;
			if (textureBrush != null)
			{
				// Texture brushes keep the image, transform and wrap mode; ShouldSerializeImage
				// leaves the image out when it is null.
				_image = textureBrush.Image;
				if (textureBrush.Transform != null)
				{
					_transform = textureBrush.Transform.Elements;
				}
				_wrapMode = textureBrush.WrapMode;
				return;
			}
		}

		/// <summary>
		/// Maps _brushType to and from a fixed name written as the BrushType attribute; the five
		/// names are part of the saved format. Both directions throw for anything else, for example
		/// when setting "Pen" or when reading while _brushType is not one of the five types.
		/// </summary>
		[XmlAttribute("BrushType")]
		private string BrushType
		{
			get
			{
				if (_brushType == typeof(SolidBrush)) return "SolidBrush";
				if (_brushType == typeof(HatchBrush)) return "HatchBrush";
				if (_brushType == typeof(LinearGradientBrush)) return "LinearGradientBrush";
				if (_brushType == typeof(PathGradientBrush)) return "PathGradientBrush";
				if (_brushType == typeof(TextureBrush)) return "TextureBrush";
				throw new Exception(string.Format(Strings.C1DBrush.Errors.UnknownBrushType, _brushType.FullName));
			}
			set
			{
				switch (value)
				{
					case "SolidBrush":
						_brushType = typeof(SolidBrush);
						break;
					case "HatchBrush":
						_brushType = typeof(HatchBrush);
						break;
					case "LinearGradientBrush":
						_brushType = typeof(LinearGradientBrush);
						break;
					case "PathGradientBrush":
						_brushType = typeof(PathGradientBrush);
						break;
					case "TextureBrush":
						_brushType = typeof(TextureBrush);
						break;
					default:
						throw new Exception(string.Format(Strings.C1DBrush.Errors.UnknownBrushType, value));
				}
			}
		}

		/// <summary>
		/// Returns true only for SolidBrush, so Color is needed for solid brushes alone. The other
		/// ShouldSerialize methods below follow the same pattern for their own brush kinds.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeColor()
		{
			return (_brushType == typeof(SolidBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeHatchStyle()
		{
			return (_brushType == typeof(HatchBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeForegroundColor()
		{
			return (_brushType == typeof(HatchBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeBackgroundColor()
		{
			return (_brushType == typeof(HatchBrush));
		}


		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeGammaCorrection()
		{
			return (_brushType == typeof(LinearGradientBrush));
		}

		/// <summary>
		/// WrapMode, and Rectangle below, are shared by linear and path gradient brushes, so both
		/// types return true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeWrapMode()
		{
			return (_brushType == typeof(LinearGradientBrush) || _brushType == typeof(PathGradientBrush));
		}


		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeCenterColor()
		{
			return (_brushType == typeof(PathGradientBrush));
		}

		/// <summary>
		/// This one also requires a non-null image, so a texture brush captured without one reports
		/// no Image.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeImage()
		{
			return (_image != null && _brushType == typeof(TextureBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeCenterPoint()
		{
			return (_brushType == typeof(PathGradientBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeRectangle()
		{
			return (_brushType == typeof(LinearGradientBrush) || _brushType == typeof(PathGradientBrush));
		}

		[EditorBrowsable(EditorBrowsableState.Never), Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
		protected bool ShouldSerializeFocusScales()
		{
			return (_brushType == typeof(PathGradientBrush));
		}

		/// <summary>
		/// Stores the float array as text through Utils; DefaultValue(null) marks a null string as
		/// the default, which matches an array that was never captured. The other array-backed
		/// string properties below use the same scheme.
		/// </summary>
		[XmlAttribute("BlendFactors")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string BlendFactors
		{
			get { return Utils.FloatArrayToString(_blendFactors); }
			set { _blendFactors = Utils.FloatArrayFromString(value); }
		}

		[XmlAttribute("BlendPositions")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string BlendPositions
		{
			get { return Utils.FloatArrayToString(_blendPositions); }
			set { _blendPositions = Utils.FloatArrayFromString(value); }
		}


		[XmlAttribute("InterpolationColorsColors")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string InterpolationColorsColors
		{
			get { return Utils.ColorArrayToString(_interpolationColorsColors); }
			set { _interpolationColorsColors = Utils.ColorArrayFromString(value); }
		}

		[XmlAttribute("InterpolationColorsPositions")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string InterpolationColorsPositions
		{
			get { return Utils.FloatArrayToString(_interpolationColorsPositions); }
			set { _interpolationColorsPositions = Utils.FloatArrayFromString(value); }
		}

		[XmlAttribute("LinearColors")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string LinearColors
		{
			get { return Utils.ColorArrayToString(_linearColors); }
			set { _linearColors = Utils.ColorArrayFromString(value); }
		}

		/// <summary>
		/// Rectangle, CenterPoint and FocusScales are structs with no null state, so they have no
		/// DefaultValue and their getters always produce text.
		/// </summary>
		[XmlAttribute("Rectangle")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string Rectangle
		{
			get { return Utils.RectangleFToString(_rectangle); }
			set { _rectangle = Utils.RectangleFFromString(value); }
		}

		[XmlAttribute("Transform")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string Transform
		{
			get { return Utils.FloatArrayToString(_transform); }
			set { _transform = Utils.FloatArrayFromString(value); }
		}

		[XmlAttribute("CenterPoint")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string CenterPoint
		{
			get { return Utils.PointFToString(_centerPoint); }
			set { _centerPoint = Utils.PointFFromString(value); }
		}

		[XmlAttribute("FocusScales")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string FocusScales
		{
			get { return Utils.PointFToString(_focusScales); }
			set { _focusScales = Utils.PointFFromString(value); }
		}

		[XmlAttribute("SurroundColors")]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private string SurroundColors
		{
			get { return Utils.ColorArrayToString(_surroundColors); }
			set { _surroundColors = Utils.ColorArrayFromString(value); }
		}

		/// <summary>
		/// Written as a child element rather than an attribute. The getter wraps _image in a new
		/// C1DImageData on every read, and the setter needs a non-null value because it reads
		/// value.Image.
		/// </summary>
		[XmlElement("Image")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		private C1DImageData Image
		{
			get { return new C1DImageData(_image); }
			set { _image = value.Image; }
		}

		#region Public methods

		/// <summary>
		/// Returns null unless both arrays are present. The count comes from _blendFactors, so
		/// _blendPositions must have at least as many entries. For example, factors {0, 0.5, 1}
		/// with positions {0, 0.5, 1} give a three-point Blend, copied element by element.
		/// </summary>
		private Blend BuildBlend()
		{
			if (_blendFactors == null || _blendPositions == null) return null;
			Blend result = new Blend(_blendFactors.Length);
			for (int i = 0; i < _blendFactors.Length; i++)
			{
				result.Factors[i] = _blendFactors[i];
				result.Positions[i] = _blendPositions[i];
			}
			return result;
		}

		/// <summary>
		/// Follows the same rule as BuildBlend: it returns null unless both arrays exist, the
		/// length comes from the colors array, and the positions array must be at least that long.
		/// </summary>
		private ColorBlend BuildInterpolationColors()
		{
			if (_interpolationColorsColors == null || _interpolationColorsPositions == null) return null;
			ColorBlend result = new ColorBlend(_interpolationColorsColors.Length);
			for (int i = 0; i < _interpolationColorsColors.Length; i++)
			{
				result.Colors[i] = _interpolationColorsColors[i];
				result.Positions[i] = _interpolationColorsPositions[i];
			}
			return result;
		}

		/// <summary>
		/// Returns null when no transform was captured; otherwise _transform needs six elements in
		/// Matrix.Elements order to recreate the matrix.
		/// </summary>
		private Matrix BuildTransform()
		{
			if (_transform == null) return null;
			return new Matrix(_transform[0], _transform[1], _transform[2], _transform[3],
				_transform[4], _transform[5]);
		}

		/// <summary>
		/// Creates a new brush from the captured fields on each call, choosing the branch by
		/// _brushType; the caller owns the result and should dispose it. Returns null when
		/// _brushType is null or is not one of the five kinds.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Brush BuildBrush()
		{
			// SolidBrush
			if (_brushType == typeof(SolidBrush))
			{
				return new SolidBrush(_color);
			}
			// HatchBrush
			if (_brushType == typeof(HatchBrush))
			{
				return new HatchBrush(_hatchStyle, _foregroundColor, _backgroundColor);
			}
			// LinearGradientBrush
			if (_brushType == typeof(LinearGradientBrush))
			{
				// The linear gradient is rebuilt from an angle rather than from the stored matrix.
				// The helper gets elements 1 to 5, and its result is treated as radians, so π/2
				// becomes 90 degrees. This branch needs _transform and _linearColors to have been
				// captured.
				double angle = GraphicsUtils.GetAngleFromTransformMatrix(_transform[1], _transform[2],
					_transform[3], _transform[4], _transform[5]);
				angle = angle * 180 / Math.PI;
				// The final false means the angle is not scaled by the brush's transform. The
				// brush is created first, and Blend, GammaCorrection, InterpolationColors and
				// WrapMode are applied to it afterwards.
				LinearGradientBrush brush = new LinearGradientBrush(_rectangle, _linearColors[0],
					_linearColors[1], (float)angle, false);
				Blend blend = BuildBlend();
				if (blend != null)
				{
					brush.Blend = blend;
				}
				brush.GammaCorrection = _gammaCorrection;
				ColorBlend colorBlend = BuildInterpolationColors();
				if (colorBlend != null)
				{
					brush.InterpolationColors = colorBlend;
				}
				brush.WrapMode = _wrapMode;
				return brush;
			}
			// PathGradientBrush
			if (_brushType == typeof(PathGradientBrush))
			{
				// The brush is built from the corners of the saved rectangle and the saved properties
				// are set on it afterwards.
				PathGradientBrush brush = new PathGradientBrush(new PointF[] {
					new PointF(_rectangle.Left, _rectangle.Top), new PointF(_rectangle.Right, _rectangle.Top),
					new PointF(_rectangle.Right, _rectangle.Bottom), new PointF(_rectangle.Left, _rectangle.Bottom) });
				brush.Blend = BuildBlend();
				brush.CenterColor = _centerColor;
				brush.CenterPoint = _centerPoint;
				brush.FocusScales = _focusScales;
				ColorBlend colorBlend = BuildInterpolationColors();
				if (colorBlend != null)
				{
					brush.InterpolationColors = colorBlend;
				}
				brush.SurroundColors = _surroundColors;
				// Unlike the linear branch, the path and texture branches restore the transform
				// matrix itself through BuildTransform.
				brush.Transform = BuildTransform();
				brush.WrapMode = _wrapMode;
				return brush;
			}
			// TextureBrush
			if (_brushType == typeof(TextureBrush))
			{
				// Needs a captured image; the object initializer sets Transform and WrapMode right
				// after the texture brush is constructed.
				TextureBrush brush = new TextureBrush(_image)
				{
					Transform = BuildTransform(),
					WrapMode = _wrapMode
				};
				return brush;
			}
			return null;
		}

		#endregion
	}
}
