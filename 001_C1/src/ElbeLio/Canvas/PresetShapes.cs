/*
 * Defines the preset filled shapes: a rectangle and a set of flowchart symbols. PresetShape gives
 * all of them the same construction (a null argument to FilledShape, start point (0, 0), end point
 * (-1, -1)) and the default anchor. Each concrete class only overrides ShapeType with its own enum
 * value. A new preset is therefore one more subclass returning one more ShapeType value.
 */
using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	#region -- Rectangle and Flowchart Shapes --
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Base of the rectangle and the flowchart shapes: each one is a filled shape that keeps only
	/// its two points and the default anchor, and differs from the others by its ShapeType.
	/// </summary>
	internal abstract class PresetShape : FilledShape
	{
		/// <summary>
		/// Starts at (0, 0) and ends at (-1, -1), like the other shapes built without points.
		/// </summary>
		protected PresetShape()
			: base(null)
		{
			// The constructor body runs after base(null) returns, so these two assignments replace
			// whatever points the base constructor may have set.
			StartPoint = new Point(0, 0);
			EndPoint = new Point(-1, -1);
		}
		/// <summary>
		/// Fixed for every preset: no class in this file overrides it, so a change here reaches the
		/// rectangle and all the flowchart shapes at once.
		/// </summary>
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
	}
	/// <summary>
	/// The rectangle is built exactly like the flowchart shapes; its ShapeType value is the only
	/// thing that sets it apart.
	/// </summary>
	internal class RectangleShape : PresetShape
	{
		/// <summary>
		/// Each subclass returns a different ShapeType value; two classes returning the same value
		/// could not be told apart by it.
		/// </summary>
		internal override ShapeType ShapeType
		{
			get { return ShapeType.Rectangle; }
		}
	}
	/// <summary>
	/// The flowchart classes from here on share one pattern: one class per symbol, and the class
	/// name matches the ShapeType value it returns.
	/// </summary>
	internal class FlowChartProcessShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartProcess; }
		}
	}
	internal class FlowChartDecisionShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDecision; }
		}
	}
	internal class FlowChartInputOutputShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartInputOutput; }
		}
	}
	internal class FlowChartPredefinedProcessShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPredefinedProcess; }
		}
	}
	internal class FlowChartInternalStorageShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartInternalStorage; }
		}
	}
	internal class FlowChartDocumentShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDocument; }
		}
	}
	internal class FlowChartMultidocumentShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMultidocument; }
		}
	}
	internal class FlowChartTerminatorShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartTerminator; }
		}
	}
	internal class FlowChartPreparationShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPreparation; }
		}
	}
	internal class FlowChartManualInputShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartManualInput; }
		}
	}
	/// <summary>
	/// The connector and the off-page connector are separate classes with separate ShapeType
	/// values, so code that switches on ShapeType must handle both.
	/// </summary>
	internal class FlowChartConnectorShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartConnector; }
		}
	}
	internal class FlowChartPunchedCardShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPunchedCard; }
		}
	}
	internal class FlowChartPunchedTapeShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPunchedTape; }
		}
	}
	internal class FlowChartSummingJunctionShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartSummingJunction; }
		}
	}
	internal class FlowChartOrShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOr; }
		}
	}
	internal class FlowChartCollateShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartCollate; }
		}
	}
	internal class FlowChartSortShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartSort; }
		}
	}
	internal class FlowChartExtractShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartExtract; }
		}
	}
	internal class FlowChartMergeShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMerge; }
		}
	}
	internal class FlowChartOfflineStorageShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOfflineStorage; }
		}
	}
	internal class FlowChartOnlineStorageShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOnlineStorage; }
		}
	}
	internal class FlowChartMagneticTapeShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticTape; }
		}
	}
	internal class FlowChartMagneticDiskShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticDisk; }
		}
	}
	internal class FlowChartMagneticDrumShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticDrum; }
		}
	}
	internal class FlowChartDisplayShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDisplay; }
		}
	}
	internal class FlowChartDelayShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDelay; }
		}
	}
	internal class FlowChartAlternateProcessShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartAlternateProcess; }
		}
	}
	/// <summary>
	/// This is the last preset in the region; a new one goes after it, with a class name that
	/// matches its new ShapeType value.
	/// </summary>
	internal class FlowChartOffpageConnectorShape : PresetShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOffpageConnector; }
		}
	}
	#endregion
}
