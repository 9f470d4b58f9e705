using System.Drawing;

namespace C1.ElbeLio.Canvas
{
	//////////////////////////////////////////////////////////////////////////////
	internal class RectangleShape : FilledShape
	{
		#region ** constructor
		/// <summary>
		/// Reports ShapeType.Rectangle and keeps only the two points. Its constructor chain matches
		/// RoundRectangleShape.
		/// </summary>
		public RectangleShape()
			: this(null, 0, 0, -1, -1)
		{ }

		public RectangleShape(IShapeContainer container, int x1, int y1, int x2, int y2)
			: base(container)
		{
			StartPoint = new Point(x1, y1);
			EndPoint = new Point(x2, y2);
		}
		#endregion

		#region ** internal properties
		internal override ShapeType ShapeType
		{
			get { return ShapeType.Rectangle; }
		}
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
		#endregion
	}

	#region -- Flowchart Shapes --
	//////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Base of the flowchart shapes: each one is a filled shape that keeps only its two points and
	/// the default anchor, and differs from the others by its ShapeType.
	/// </summary>
	internal abstract class FlowChartShape : FilledShape
	{
		/// <summary>
		/// Starts at (0, 0) and ends at (-1, -1), like the other shapes built without points.
		/// </summary>
		protected FlowChartShape()
			: base(null)
		{
			StartPoint = new Point(0, 0);
			EndPoint = new Point(-1, -1);
		}
		internal override AnchorType AnchorType
		{
			get { return AnchorType.Default; }
		}
	}
	internal class FlowChartProcessShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartProcess; }
		}
	}
	internal class FlowChartDecisionShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDecision; }
		}
	}
	internal class FlowChartInputOutputShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartInputOutput; }
		}
	}
	internal class FlowChartPredefinedProcessShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPredefinedProcess; }
		}
	}
	internal class FlowChartInternalStorageShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartInternalStorage; }
		}
	}
	internal class FlowChartDocumentShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDocument; }
		}
	}
	internal class FlowChartMultidocumentShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMultidocument; }
		}
	}
	internal class FlowChartTerminatorShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartTerminator; }
		}
	}
	internal class FlowChartPreparationShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPreparation; }
		}
	}
	internal class FlowChartManualInputShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartManualInput; }
		}
	}
	internal class FlowChartConnectorShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartConnector; }
		}
	}
	internal class FlowChartPunchedCardShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPunchedCard; }
		}
	}
	internal class FlowChartPunchedTapeShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartPunchedTape; }
		}
	}
	internal class FlowChartSummingJunctionShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartSummingJunction; }
		}
	}
	internal class FlowChartOrShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOr; }
		}
	}
	internal class FlowChartCollateShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartCollate; }
		}
	}
	internal class FlowChartSortShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartSort; }
		}
	}
	internal class FlowChartExtractShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartExtract; }
		}
	}
	internal class FlowChartMergeShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMerge; }
		}
	}
	internal class FlowChartOfflineStorageShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOfflineStorage; }
		}
	}
	internal class FlowChartOnlineStorageShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOnlineStorage; }
		}
	}
	internal class FlowChartMagneticTapeShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticTape; }
		}
	}
	internal class FlowChartMagneticDiskShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticDisk; }
		}
	}
	internal class FlowChartMagneticDrumShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartMagneticDrum; }
		}
	}
	internal class FlowChartDisplayShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDisplay; }
		}
	}
	internal class FlowChartDelayShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartDelay; }
		}
	}
	internal class FlowChartAlternateProcessShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartAlternateProcess; }
		}
	}
	internal class FlowChartOffpageConnectorShape : FlowChartShape
	{
		internal override ShapeType ShapeType
		{
			get { return ShapeType.FlowChartOffpageConnector; }
		}
	}
	#endregion
}
