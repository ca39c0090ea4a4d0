/*
 * Keeps one borderless, topmost preview window that holds a MultiMap and shows without taking the
 * focus. Instance builds it on first use and again after disposal. FadeIn and FadeOut only set the
 * direction of a shared 30 ms timer that moves the opacity 0.2 a tick, so a full fade takes five
 * ticks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace DraneVio.Windows.Forms
{
	/// <summary>
	/// The one pop-up that shows a preview map beside the cursor. It fades in and out without
	/// taking the focus; Corner tells on which side of the cursor it stands.
	/// </summary>
	internal class FormPreviewToolTip : Form
	{
		private static FormPreviewToolTip instance;
		private MultiMap multiMap = new MultiMap();
		private ToolTipCorner corner = ToolTipCorner.TopLeft;
		private Timer fadeTimer = new Timer();
		private double fadeStep;

		private FormPreviewToolTip()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			this.Size = new Size(200, 150);
			this.Padding = new Padding(1);
			this.BackColor = Color.DimGray;
			this.multiMap.Dock = DockStyle.Fill;
			this.multiMap.BackColor = Color.White;
			this.multiMap.MapTool = MapTools.NONE;
			// EffectsTime 0 makes SetMapTo set the view at once rather than animate to it.
			this.multiMap.EffectsTime = 0;
			this.Controls.Add(this.multiMap);
			this.fadeTimer.Interval = 30;
			this.fadeTimer.Tick += new EventHandler(this.fadeTimer_Tick);
		}

		public static FormPreviewToolTip Instance
		{
			get
			{
				if (instance == null || instance.IsDisposed)
					instance = new FormPreviewToolTip();
				return instance;
			}
		}

		public MultiMap MultiMap
		{
			get { return this.multiMap; }
		}

		public ToolTipCorner Corner
		{
			get { return this.corner; }
			set { this.corner = value; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public void FadeIn()
		{
			if (!this.Visible)
			{
				// Only a hidden window starts from transparent; a FadeIn during a fade-out turns
				// it back from its current opacity.
				this.Opacity = 0;
				this.Show();
			}
			this.fadeStep = 0.2;
			this.fadeTimer.Start();
		}

		public void FadeOut()
		{
			this.fadeStep = -0.2;
			this.fadeTimer.Start();
		}

		private void fadeTimer_Tick(object sender, EventArgs e)
		{
			// Clamping ends each fade exactly at 0 or 1: 0.8 + 0.2 gives 1, which stops the timer,
			// and reaching 0 also hides the window.
			double opacity = Math.Max(0, Math.Min(1, this.Opacity + this.fadeStep));
			this.Opacity = opacity;
			if (opacity > 0 && opacity < 1)
				return;
			this.fadeTimer.Stop();
			if (opacity == 0)
				this.Hide();
		}
	}
}
