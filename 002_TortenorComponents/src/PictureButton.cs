/*
 * A PictureBox-based button that swaps among four images (normal, hover, pressed and disabled) as
 * the mouse and the Enabled state change, and can flip a checked state on each press. The mouse
 * and enabled-change overrides all pass through AssignImage. AssignImage gives disabled first
 * priority, then checked, then the requested state, and falls back to the normal image when its
 * choice is null. The image setters show their image at once only when it fits the current state,
 * and resize the control to that image in AutoSize mode.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tortenor.Components
{
	/// <summary>
	/// 状态
	/// </summary>
	public enum ButtonState{Normal=0,Over=1,Down=2,Unable=3};

	/// <summary>
	/// 图片按钮控件
	/// </summary>
	public class PictureButton : PictureBox
	{
		private Image _imageNormal;
		private Image _imageOver;
		private Image _imageDown;
		private Image _imageUnable;
		private bool _checked;
		private bool _autoChecked;
		/// <summary>
		/// 普通状态图片
		/// </summary>
		[Category("StateImages")]
		[Description("正常状态图片")]
		[DefaultValue(null)]
		public Image ImageNormal{
			set{	
				_imageNormal=value;
				// Applied whenever the control is enabled, even while checked; a null value keeps
				// the current picture.
				if (!(Enabled) || _imageNormal==null)
					return;
				Image=_imageNormal;
				AutoSizeImage();
			}
			get{ 
				return _imageNormal;
			}
		}
		/// <summary>
		/// 鼠标滑过状态图片
		/// </summary>
		[Category("StateImages")]
		[Description("鼠标滑过状态图片")]
		[DefaultValue(null)]
		public Image ImageOver{
			set{	
				_imageOver=value;
			}
			get{ 
				return _imageOver;
			}
		}
		/// <summary>
		/// 按下状态图片
		/// </summary>
		[Category("StateImages")]
		[Description("按下状态图片")]
		[DefaultValue(null)]
		public Image ImageDown{
			set{	
				_imageDown=value;
				// Shown at once only while checked and enabled, which is the case where
				// AssignImage would pick it.
				if (!(_checked) || !(Enabled) || _imageDown==null)
					return;
				Image=_imageDown;
				AutoSizeImage();
			}
			get{
				return _imageDown;
			}
		}
		/// <summary>
		/// 无效（不可用）状态图片
		/// </summary>
		[Category("StateImages")]
		[Description("无效状态图片")]
		[DefaultValue(null)]
		public Image ImageUnable{
			set{	
				_imageUnable=value;
				// Shown at once only while the control is disabled.
				if (Enabled || _imageUnable==null)
					return;
				Image=_imageUnable;
				AutoSizeImage();
			}
			get{
				return _imageUnable;
			}
		}
		/// <summary>
		/// 是否允许自动切换选中状态
		/// <remarks>必须设置各状态图片之后该属性才有意义
		/// </remarks>
		/// </summary>
		[Category("Checked")]
		[Description("是否允许自动切换选中状态")]
		[DefaultValue(false)]
		public bool AutoChecked{
			set{	
				_autoChecked=value;
			}
			get{ 
				return _autoChecked;
			}
		}
		/// <summary>
		/// 按钮选中状态
		/// </summary>
		[Category("Checked")]
		[Description("按钮选中状态")]
		[DefaultValue(false)]
		public bool Checked{
			set{

				_checked=value;
				// Sets Image directly, without checking Enabled or calling AutoSizeImage;
				// unchecking with no normal image leaves the pressed image shown.
				if (_checked && ImageDown!=null)
				{
					Image=_imageDown;
				}
				else
				{
					if (!_checked && _imageNormal!=null)
						Image=_imageNormal;
				}
			}
			get{ 
				return _checked;
			}
		}


		private System.ComponentModel.IContainer components = null;
		public PictureButton()
		{
			InitializeComponent();
			InitializePictureButton();

		}

		public PictureButton(System.ComponentModel.IContainer container)
		{
			///
			/// 必须支持此方法才能使 Windows.Forms 类组合设计器正常工作
			///
			container.Add(this);
			InitializeComponent();
			InitializePictureButton();
		}

		/// <summary>
		/// 初始化状态图片按钮
		/// </summary>
		private void InitializePictureButton()
		{
			// The default 75x23 size holds until an image is assigned through a setter that
			// resizes.
			Width=75;
			Height=23;
			SizeMode=PictureBoxSizeMode.AutoSize;
		}
		
		
		/// <summary>
		/// 图片大小自调
		/// </summary>
		private void AutoSizeImage()
		{
			// The control resizes only here, and only the image setters call this method, so
			// mouse-driven image changes keep the current size.
			if (Image!=null && SizeMode==PictureBoxSizeMode.AutoSize)
			{
				Width=Image.Width;
				Height=Image.Height;
			}
			
		}
		/// <summary>
		/// 处理鼠标滑入事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			AssignImage(ButtonState.Over);
		}
		/// <summary>
		/// 处理鼠标滑出事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			
			AssignImage(ButtonState.Normal);
		}
		/// <summary>
		/// 处理键按下事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			if (_autoChecked)
			{
				// The state is toggled before the image is chosen. Unchecked to checked picks the
				// pressed image via the checked branch. Checked to unchecked still picks it via
				// the Down case, and the Normal call on release then shows the normal image.
				_checked=!_checked;
			}
			AssignImage(ButtonState.Down);
		}
		/// <summary>
		/// 处理键松开事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);

			// On release the image returns to Normal, not Over, even if the cursor is still on the
			// control.
			AssignImage(ButtonState.Normal);
		}
		/// <summary>
		/// 处理有效状态改变事件
		/// </summary>
		/// <param name="e"></param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);

			if (Enabled)
			{
				AssignImage(ButtonState.Normal);
			}
			else
			{
				AssignImage(ButtonState.Unable);
			}
		}
		/// <summary>
		/// 根据不同状态赋图片
		/// <remarks>注意，不能确定那个状态下的图片，就将图片设置为普通状态图片</remarks>
		/// </summary>
		/// <param name="_state"></param>
		protected virtual void AssignImage(ButtonState _state)
		{
			if (!(Enabled))
			{
				Image=_imageUnable;
			}
			else if (_checked)
			{
				Image=_imageDown;
			}
			else
			{
				switch (_state)
				{
					case ButtonState.Over:
						Image=_imageOver;
						break;
					case ButtonState.Down:
						Image=_imageDown;
						break;
					default:
						Image=_imageNormal;
						break;
				}
			//去除不明图片时设为普通图片
			}
			
			// For example, hovering with no ImageOver, or being disabled with no ImageUnable,
			// yields null and falls back to the normal image.
			if (Image==null && _imageNormal!=null)
			{
				Image=_imageNormal;
			}

		}

		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container built in InitializeComponent is released only on an explicit dispose.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器会
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			components=new System.ComponentModel.Container();
		}
		#endregion
	}
}
