using System;
using System.Drawing;
using System.Drawing.Printing;
using System.ComponentModel;
using C1.FenleVel.Export;
using C1.FenleVel.Forms;
using C1.FenleVel.Localization;
using System.IO;
using C1.FenleVel.NativeSerialization;
using C1.Win.BarCode;
using System.Drawing.Imaging;
using C1.FenleVel.Serialization;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using C1.FenleVel.Scripting;

namespace C1.FenleVel
{
	/// <summary>
	/// Represents a <b>VelteNor</b> document that can be
	/// previewed, printed or exported to an external format.
	/// </summary>
	public partial class TelviLor : System.ComponentModel.Component, IStyleOwner, ICollectionOwner, IDocumentLocation, IC1FormatVersionProvider, IC1NativeSerializable, IC1SerializableObject, IScriptContext, IC1Document, ISupportInitialize
	{
		/// <summary>
		/// Renders in the pane input <see samp="rtf">RTF formatted string</see> at the <see samp="x">x</see>,
		/// <see samp="y">y</see>
		/// position with the specified optional dimensions and style using <see cref="DocHandler">direct rendering method</see>.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="rtf">The input <see cref="RenderRichText">RTF</see> string to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		/// <param name="height">Height of the render area.</param>
		/// <param name="style">The style to be used during rendering.</param>
		public void RenderDirectRichText(Unit x, Unit y, string rtf, object width, object height, Style style)
		{
			// The RTF string is stored as given. Only non-inherited style values are copied onto
			// the object's own style, and inheritance still applies to the rest.
			var renderObj = new RenderRichText(this) {Rtf = rtf};

			// A null style keeps the object's default style.
			if (style != null)
				renderObj.Style.AssignNonInheritedFrom(style);
			RenderDirect(x, y, renderObj, width, height);
		}

		/// <summary>
		/// Renders in the pane input <see samp="rtf">RTF formatted string</see> at the <see samp="x">x</see>,
		/// <see samp="y">y</see>
		/// position with the specified optional dimensions using <see cref="DocHandler">direct rendering method</see>.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="rtf">The input <see cref="RenderRichText">RTF</see> string to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		public void RenderDirectRichText(Unit x, Unit y, string rtf, object width)
		{
			// Height and style are left null, so the height comes from the content.
			RenderDirectRichText(x, y, rtf, width, null, null);
		}

		/// <summary>
		/// Renders the image with the specified <see cref="Image"/> in the pane at the <see samp="x">x</see>,
		/// <see samp="y">y</see>
		/// position with the specified optional dimensions and <see cref="ImageAlign"/> using
		/// <see cref="DocHandler">direct rendering method</see>.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="image">The input <see cref="Image"/> to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		/// <param name="height">Height of the render area.</param>
		/// <param name="style">The <see cref="Style"/> of the render.</param>
		public void RenderDirectImage(Unit x, Unit y, System.Drawing.Image image, object width, object height, Style style)
		{
			var renderObj = new RenderImage(this) {Image = image};

			if (style != null)
				renderObj.Style.AssignNonInheritedFrom(style);
			RenderDirect(x, y, renderObj, width, height);
		}

		/// <summary>
		/// Renders the image with the specified <see cref="Image"/> in the pane
		/// at the <see samp="x">x</see>, <see samp="y">y</see>
		/// position with the specified optional dimensions and <see cref="ImageAlign"/> using
		/// <see cref="DocHandler">direct rendering method</see>.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="image">The <see cref="Image"/> to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		/// <param name="height">Height of the render area.</param>
		/// <param name="imageAlign">Image alignment settings.</param>
		public void RenderDirectImage(Unit x, Unit y, Image image, object width, object height, ImageAlign imageAlign)
		{
			var renderObj = new RenderImage(this) {Image = image};
			// The alignment is the only style value set, and all other style values stay at their
			// defaults.
			renderObj.Style.ImageAlign = imageAlign;
			RenderDirect(x, y, renderObj, width, height);
		}

		/// <summary>
		/// Renders the image with the specified <see cref="Image"/> in the pane
		/// at the <see samp="x">x</see>, <see samp="y">y</see>
		/// position using <see cref="DocHandler">direct rendering method</see>.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="image">The <see cref="Image"/> to be rendered.</param>
		public void RenderDirectImage(Unit x, Unit y, Image image)
		{
			var renderObj = new RenderImage(this) {Image = image};
			// Null dimensions let the image size itself.
			RenderDirect(x, y, renderObj, null, null);
		}

		/// <summary>
		/// Synthesizes a string with the specified <samp>text</samp> that contains permutation of the arguments,
		/// with the specified optional <samp>width</samp> using the specified <samp>style</samp> to the pane using
		/// direct rendering method.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="text">The text to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		/// <param name="height">Height of the render area.</param>
		/// <param name="style">The <see cref="Style"/> of the render.</param>
		public void RenderDirectText(Unit x, Unit y, string text, object width, object height, Style style)
		{
			var renderText = new RenderText(this) {Text = text};

			// With a null style, the text uses the document's default appearance.
			if (style != null)
				renderText.Style.AssignNonInheritedFrom(style);

			RenderDirect(x, y, renderText, width, height);
		}

		/// <summary>
		/// Synthesizes a string with the specified <samp>text</samp> that contains permutation of the arguments,
		/// with the specified optional <samp>width</samp> using the specified <samp>font</samp>,
		/// <samp>textColor</samp> and <samp>horzAlign</samp> to the pane using
		/// direct rendering method.
		/// </summary>
		/// <param name="x">X coordinate of the upper left corner of the render area.</param>
		/// <param name="y">Y coordinate of the upper left corner of the render area.</param>
		/// <param name="text">The text to be rendered.</param>
		/// <param name="width">Width of the render area.</param>
		/// <param name="font">The <see cref="System.Drawing.Font"/> used to render the text.</param>
		/// <param name="textColor">The <see cref="System.Drawing.Color"/> of the text.</param>
		/// <param name="horzAlign">The horizontal alignment of the text.</param>
		public void RenderDirectText(Unit x, Unit y, string text, object width, Font font, Color textColor, AlignHorzEnum horzAlign)
		{
			// Font, colour and horizontal alignment are the only style values set. Height is left
			// null so that it follows the wrapped text.
			var renderText = new RenderText(this) {Text = text};
			renderText.Style.Font = font;
			renderText.Style.TextAlignHorz = horzAlign;
			renderText.Style.TextColor = textColor;
			RenderDirect(x, y, renderText, width, null);
		}


		#region RenderDirectGraphics... methods
		/// <summary>
		/// Begins rendering vector graphics in the specified position using direct rendering methods.
		/// Should be followed by .RenderDirectGraphics... calls and finished with <see cref="RenderDirectGraphicsEnd"/> call.
		/// </summary>
		/// <param name="x">X coordinate of vector graphics origin.</param>
		/// <param name="y">Y coordinate of vector graphics origin.</param>
		public void RenderDirectGraphicsBegin(Unit x, Unit y)
		{
			// Graphics blocks cannot be nested. A second Begin before End throws, and End must be
			// called to allow another Begin.
			CheckCanRenderDirect();
			if (CurrentDirectRenderGraphics != null)
				throw new Exception(Strings.TelviLor.Errors.RenderDirectGraphicsBegin);
			_body.RenderDirectGraphicsBegin(x, y);
		}

		/// <summary>
		/// Finishes rendering vector graphics that begins with .RenderDirectGraphicsBegin call.
		/// </summary>
		/// <seealso cref="RenderDirectGraphicsBegin"/>
		public void RenderDirectGraphicsEnd()
		{
			// This ends the block opened by RenderDirectGraphicsBegin. Shapes rendered in between
			// belong to that block.
			_body.RenderDirectGraphicsEnd();
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="style">The <see cref="Style"/> to be used during rendering.</param>
		/// <seealso cref="FenleVel.Style.ShapeLine"/>
		/// <seealso cref="FenleVel.Style.ShapeFillColor"/>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Style style)
		{
			var renderObj = new RenderArc(this);
			renderObj.Arc.Width = width;
			renderObj.Arc.Height = height;
			renderObj.Arc.StartAngle = startAngle;
			renderObj.Arc.SweepAngle = sweepAngle;
			// Unlike the text, image and rich-text overloads, the shape overloads that take a
			// Style pass it on without a null check.
			renderObj.Style.AssignNonInheritedFrom(style);
			// Auto size lets the object take its extent from the arc's own width and height set
			// above.
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Color fillColor)
		{
			var renderObj = new RenderArc(this);
			renderObj.Arc.Width = width;
			renderObj.Arc.Height = height;
			renderObj.Arc.StartAngle = startAngle;
			renderObj.Arc.SweepAngle = sweepAngle;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillColor = fillColor;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an arc's x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillBrush">The <see cref="Brush"/> to fill the object.</param>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Brush fillBrush)
		{
			var renderObj = new RenderArc(this);
			renderObj.Arc.Width = width;
			renderObj.Arc.Height = height;
			renderObj.Arc.StartAngle = startAngle;
			renderObj.Arc.SweepAngle = sweepAngle;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillBrush = fillBrush;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line)
		{
			// Transparent fill means only the outline is drawn.
			RenderDirectArc(x, y, width, height, startAngle, sweepAngle, line, Color.Transparent);
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an arc's x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness, Color fillColor)
		{
			RenderDirectArc(x, y, width, height, startAngle, sweepAngle, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Renders an arc on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an arc x-axis and the starting point of arc.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectArc(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness)
		{
			RenderDirectArc(x, y, width, height, startAngle, sweepAngle, lineColor, lineThickness, Color.Transparent);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="style">The <see cref="Style"/> to be used during rendering.</param>
		/// <seealso cref="FenleVel.Style.ShapeLine"/>
		/// <seealso cref="FenleVel.Style.ShapeFillColor"/>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, Style style)
		{
			var renderObj = new RenderEllipse(this);
			renderObj.Ellipse.Width = width;
			renderObj.Ellipse.Height = height;
			renderObj.Style.AssignNonInheritedFrom(style);
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillColor">The fill <see cref="Color"/> of the object.</param>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, LineDef line, Color fillColor)
		{
			var renderObj = new RenderEllipse(this);
			renderObj.Ellipse.Width = width;
			renderObj.Ellipse.Height = height;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillColor = fillColor;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillBrush">The <see cref="Brush"/> to fill the object.</param>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, LineDef line, Brush fillBrush)
		{
			var renderObj = new RenderEllipse(this);
			renderObj.Ellipse.Width = width;
			renderObj.Ellipse.Height = height;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillBrush = fillBrush;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, LineDef line)
		{
			RenderDirectEllipse(x, y, width, height, line, Color.Transparent);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="lineColor">The outline <see cref="Color"/> of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		/// <param name="fillColor">The fill <see cref="Color"/> of the object.</param>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, Color lineColor, Unit lineThickness, Color fillColor)
		{
			RenderDirectEllipse(x, y, width, height, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Renders an ellipse on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Horizontal diameter of the ellipse.</param>
		/// <param name="height">Vertical diameter of the ellipse.</param>
		/// <param name="lineColor">The outline <see cref="Color"/> of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectEllipse(Unit x, Unit y, Unit width, Unit height, Color lineColor, Unit lineThickness)
		{
			RenderDirectEllipse(x, y, width, height, lineColor, lineThickness, Color.Transparent);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Angle measured clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="style">The <see cref="Style"/> to be used during rendering.</param>
		/// <seealso cref="FenleVel.Style.ShapeLine"/>
		/// <seealso cref="FenleVel.Style.ShapeFillColor"/>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Style style)
		{
			var renderObj = new RenderPie(this);
			renderObj.Pie.Width = width;
			renderObj.Pie.Height = height;
			renderObj.Pie.StartAngle = startAngle;
			renderObj.Pie.SweepAngle = sweepAngle;
			renderObj.Style.AssignNonInheritedFrom(style);
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Angle measured clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Color fillColor)
		{
			var renderObj = new RenderPie(this);
			renderObj.Pie.Width = width;
			renderObj.Pie.Height = height;
			renderObj.Pie.StartAngle = startAngle;
			renderObj.Pie.SweepAngle = sweepAngle;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillColor = fillColor;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillBrush">The <see cref="Brush"/> to fill the object.</param>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line, Brush fillBrush)
		{
			var renderObj = new RenderPie(this);
			renderObj.Pie.Width = width;
			renderObj.Pie.Height = height;
			renderObj.Pie.StartAngle = startAngle;
			renderObj.Pie.SweepAngle = sweepAngle;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillBrush = fillBrush;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, LineDef line)
		{
			RenderDirectPie(x, y, width, height, startAngle, sweepAngle, line, Color.Transparent);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness, Color fillColor)
		{
			RenderDirectPie(x, y, width, height, startAngle, sweepAngle, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Renders a pie on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Border circumscribing rectangle width.</param>
		/// <param name="height">Border circumscribing rectangle height.</param>
		/// <param name="startAngle">Angle between an ellipse's x-axis and one endpoint of the pie.</param>
		/// <param name="sweepAngle">Measured in degrees and clockwise from the <paramref name="startAngle"/> parameter.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectPie(Unit x, Unit y, Unit width, Unit height, float startAngle, float sweepAngle, Color lineColor, Unit lineThickness)
		{
			RenderDirectPie(x, y, width, height, startAngle, sweepAngle, lineColor, lineThickness, Color.Transparent);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="style">The <see cref="Style"/> to be used during rendering.</param>
		/// <seealso cref="FenleVel.Style.ShapeLine"/>
		/// <seealso cref="FenleVel.Style.ShapeFillColor"/>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, Style style)
		{
			var renderObj = new RenderRectangle(this);
			renderObj.Rectangle.Width = width;
			renderObj.Rectangle.Height = height;
			renderObj.Style.AssignNonInheritedFrom(style);
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, LineDef line, Color fillColor)
		{
			var renderObj = new RenderRectangle(this);
			renderObj.Rectangle.Width = width;
			renderObj.Rectangle.Height = height;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillColor = fillColor;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillBrush">The <see cref="Brush"/> to fill the object.</param>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, LineDef line, Brush fillBrush)
		{
			var renderObj = new RenderRectangle(this);
			renderObj.Rectangle.Width = width;
			renderObj.Rectangle.Height = height;
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillBrush = fillBrush;
			RenderDirect(x, y, renderObj, Unit.Auto, Unit.Auto);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, LineDef line)
		{
			RenderDirectRectangle(x, y, width, height, line, Color.Transparent);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, Color lineColor, Unit lineThickness, Color fillColor)
		{
			RenderDirectRectangle(x, y, width, height, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Renders a rectangle on a virtual canvas.
		/// </summary>
		/// <param name="x">Graphics origin point horizontal position.</param>
		/// <param name="y">Graphics origin point vertical position.</param>
		/// <param name="width">Rectangle width.</param>
		/// <param name="height">Rectangle height.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectRectangle(Unit x, Unit y, Unit width, Unit height, Color lineColor, Unit lineThickness)
		{
			RenderDirectRectangle(x, y, width, height, lineColor, lineThickness, Color.Transparent);
		}

		/// <summary>
		/// Renders a line on a virtual canvas.
		/// </summary>
		/// <param name="fromX">Horizontal starting position.</param>
		/// <param name="fromY">Vertical starting position.</param>
		/// <param name="toX">Horizontal ending position.</param>
		/// <param name="toY">Vertical ending position.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectLine(Unit fromX, Unit fromY, Unit toX, Unit toY, LineDef line)
		{
			// All four endpoints must be absolute, because the line's bounding position and size
			// are computed from them. Relative or auto units throw before anything is created.
			if (!fromX.IsAbs || !fromY.IsAbs || !(toX.IsAbs) || !(toY.IsAbs))
				throw new Exception(Strings.TelviLor.Errors.RenderDirectLine);

			var renderObj = new RenderLine(this);
			renderObj.Style.ShapeLine = line;

			Unit posX,
				posY,
				width,
				height,
				x1,
				y1,
				x2,
				y2;
			// Derives the placement box (posX, posY, width, height) and the endpoints inside that
			// box from the two absolute endpoints and the line thickness. The object is then
			// placed at the box position, not at fromX/fromY.
			RenderLine.GetRenderLineParams(this, renderObj.Style, fromX, fromY, toX, toY, line, out posX, out posY, out width, out height, out x1, out y1, out x2, out y2);

			renderObj.Width = width;
			renderObj.Height = height;
			renderObj.Line.X1 = x1;
			renderObj.Line.Y1 = y1;
			renderObj.Line.X2 = x2;
			renderObj.Line.Y2 = y2;

			// The width and height were set on the object itself above, so the overload without
			// explicit dimensions is used.
			RenderDirect(posX, posY, renderObj);
		}

		/// <summary>
		/// Renders a line on a virtual canvas.
		/// </summary>
		/// <param name="fromX">Horizontal starting position.</param>
		/// <param name="fromY">Vertical starting position.</param>
		/// <param name="toX">Horizontal ending position.</param>
		/// <param name="toY">Vertical ending position.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectLine(Unit fromX, Unit fromY, Unit toX, Unit toY, Color lineColor, Unit lineThickness)
		{
			RenderDirectLine(fromX, fromY, toX, toY, new LineDef(lineThickness, lineColor));
		}

		/// <summary>
		/// Builds a polygon whose position is the bounding box of the points and whose own points
		/// are offsets from that box's top-left corner. All values are in millimetres. For example,
		/// points (10,20) and (30,5) give X=10, Y=5, Width=20 and Height=15, and the stored points
		/// become (0,15) and (20,0). The points sequence is enumerated twice, so it must yield the
		/// same items, in the same order, both times.
		/// </summary>
		RenderPolygon CreateRenderPolygon(IEnumerable points, bool closed)
		{
			int n = 0;
			double minX = double.MaxValue;
			double maxX = double.MinValue;

			double minY = double.MaxValue;
			double maxY = double.MinValue;

			// The first pass checks that every point is absolute and collects the bounds. A
			// relative coordinate throws here, before any object is created.
			foreach (UnitPoint up in points)
			{
				if (up.X.IsAbs && up.Y.IsAbs)
				{
					// Converting to millimetres at the creation DPI puts points given in mixed
					// units on one scale before min/max are compared.
					double x = ConvertUnit(up.X, UnitTypeEnum.Mm, CreationDpi);
					double y = ConvertUnit(up.Y, UnitTypeEnum.Mm, CreationDpi);

					minX = Math.Min(minX, x);
					minY = Math.Min(minY, y);

					maxX = Math.Max(maxX, x);
					maxY = Math.Max(maxY, y);
					n++;
				}
				else
					throw new Exception(Strings.TelviLor.Errors.RenderDirectPolygon);
			}

			// The count gathered in the first pass sizes the array. It matches the second pass
			// only if the sequence is stable between enumerations.
			var unitPoints = new UnitPoint[n];

			n = 0;
			// No absolute check is needed here, because the first pass has already thrown on any
			// non-absolute point.
			foreach (UnitPoint up in points)
			{
				double x = ConvertUnit(up.X, UnitTypeEnum.Mm, CreationDpi);
				double y = ConvertUnit(up.Y, UnitTypeEnum.Mm, CreationDpi);

				// Subtracting the minimum moves each point into the polygon's local space, so the
				// top-left of the bounds becomes (0,0).
				unitPoints[n++] = new UnitPoint(new Unit(x - minX, UnitTypeEnum.Mm), new Unit(y - minY, UnitTypeEnum.Mm));
			}

			return new RenderPolygon(this)
			{
				X = new Unit(minX, UnitTypeEnum.Mm),
				Y = new Unit(minY, UnitTypeEnum.Mm),
				Width = new Unit(maxX - minX, UnitTypeEnum.Mm),
				Height = new Unit(maxY - minY, UnitTypeEnum.Mm),
				Line = {Points = unitPoints, Closed = closed}
			};
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="closed">Indicates whether figure is closed or not (whether begin and end points are connected or not).</param>
		/// <param name="style">Shape style.</param>
		public void RenderDirectPolygon(IEnumerable points, bool closed, Style style)
		{
			var renderObj = CreateRenderPolygon(points, closed);
			renderObj.Style.AssignNonInheritedFrom(style);
			// The polygon's own X and Y, taken from the point bounds, serve as the render
			// position, so the points themselves fix where the shape lands.
			RenderDirect(renderObj.X, renderObj.Y, renderObj);
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectPolygon(IEnumerable points, LineDef line, Color fillColor)
		{
			// The figure is closed only when a fill colour is given. Transparent, the default of
			// the shorter overloads, counts as non-empty here only if Utils.IsColorEmpty says so.
			var renderObj = CreateRenderPolygon(points, !Utils.IsColorEmpty(fillColor));
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillColor = fillColor;
			RenderDirect(renderObj.X, renderObj.Y, renderObj);
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="line">The outline pen of the object.</param>
		/// <param name="fillBrush">The <see cref="Brush"/> to fill the object.</param>
		public void RenderDirectPolygon(IEnumerable points, LineDef line, Brush fillBrush)
		{
			// A non-null brush makes the figure closed so that it can be filled. A null brush
			// gives an open polyline.
			var renderObj = CreateRenderPolygon(points, fillBrush != null);
			renderObj.Style.ShapeLine = line;
			renderObj.Style.ShapeFillBrush = fillBrush;
			RenderDirect(renderObj.X, renderObj.Y, renderObj);
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="line">The outline pen of the object.</param>
		public void RenderDirectPolygon(IEnumerable points, LineDef line)
		{
			RenderDirectPolygon(points, line, Color.Transparent);
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		/// <param name="fillColor">The <see cref="Color"/> to fill the object.</param>
		public void RenderDirectPolygon(IEnumerable points, Color lineColor, Unit lineThickness, Color fillColor)
		{
			RenderDirectPolygon(points, new LineDef(lineThickness, lineColor), fillColor);
		}

		/// <summary>
		/// Renders a polygon on a virtual canvas.
		/// </summary>
		/// <param name="points">Points describing a shape.</param>
		/// <param name="lineColor">Outline color of the object.</param>
		/// <param name="lineThickness">Outline thickness of the object.</param>
		public void RenderDirectPolygon(IEnumerable points, Color lineColor, Unit lineThickness)
		{
			RenderDirectPolygon(points, lineColor, lineThickness, Color.Transparent);
		}
		#endregion RenderDirectGraphics... methods

		#region Export, Print methods

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object according to the parameters.
		/// </summary>
		/// <param name="fileName">The name of the target file.</param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is <strong>null</strong>, all
		/// pages are exported.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <seealso cref="OutputRange"/>
		public void Export(string fileName, OutputRange outputRange, bool showProgress)
		{
			Export(fileName, null, outputRange, showProgress);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object according to the parameters.
		/// </summary>
		/// <param name="fileName">The name of the target file.</param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		public void Export(string fileName, bool showProgress)
		{
			Export(fileName, null, null, showProgress);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object according to the parameters.
		/// </summary>
		/// <param name="fileName">
		/// The name of the target file. File extension
		/// is used to choose <see cref="ExportProvider"/> registered for exporting filename.
		/// </param>
		/// <seealso cref="ExportProviders"/>
		public void Export(string fileName)
		{
			Export(fileName, null, null, false);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object according to the parameters.
		/// </summary>
		/// <param name="stream">The name of the target <see cref="Stream">stream</see>.</param>
		/// <param name="exportProvider"><see cref="ExportProvider"/> to be used for exporting.</param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		public void Export(Stream stream, ExportProvider exportProvider, bool showProgress)
		{
			Export(stream, exportProvider, null, showProgress);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object according to the parameters.
		/// </summary>
		/// <param name="stream">The name of the target <see cref="Stream">stream</see>.</param>
		/// <param name="exportProvider"><see cref="ExportProvider"/> to be used for exporting.</param>
		public void Export(Stream stream, ExportProvider exportProvider)
		{
			Export(stream, exportProvider, null, false);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object
		/// to the given file using the specified <see cref="ExportProvider"/> and
		/// according to the parameters.
		/// </summary>
		/// <param name="fileName">The name of the target file.</param>
		/// <param name="exportProvider"><see cref="ExportProvider"/> to be used for exporting,
		/// if <strong>null</strong>, the target file extension is used to determine the
		/// appropriate<br/>
		/// <see cref="ExportProvider"/>. The <see cref="ExportProvider"/> should be
		/// registered in <see cref="ExportProviders"/>.
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are exported.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <seealso cref="OutputRange"/>
		/// <seealso cref="ExportProviders"/>
		public void Export(string fileName, ExportProvider exportProvider, OutputRange outputRange, bool showProgress)
		{
			// With no provider given, the provider is chosen by the file extension. Substring(1)
			// drops the leading dot, so "report.pdf" looks up "pdf". The file name must therefore
			// have an extension.
			if (exportProvider == null)
			{
				string fileExt = Path.GetExtension(fileName).Substring(1);
				exportProvider = ExportProviders.RegisteredProviders[fileExt];
				// An extension with no registered provider throws with the extension in the
				// message.
				if (exportProvider == null)
				{
					throw new Exception(string.Format(Strings.TelviLor.Errors.CantDetermineExportProvider, fileExt));
				}
			}
			// Makes sure pages exist before exporting, so exporting a document that was never
			// generated still produces output.
			ReflowIfEmpty();

			Exporter e = exportProvider.NewExporter();

			e.Document = this;
			// A null range means every page.
			e.Range = outputRange == null ? OutputRange.All : outputRange;
			// Options are never shown here, so export runs without a settings dialog.
			e.ShowOptions = false;
			if (showProgress)
			{
				// With progress, the export runs through the progress window. Otherwise it runs
				// directly on the calling thread.
				ProgressForm.DoExport(e, fileName);
			}
			else
				e.Export(fileName);
		}

		/// <summary>
		/// Exports the <see cref="TelviLor"/> object
		/// to the given <see cref="Stream">stream</see> using
		/// the specified <see cref="ExportProvider"/> and
		/// according to the parameters.
		/// </summary>
		/// <param name="stream">The name of the target <see cref="Stream">stream</see>.</param>
		/// <param name="exportProvider">
		/// <see cref="ExportProvider"/> to be used for exporting,
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are exported.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <seealso cref="OutputRange"/>
		/// <seealso cref="ExportProviders"/>
		public void Export(Stream stream, ExportProvider exportProvider, OutputRange outputRange, bool showProgress)
		{
			// Unlike the file overload, there is no extension to fall back on, so exportProvider
			// must be non-null.
			ReflowIfEmpty();

			Exporter e = exportProvider.NewExporter();
			e.Document = this;
			e.Range = outputRange == null ? OutputRange.All : outputRange;
			e.ShowOptions = false;
			if (showProgress)
			{
				ProgressForm.DoExport(e, stream);
			}
			else
				e.Export(stream);
		}

		/// <overloads>P</overloads>
		/// <summary>
		/// Prints the <see cref="TelviLor"/> object.
		/// </summary>
		public void Print()
		{
			// call print
			Print(new PrinterSettings(), null, null, false);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// to the specified printer.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		public void Print(PrinterSettings printerSettings)
		{
			// call print
			Print(printerSettings, null, null, false);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// to the specified printer.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		public void Print(PrinterSettings printerSettings, bool showProgress)
		{
			// call print
			Print(printerSettings, null, null, showProgress);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// with the given parameters.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are printed.
		/// </param>
		/// <seealso cref="OutputRange"/>
		public void Print(PrinterSettings printerSettings, OutputRange outputRange)
		{
			// call print
			Print(printerSettings, null, outputRange, false);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// with the given parameters.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are printed.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <seealso cref="OutputRange"/>
		public void Print(PrinterSettings printerSettings, OutputRange outputRange, bool showProgress)
		{
			// call print
			Print(printerSettings, null, outputRange, showProgress);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// with the given parameters.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="defaultPageSettings">
		/// A contained <see cref="PageSettings">default page setting object</see>
		/// that reflects the customized page settings
		/// of the <see cref="PrintDocument"/>. This value
		/// can be <strong>null</strong>.
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are printed.
		/// </param>
		/// <seealso cref="OutputRange"/>
		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, OutputRange outputRange)
		{
			// call print
			Print(printerSettings, defaultPageSettings, outputRange, false);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// with the given parameters.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="defaultPageSettings">
		/// A contained <see cref="PageSettings">default page setting object</see>
		/// that reflects the customized page settings
		/// of the <see cref="PrintDocument"/>. This value
		/// can be <strong>null</strong>.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, bool showProgress)
		{
			// call print
			Print(printerSettings, defaultPageSettings, null, showProgress);
		}


		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// with the given parameters.
		/// </summary>
		/// <param name="printerSettings">
		/// <see cref="PrinterSettings"/> that represents
		/// the printer to which you print.
		/// </param>
		/// <param name="defaultPageSettings">
		/// A contained <see cref="PageSettings">default page setting object</see>
		/// that reflects the customized page settings
		/// of the <see cref="PrintDocument"/>. This value
		/// can be <strong>null</strong>.
		/// </param>
		/// <param name="outputRange">
		/// <see cref="OutputRange"/> to be output. If this value is
		/// <strong>null</strong>, all pages are printed.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <seealso cref="OutputRange"/>
		public void Print(PrinterSettings printerSettings, PageSettings defaultPageSettings, OutputRange outputRange, bool showProgress)
		{
			// Pages are built if needed, before the print manager reads them.
			ReflowIfEmpty();
			// call print

            var pm = new C1PrintManager();
			// Forwards the print manager's progress to this document's long-operation handling, so
			// document listeners can cancel printing.
			pm.LongOperation += pm_LongOperation;
			pm.Document = this;
			pm.Range = outputRange == null ? OutputRange.All : outputRange;
			if (showProgress)
			{
				ProgressForm.DoPrint(pm, printerSettings, defaultPageSettings);
			}
			else
			{
				pm.Print(printerSettings, defaultPageSettings);
			}
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object
		/// using <see cref="PrintDialog"/> with all pages in <see cref="Range"/>.
		/// </summary>
		/// <returns>
		/// <strong>true</strong> if the print operation succeeded,
		/// <strong>false</strong> if it was canceled.
		/// </returns>
		public bool PrintDialog()
		{
			return PrintDialog(null, null, true);
		}

		/// <summary>
		/// Prints the <see cref="TelviLor"/> object using <see cref="PrintDialog"/>.
		/// </summary>
		/// <param name="printerSettings"><see cref="PrinterSettings"/> that represents
		/// the printer to which you print.  Can be <strong>null</strong>.
		/// </param>
		/// <param name="selectedPageNumbers">This list of page numbers will be printed
		/// when <strong>Selected Pages</strong> option is chosen in PrintDialog,
		/// can be <strong>null</strong>.
		/// </param>
		/// <param name="showProgress">Indicates whether to show progress dialog.</param>
		/// <returns>
		/// <strong>true</strong> if the print operation succeeded,
		/// <strong>false</strong> if it was canceled.
		/// </returns>
		public bool PrintDialog(PrinterSettings printerSettings, int[] selectedPageNumbers, bool showProgress)
		{
			// A document that is generating or otherwise busy cannot be printed. This is reported
			// as false, the same as a cancelled dialog.
			if (BusyState != BusyStateEnum.NotBusy)
				return false;
			PrintDocument pd = null;
			System.Windows.Forms.PrintDialog dlg = null;
			// This snapshot lets the code detect, after the dialog closes, whether the user
			// changed page settings.
			C1PageSettings oldPageSettings = PageLayout.PageSettings.Clone();
			if (printerSettings == null)
				printerSettings = new PrinterSettings();
			pd = new PrintDocument();
			// A clone is used so that choices made in the dialog do not alter the caller's
			// PrinterSettings object.
			pd.PrinterSettings = (PrinterSettings)printerSettings.Clone();
			var defaultPageSettings = PageLayout.PageSettings.ToPageSettings(this, pd.PrinterSettings);
			// Adjusts the paper size in the document's page settings to match the chosen printer
			// before the dialog shows them.
			PrintingUtil.AdjustPaperSize(defaultPageSettings, pd.PrinterSettings);
			pd.DefaultPageSettings = defaultPageSettings;
			dlg = new System.Windows.Forms.PrintDialog();
			dlg.Document = pd;
			// When pages exist, the dialog's page range is limited to 1..page count. From and To
			// are clamped into that range, and a 0 value stands for "not set".
			if (Pages.Count > 0)
			{
				dlg.PrinterSettings.MinimumPage = 1;
				dlg.PrinterSettings.MaximumPage = Pages.Count;
				if (dlg.PrinterSettings.FromPage == 0)
					dlg.PrinterSettings.FromPage = 1;
				else
					dlg.PrinterSettings.FromPage = Math.Max(dlg.PrinterSettings.FromPage, dlg.PrinterSettings.MinimumPage);

				if (dlg.PrinterSettings.ToPage == 0)
					dlg.PrinterSettings.ToPage = Pages.Count;
				else
					dlg.PrinterSettings.ToPage = Math.Min(dlg.PrinterSettings.ToPage, dlg.PrinterSettings.MaximumPage);
			}
			else
			{
				// With no pages yet, the total is unknown, so a large upper bound of 32000 is used
				// instead of the page count.
				dlg.PrinterSettings.MinimumPage = 1;
				dlg.PrinterSettings.MaximumPage = 32000;
				if (dlg.PrinterSettings.FromPage == 0)
				{
					dlg.PrinterSettings.FromPage = 1;
				}
				else
				{
					dlg.PrinterSettings.FromPage = Math.Max(dlg.PrinterSettings.FromPage, dlg.PrinterSettings.MinimumPage);
				}

				if (dlg.PrinterSettings.ToPage == 0)
				{
					dlg.PrinterSettings.ToPage = dlg.PrinterSettings.MaximumPage;
				}
				else
				{
					dlg.PrinterSettings.ToPage = Math.Min(dlg.PrinterSettings.ToPage, dlg.PrinterSettings.MaximumPage);
				}
			}

			dlg.AllowPrintToFile = true;
			// The Selection option is offered only when there is at least one page number to
			// print.
			dlg.AllowSelection = selectedPageNumbers != null && selectedPageNumbers.Length > 0;
			dlg.AllowSomePages = true;

			// IntPtr.Size of 8 means a 64-bit process. The extended dialog is used there.
			if (IntPtr.Size == 8)
				dlg.UseEXDialog = true;

			if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return false;
			// The page settings are read back from the dialog's document, which holds any change
			// the user made to paper or orientation.
			var newPageSettings = new C1PageSettings(dlg.Document.DefaultPageSettings);

			// Settings are applied only if they changed and the document can be reflowed. A
			// document that is not reflowable keeps its layout and prints as it is.
			if (!newPageSettings.Compare(oldPageSettings) && Reflowable)
			{
				PageLayout.PageSettings = newPageSettings;
				// Reflow is costly, so it runs only when the layout itself differs. A change that
				// keeps the same layout only updates the settings.
				if (!newPageSettings.IsSameLayout(oldPageSettings))
					Reflow();
			}

			OutputRange range;
			switch (dlg.PrinterSettings.PrintRange)
			{
				case PrintRange.AllPages:
					range = OutputRange.All;
					break;
				case PrintRange.Selection:
                    // This is reached only when AllowSelection was true, so selectedPageNumbers is
                    // non-empty here.
                    range = new OutputRange(selectedPageNumbers);
					break;
				case PrintRange.SomePages:
					range = new OutputRange(dlg.PrinterSettings.FromPage, dlg.PrinterSettings.ToPage);
					break;
				// Any other print-range value is treated as not printable and reported as false.
				default:
					return false;
			}

			// The printer settings from the dialog are passed on, so the chosen printer, copies
			// and range apply. True is returned once printing has been started.
			Print(dlg.PrinterSettings, dlg.PrinterSettings.DefaultPageSettings, range, showProgress);

			return true;
		}

		/// <summary>
		/// OnLongOperation returns true to continue, so its result is inverted to set Cancel.
		/// </summary>
		private void pm_LongOperation(object sender, C1.Win.LongOperationEventArgs e)
		{
			e.Cancel = !OnLongOperation(e.Complete, e.CanCancel);
		}

		#endregion Export, Print methods

		/// <overloads>A specified bottom area to the current document.</overloads>
		/// <summary>
		/// Advance block flow area with the specified distance.
		/// </summary>
		/// <param name="distance">Distance to advance.</param>
		public void AdvanceBlockFlow(Unit distance)
		{
			// Only absolute distances are accepted, because the spacer's height must be known
			// without layout context.
			if (!distance.IsAbs)
				throw new ArgumentException();

			// Advancing the flow is valid only in the start/end document-building mode.
			CheckStartEndDocMode();

			// An empty area of the given height pushes later block content down by distance.
			var renderObj = new RenderArea(this);
			renderObj.Width = Unit.Empty;
			renderObj.Height = distance;
			// SplitIfNeeded lets the spacer break across a page boundary instead of moving whole
			// to the next page.
			renderObj.SplitVertBehavior = SplitBehaviorEnum.SplitIfNeeded;
			_body.RenderBlock(renderObj);
		}

        /// <summary>
        /// Gets a metafile representation of a page using the specified index of the page.
        /// </summary>
        /// <param name="pageNo">The index of the page to convert.</param>
        /// <returns>An <see cref="System.Drawing.Imaging.Metafile"/> representing the page.</returns>
        /// <remarks>
        /// It may be very costly to use this property on each separate page within PrintPage event handler, 
        /// because a new Metafile object will be created each time. 
        /// </remarks>
		public Metafile PageAsMetafile(int pageNo)
		{
			// Returns null, not an exception, for a page number that is not found.
			C1Page page = FindPageByPageNo(pageNo);
			if (null == page)
				return null;
			// A new Metafile is created on every call, so the caller owns it and should dispose
			// it.
			return page.AsMetafile(CreationGraphics, EmfType, true, true);
		}

		/// <summary>
		/// Converts document lengths with <see cref="UnitTypeEnum.Default"/> unit type to the
		/// absolute length with the document default unit (<see cref="DefaultUnit"/>).
		/// </summary>
		/// <param name="length">Length to convert.</param>
		/// <param name="font">The font used to lookup missing font values.</param>
		/// <returns>Absolute value of the length.</returns>
		public double GetLengthAbsValue(LengthAbs length, Font font)
		{
			return GetLengthAbsValue(length, font, DefaultUnit, ResolvedUnit, CreationDpi);
		}

		/// <summary>
		/// Converts document lengths with <see cref="UnitTypeEnum.Default"/> unit type to the
		/// absolute length with the document default unit (<see cref="DefaultUnit"/>).
		/// </summary>
		/// <param name="length">Length to convert.</param>
		/// <param name="style">The style to used during the lookup of missing font values.</param>
		/// <param name="context">The context used to evaluate relative values.</param>
		/// <returns>Absolute value of the length.</returns>
		public double GetLengthAbsValue(LengthAbs length, Style style, IScriptContext context)
		{
			return GetLengthAbsValue(length, style, context, DefaultUnit, ResolvedUnit, CreationDpi);
		}

		/// <summary>
		/// Returns <see cref="C1AnchorInfo"/> of the given anchor.
		/// </summary>
		/// <param name="anchorName">The name of an anchor.</param>
		/// <returns>Anchor information.</returns>
		public C1AnchorInfo FindAnchor(string anchorName)
		{
			C1AnchorInfo anchorInfo = null;

			#region Find anchor in current document
			// Anchors known to the multi-document handler take priority over a search of this
			// document's body.
			if (DocHandler != null)
			{
				anchorInfo =
					DocHandler.MultiDocument.FindAnchor(anchorName);
			}

			if (null != anchorInfo)
				return anchorInfo;
			// With no body children there is nothing to search.
			if (!_body.HasChildren)
				return null;

			C1Anchor anchor;

			RenderObject ro = _body.Children.FindByAnchorName(anchorName, out anchor);
			if (ro == null)
				return null;
			// An object that has not been laid out has no fragments, so it has no page position to
			// report.
			if (!ro.HasFragments)
				return null;

			// find the first fragment
			foreach (RenderFragment frag in ro.Fragments)
			{
				RectangleD anchorRect = RectangleD.Empty;
				bool isAnchorOnFragment = false;
				frag.GetAnchorRect(anchor, ref anchorRect,
					ref isAnchorOnFragment);

				// The first fragment that holds the anchor wins. Later fragments of a split object
				// are ignored.
				if (isAnchorOnFragment)
				{
					// The anchor rectangle is relative to its fragment. Each ancestor's bounds
					// plus inner offset are added while walking up to the root, which turns it
					// into page coordinates.
					RenderFragment pf = frag;
					do
					{
						anchorRect.Offset(
							pf.Bounds.Left + pf.InnerLeft,
							pf.Bounds.Top + pf.InnerTop
							);
						pf = pf.Parent;
					} while (null != pf);

					// The page is taken from the starting fragment, not from the outermost parent.
					return new C1AnchorInfo(anchor, frag.PageArea.Page, anchorRect);
				}
			}
			#endregion

			return null;
		}

		/// <summary>
		/// Finds the first previous or next rendered page for a page with the specified index containing input fragment for a spell checking.
		/// </summary>
		/// <param name="startPageIndex">Zero-based page number to start the search from.</param>
		/// <param name="forward">Indicates whether to search forward or backward from specified <paramref name="startPageIndex"/>.</param>
		/// <returns>Input fragment or <strong>null</strong> if input fragment is not found in document from specified <paramref name="startPageIndex"/>.</returns>
		public RenderInputFragment FindInputFragment(int startPageIndex, bool forward)
		{
			// The forward search returns the first input fragment on the first page that has one.
			// The backward search returns the last one, so stepping in either direction visits
			// fields in order.
			if (forward)
			{
				for (int i = startPageIndex; i < Pages.Count; i++)
				{
					var fragments = Pages[i].GetInputFragments(true);
					if (fragments.Length > 0)
						return fragments[0];
				}
			}
			else
			{
				// startPageIndex must be a valid page index here, because it is used to index
				// Pages directly.
				for (int i = startPageIndex; i >= 0; i--)
				{
					var fragments = Pages[i].GetInputFragments(true);
					if (fragments.Length > 0)
						return fragments[fragments.Length - 1];
				}
			}

			return null;
		}

		#region Print document

		/// <summary>
		/// Gets a <see cref="System.Drawing.Printing.PrintDocument"/> that prints this document.
		/// </summary>
		[Browsable(false), XmlIgnore, DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Printing.PrintDocument Document
		{
			get
			{
				// The print document is created once and reused.
				if (_printDoc == null)
				{
					_printDoc = new PrintDoc(this);
				}

				// Properties are copied again on every get, so changes made to this document after
				// the first access are picked up.
				_printDoc.CopyPropertiesFromC1Document();
				return _printDoc;
			}
		}
		#endregion

		#region Font support public interface
		/// <summary>
		/// Gets or sets a value that indicates whether should all document fonts should be
		/// embedded in document on document generation.
		/// </summary>
		/// <seealso cref="FontHandling"/>
		[Browsable(false), Obsolete("Use FontHandling instead.")]
		[XmlAttribute]
		public bool AutoEmbedFonts
		{
			get
			{
				// This obsolete flag maps only to EmbedFonts. Setting it to false resets
				// FontHandling to None, whatever other mode was set before.
				return FontHandling == FontHandling.EmbedFonts;
			}
			set
			{
				FontHandling = value ? FontHandling.EmbedFonts : FontHandling.None;
			}
		}

		/// <summary>
		/// Gets or sets value specifying how fonts used in this document should be handled.
		/// </summary>
		[XmlIgnore, Browsable(false)]
		public FontHandling FontHandling
		{
			get
			{
				return _fontProcessingOptions.FontHandling;
			}
			set
			{
				_fontProcessingOptions.FontHandling = value;
			}
		}

		#endregion

		#region Progress public members

		/// <summary>
		/// Gets a value indicating whether the page count is final on <see cref="TelviLor.GeneratePageComplete"/> event raising.
		/// If <strong>false</strong> then this event is raised for the last time at the end of second stage.
		/// </summary>
		/// <seealso cref="TelviLor.GeneratePageComplete"/>
		[Browsable(false)]
		public bool IsPageCountFinal
		{
			get
			{
				// Outside generation, the count is reported as final.
				if (!IsGenerating)
					return true;
				// The count is final only during the page-count update stage. Earlier counts may
				// still change.
				return _progressStage == ProgressStageEnum.UpdatePageCount;
			}
		}

		/// <summary>
		/// Gets percentage of document generation progress that lays in [0,1] interval.
		/// </summary>
		[Browsable(false)]
		public double GeneratingComplete
		{
			get
			{
				// Outside generation, progress is reported as complete (1).
				if (!IsGenerating)
					return 1;
				switch (_progressStage)
				{
					// Generation fills the first c_GenerationStagePercent share. For example, 3 of
					// 4 items done gives 0.75 of that share. In start/end mode there is no known
					// total, so a virtual figure based on the current page count is used instead.
					// A zero maximum gives 0 rather than a division by zero.
					case ProgressStageEnum.GenerateDocument:
                        return (IsStartEndDocMode ? 
                            Utils.GetVirtualProgress(_pages.Count) :
							_progressMax == 0 ? 0 :(double)_progressCur / (double)_progressMax)
                            * c_GenerationStagePercent;
					// The page-count update stage adds its own share on top of the finished
					// generation share. Its fraction is 0 when there is no maximum.
					case ProgressStageEnum.UpdatePageCount:
                        return (_progressMax == 0 ? 0 : (double)_progressCur / (double)_progressMax) * 
							c_UpdatePageCountStagePerce + c_GenerationStagePercent;
					default:
						return 1;
				}
			}
		}
		#endregion

		/// <summary>
		/// Provides storage info of user defined variable.
		/// </summary>
		[XmlIgnore, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object UserData
		{
			get
			{
				return _userData;
			}
			set
			{
				_userData = value;
			}
		}

		#region IScriptContext Members

		/// <summary>
		/// Gets embedded in document fonts collection.
		/// </summary>
		[C1TypeSerialization(C1TypeSerializationEnum.Content), Browsable(false)]
		[C1OpenXmlSerialization("embeddedfonts.xml")]
		public EmbeddedFontCollection EmbeddedFonts
		{
			get
			{
				return _embeddedFonts;
			}
		}

		/// <summary>
		/// Gets a collection of document fonts.
		/// </summary>
		[XmlElement("DocumentFonts"), C1TypeSerialization(C1TypeSerializationEnum.Content), Browsable(false)]
		public DocumentFontCollection DocumentFonts
		{
			get
			{
				return _documentFonts;
			}
		}

		/// <summary>
		/// Gets a collection of system tag values.
		/// </summary>
		[Browsable(false)]
		public SystemTagCollection SystemTags
		{
			get
			{
				return _systemTags;
			}
		}
		#endregion

		#region IC1SerializableObject Members

		/// <summary>
		/// Gets a document usage counter.
		/// </summary>
		[XmlElement("UsageInfo"), C1TypeSerialization(C1TypeSerializationEnum.None), Browsable(false)]
		public UsageInfo UsageInfo
		{
			get
			{
				return _usageInfo;
			}
		}

		#endregion

		/// <summary>
		/// Returns true if <see cref="TelviLor.GenerateDocument"/> event handler is defined, false otherwise.
		/// </summary>
		/// <seealso cref="TelviLor.GenerateDocument"/>
		[Browsable(false)]
		public bool HasGenerateDocumentHandler
		{
			get
			{
				// This reports only whether a handler is attached, not whether it has run.
				return _generateDocument != null;
			}
		}

		/// <summary>
		/// Gets the registered <see cref="ExportProvider"/> objects.
		/// </summary>
		[Browsable(false)]
		public ExportProviders ExportProviders
		{
			get
			{
				// This is a shared registry, not a per-document list, so providers registered here
				// are visible to every document.
				return ExportProviders.RegisteredProviders;
			}
		}
	}
}
