using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JalveVex.Olap.Windows.Forms;

#if WindowsCE
using JalveVex.Olap.WindowsCompactFramework;
#endif

namespace JalveVex.Olap.Windows.Forms {
	class Button : GridControl {
		DrawContentEventHandler drawContent = null;
		public class DrawContentEventArgs : EventArgs {
			Painter painter;
			public Painter Painter {
				get {
					return this.painter;
				}
			}

			Graphics graphics;
			public Graphics Graphics {
				get {
					return this.graphics;
				}
			}

			Rectangle region;
			public Rectangle Region {
				get {
					return this.region;
				}
			}

			public DrawContentEventArgs(Graphics graphics, Painter painter, Rectangle region) {
				this.graphics = graphics;
				this.painter = painter;
				this.region = region;
			}
		}
		public delegate void DrawContentEventHandler(object sender, DrawContentEventArgs e);

		public event DrawContentEventHandler DrawContent {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				drawContent += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				drawContent -= value;
			}
		}

		ButtonState state = ButtonState.Normal;
		public ButtonState State {
			get {
				return this.state;
			}
			set {
				this.state = value;
			}
		}

		public Button(DataCubeGrid grid) : base(grid) {
			this.Size = new Size(14, 14);
		}

		public override void OnPaint(Graphics graphics, Painter painter) {
			painter.DrawButton(graphics, new Rectangle(Location, Size), this.state);
			if(drawContent != null) {
				drawContent(this, new DrawContentEventArgs(graphics, painter, new Rectangle(Location, Size)));
			}
		}

		System.EventHandler click = null;

		public event System.EventHandler Click {
			[MethodImpl(MethodImplOptions.Synchronized)]
			add {
				click += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove {
				click -= value;
			}
		}

		public override void OnClick(Point mousePosition) {
			if(click != null) {
				if(this.State != System.Windows.Forms.ButtonState.Inactive) {
					click(this, new System.EventArgs());
				}
			}
		}
	}
}
