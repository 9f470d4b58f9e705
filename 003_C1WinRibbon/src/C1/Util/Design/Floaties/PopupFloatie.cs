/*
 * A borderless form that pops up a tool strip beside its owner and can show a help label beneath
 * it. On each timer tick, OnTimerTick decides visibility. Once the owner reports the pointer
 * inside for AutoPopupDelay, the form shows; while shown it follows the owner's opacity; it hides
 * when it can no longer show. The help label is then refreshed from the tool strip item under the
 * cursor, or from the form's own Text. Layout stacks the panel holding the tool strip above the
 * help label, sizes the form to enclose both, and clips the window region to those two rectangles.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;

// ReSharper disable once CheckNamespace

namespace C1.Util.Design.Floaties
{
    /// <summary>
    /// Popup floatie.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    [SmartAssembly.Attributes.DoNotObfuscateType]
    internal class PopupFloatie : FloatieBase
    {
        /// <summary>
        /// Time at which the owner first reported the pointer inside while the form was hidden.
        /// DateTime.MinValue means no wait is under way; it is reset whenever the floatie cannot
        /// show.
        /// </summary>
        private DateTime _insideOwner = DateTime.MinValue;
        private bool _helpVisible;
        /// <summary>
        /// How long the pointer must stay inside the owner before the hidden floatie appears; 500
        /// ms unless changed.
        /// </summary>
        private TimeSpan _autoPopupDelay = TimeSpan.FromMilliseconds(500);

        /// <summary>
        /// Owner opacity below this keeps a hidden floatie hidden and hides a shown one.
        /// </summary>
        private const double MinOpacity = 0.01;
        /// <summary>
        /// Owner opacity at or above this makes the floatie snap to full opacity; HasShadow
        /// compares the floatie's own Opacity with it.
        /// </summary>
        private const double MinShadowedOpacity = 0.8;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Auto popup

        public TimeSpan AutoPopupDelay
        {
            get { return _autoPopupDelay; }
            set { _autoPopupDelay = value; }
        }
        #endregion Auto popup

        #region Constructors and overrides
        protected FloatieToolStrip m_toolStrip;
        protected Label m_help;
        protected Panel m_toolStripPanel;

        /// <summary>
        /// FloatieConstructed is called only here, after the protected constructor has done its
        /// layout. A subclass that calls the protected constructor directly does not reach this
        /// call.
        /// </summary>
        public PopupFloatie(IFloatieOwner owner)
            : this(owner, null)
        {
            FloatieConstructed();
        }

        /// <summary>
        /// Builds the designer controls, then empties the tool strip and lays it out at the origin
        /// while layout is suspended at all three levels, so sizing settles on resume. The
        /// VisibleChanged handler is attached last, so the label's initial hidden state raises no
        /// HelpVisibleChanged.
        /// </summary>
        protected PopupFloatie(IFloatieOwner owner, Type inheritor)
            : base(owner)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_toolStrip.SuspendLayout();
            m_help.SuspendLayout();
            SuspendLayout();

            Padding = Padding.Empty;

            m_toolStrip.Items.Clear();
            // Item tooltip text is shown in the help label by HandleHelpOnTimerTick rather than as
            // a system tooltip.
            m_toolStrip.ShowItemToolTips = false;
            _layout(true);

            m_toolStrip.ResumeLayout(true);
            m_help.ResumeLayout(true);
            ResumeLayout(true);

            m_help.VisibleChanged += new EventHandler(m_help_VisibleChanged);
        }

        /// <summary>
        /// With initial set, pins the panel and tool strip to the origin. It then sizes the panel
        /// to the tool strip less one pixel each way and places the help label under the panel,
        /// offset by the label's margins. Finally it sizes the form to enclose both, counting the
        /// help only while ShowingHelp is true. Example: a 100x30 panel and a 140x20 label with top
        /// margin 4 give a 140x54 form. Each assignment happens only when the value differs,
        /// because size and location changes raise layout again and OnLayout calls back into this
        /// method.
        /// </summary>
        private void _layout(bool initial)
        {
            SuspendLayout();

            if (initial)
            {
                m_toolStripPanel.Location = Point.Empty;
                m_toolStrip.Location = Point.Empty;
            }

            // assuming anchored at top-left
            m_toolStrip.PerformLayout();
            var toolSize = new Size(m_toolStrip.Width - 1, m_toolStrip.Height - 1);
            if (m_toolStripPanel.ClientSize != toolSize)
                m_toolStripPanel.ClientSize = toolSize;

            // position help directly below
            var helpPos = new Point(m_help.Margin.Left, m_toolStripPanel.Bottom + m_help.Margin.Top);
            if (m_help.Location != helpPos)
                m_help.Location = helpPos;

            // now resize the whole thing
            int sw, sh;
            if (ShowingHelp)
            {
                sw = Math.Max(m_toolStripPanel.Width, m_help.Width + m_help.Margin.Left);
                sh = m_toolStripPanel.Height + m_help.Height + m_help.Margin.Top;
            }
            else
            {
                sw = m_toolStripPanel.Width;
                sh = m_toolStripPanel.Height;
            }

            var size = new Size(sw, sh);
            if (Size != size)
                Size = size;

            ResumeLayout(false);
            // Runs after ResumeLayout(false) so the region is built from the final positions.
            _updateRegion();
        }

        /// <summary>
        /// Clips the window to the panel and help label rectangles, so the magenta transparency-key
        /// background outside them is neither painted nor receives mouse input. The label's
        /// rectangle is included even while it is hidden.
        /// </summary>
        private void _updateRegion()
        {
            var region = new Region();
            region.MakeEmpty();
            region.Union(new Rectangle(m_toolStripPanel.Location, m_toolStripPanel.Size));
            region.Union(new Rectangle(m_help.Location, m_help.Size));
            Region = region;
        }
        #endregion Constructors and overrides

        #region Help

        /// <summary>
        /// Help counts as shown only when enabled and the label has text. HideHelp empties the
        /// text, so hiding help also drops the label from the layout.
        /// </summary>
        private bool ShowingHelp { get { return ShowHelp && !string.IsNullOrEmpty(m_help.Text); } }

        private bool _showHelp = true;

        /// <summary>
        /// Turning help off hides and empties the label at once. Either change redraws the shadow
        /// to match the current outline.
        /// </summary>
        public bool ShowHelp
        {
            get
            {
                return _showHelp;
            }
            set
            {
                if (value != _showHelp)
                {
                    _showHelp = value;
                    if (!_showHelp)
                        HideHelp();
                    DrawShadow();
                }
            }
        }

        /// <summary>
        /// Mirrors the label's visibility as last recorded by m_help_VisibleChanged.
        /// </summary>
        public bool HelpVisible { get { return _helpVisible; } }

        /// <summary>
        /// Clearing the text as well as hiding makes ShowingHelp and GetRectangles treat the label
        /// as absent.
        /// </summary>
        protected void HideHelp()
        {
            m_help.Hide();
            m_help.Text = string.Empty;
        }

        /// <summary>
        /// Does nothing unless show is true. Takes the ToolTipText of the tool strip item under the
        /// cursor, or the form's Text when there is no such item. Non-empty text that differs from
        /// the current text is set, the label is shown, and the shadow is redrawn. Empty text hides
        /// the label, and the shadow is redrawn only if the label had been visible.
        /// </summary>
        protected void HandleHelpOnTimerTick(bool show)
        {
            if (show)
            {
                var pLocal = PointToClient(Cursor.Position);
                ToolStripItem item = ToolStrip.GetItemAt(pLocal);

                // While this item's drop-down is open, the form's own Text is used instead of the
                // item's tooltip.
                if (item is ToolStripDropDownItem item_ && item_.DropDown.Visible)
                {
                    item = null;
                }

                var text = (item == null) ? Text : item.ToolTipText;
                if (!string.IsNullOrEmpty(text))
                {
                    if (m_help.Text != text)
                    {
                        SuspendLayout();
                        m_help.SuspendLayout();
                        m_help.Text = text;
                        if (!m_help.Visible)
                        {
                            m_help.Show();
                        }
                        m_help.ResumeLayout(true);
                        ResumeLayout(true);
                        DrawShadow();
                    }
                }
                else
                {
                    var visible = m_help.Visible;
                    HideHelp();
                    if (visible)
                    {
                        DrawShadow();
                    }
                }
            }
        }

        /// <summary>
        /// Caches the label's visibility and forwards the change as HelpVisibleChanged.
        /// </summary>
        private void m_help_VisibleChanged(object sender, EventArgs e)
        {
            _helpVisible = m_help.Visible;
            if (HelpVisibleChanged != null)
            {
                HelpVisibleChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler HelpVisibleChanged;

        /// <summary>
        /// Once the form is hidden, its child label reports Visible as false. Re-running the
        /// handler therefore updates _helpVisible and notifies listeners.
        /// </summary>
        protected override void OnHidden()
        {
            base.OnHidden();
            if (_helpVisible)
                m_help_VisibleChanged(this, EventArgs.Empty);
        }
        #endregion Help

        #region Misc overrides

        /// <summary>
        /// Reports 1x1 so preferred-size layout never grows the form; the real size comes from
        /// _layout.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return new Size(1, 1);
        }

        public override FloatieToolStrip ToolStrip { get { return m_toolStrip; } }

        /// <summary>
        /// Returns the tool strip bounds, plus the help label bounds when help is enabled and the
        /// label has text, the same test ShowingHelp applies.
        /// </summary>
        protected override Rectangle[] GetRectangles()
        {
            if (_showHelp && !string.IsNullOrEmpty(m_help.Text))
                return new[] { ToolStrip.Bounds, m_help.Bounds };
            else
                return new[] { ToolStrip.Bounds };
        }

        /// <summary>
        /// Relays out only once FloatieOwner is set.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (FloatieOwner != null)
                _layout(false);
        }

        /// <summary>
        /// A shadow is used only above 0.8 opacity, the same threshold at which OnTimerTick snaps
        /// to full opacity.
        /// </summary>
        protected override bool HasShadow
        {
            get
            {
                return Opacity > MinShadowedOpacity;
            }
        }

        /// <summary>
        /// Each tick takes one of four branches. It hides the floatie when it cannot show, or when
        /// the pointer has left an owner that is not being tracked. If hidden and the owner is
        /// opaque enough, it waits AutoPopupDelay and then shows. If shown and not tracking, it
        /// follows the owner's opacity. While tracking, it forces full opacity. Help is refreshed
        /// last, and any exception is caught and ignored.
        /// </summary>
        protected override void OnTimerTick()
        {
            try
            {
                if (!CanShow() || (!IsTracking && !FloatieOwner.InsideOwner))
                {
                    _insideOwner = DateTime.MinValue;
                    if (Visible)
                        Hide();
                }
                else if (!Visible && (FloatieOwner.Opacity >= MinOpacity))
                {
                    if (_insideOwner == DateTime.MinValue)
                        _insideOwner = DateTime.Now;
                    // With the 500 ms default, a first inside report at t, then a tick at t+0.3 s,
                    // still waits; a tick at t+0.5 s shows the form.
                    if ((DateTime.Now - _insideOwner) >= AutoPopupDelay)
                    {
                        Show();
                        DrawShadow();
                    }
                }
                else if (!IsTracking)
                {
                    var opacity = FloatieOwner.Opacity;
                    // Owner opacity 0.85 becomes 1, 0.5 is copied as is, and 0.005 hides the
                    // floatie.
                    if (opacity >= MinShadowedOpacity)
                        opacity = 1;
                    if (opacity != Opacity)
                    {
                        if (opacity >= MinOpacity)
                        {
                            // The shadow is drawn or hidden only when crossing the 0.8 threshold
                            // actually changes HasShadow.
                            var oldHasShadow = HasShadow;
                            Opacity = opacity;
                            if (HasShadow != oldHasShadow)
                            {
                                if (HasShadow)
                                    DrawShadow();
                                else
                                    HideShadow();
                            }
                        }
                        else
                            Hide();
                    }
                }
                else if (Opacity != 1)
                {
                    Opacity = 1;
                    DrawShadow();
                }
                // Reached on every tick that did not throw; help is shown only while the form is
                // visible and help is enabled.
                HandleHelpOnTimerTick(Visible && ShowHelp);
            }
            catch
            {
            }
        }
        #endregion Misc overrides

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The magenta back color is also the transparency key, so form area not covered by the
        /// panel or label is see-through. The help label starts hidden and has a 4-pixel top
        /// margin, which _layout uses as the gap under the panel.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_toolStrip = new C1.Util.Design.Floaties.FloatieToolStrip();
            this.m_help = new System.Windows.Forms.Label();
            this.m_toolStripPanel = new System.Windows.Forms.Panel();
            this.m_toolStripPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_toolStrip
            // 
            this.m_toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStrip.Location = new System.Drawing.Point(14, 0);
            this.m_toolStrip.Name = "m_toolStrip";
            this.m_toolStrip.Padding = new System.Windows.Forms.Padding(2);
            this.m_toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_toolStrip.TabIndex = 0;
            this.m_toolStrip.Text = "m_toolStrip";
            // 
            // m_help
            // 
            this.m_help.AutoSize = true;
            this.m_help.BackColor = System.Drawing.SystemColors.Info;
            this.m_help.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_help.ForeColor = System.Drawing.SystemColors.InfoText;
            this.m_help.Location = new System.Drawing.Point(131, 49);
            this.m_help.Name = "m_help";
            this.m_help.Padding = new System.Windows.Forms.Padding(2);
            this.m_help.TabIndex = 1;
            this.m_help.Visible = false;
            this.m_help.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            // 
            // m_toolStripPanel
            // 
            this.m_toolStripPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_toolStripPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_toolStripPanel.Controls.Add(this.m_toolStrip);
            this.m_toolStripPanel.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripPanel.Margin = new System.Windows.Forms.Padding(5);
            this.m_toolStripPanel.Name = "m_toolStripPanel";
            this.m_toolStripPanel.Size = new System.Drawing.Size(64, 61);
            this.m_toolStripPanel.TabIndex = 2;
            // 
            // PopupFloatie
            // 
            this.MinimumSize = new System.Drawing.Size(1, 1);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Magenta;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(1, 1);
            this.ControlBox = false;
            this.Controls.Add(this.m_toolStripPanel);
            this.Controls.Add(this.m_help);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupFloatie";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.m_toolStripPanel.ResumeLayout(false);
            this.m_toolStripPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
