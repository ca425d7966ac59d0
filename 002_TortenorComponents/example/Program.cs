/*
 * Shows a window with two picture buttons, each given a coloured image with its state name for
 * every state: the first is enabled or disabled through a check box, the second flips its Checked
 * state on each press.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tortenor.Components.Example
{
	/// <summary>
	/// 图片按钮示例
	/// </summary>
	static class Program
	{
		/// <summary>
		/// 画一张状态图片：底色加状态名
		/// </summary>
		private static Image DrawImage(string text,Color color)
		{
			// The bitmap is handed to the button and not disposed, since the button goes on
			// showing it; its 80×30 size becomes the button's size, as the 40×20 images do in
			// PictureButtonTests.
			Bitmap bitmap=new Bitmap(80,30);
			using (Graphics g=Graphics.FromImage(bitmap))
			{
				g.Clear(color);
				g.DrawString(text,SystemFonts.DefaultFont,Brushes.White,4,8);
			}
			return bitmap;
		}

		/// <summary>
		/// 创建设置好四种状态图片的按钮
		/// </summary>
		private static PictureButton CreateButton(int x,int y)
		{
			PictureButton button=new PictureButton();
			button.Location=new Point(x,y);
			button.ImageNormal=DrawImage("Normal",Color.SteelBlue);
			button.ImageOver=DrawImage("Over",Color.DarkOrange);
			button.ImageDown=DrawImage("Down",Color.SeaGreen);
			button.ImageUnable=DrawImage("Unable",Color.Gray);
			return button;
		}

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Form form=new Form();
			form.Text="PictureButton 示例";
			form.ClientSize=new Size(300,130);

			PictureButton plain=CreateButton(20,20);
			CheckBox enabled=new CheckBox();
			enabled.Text="Enabled";
			enabled.Checked=true;
			enabled.Location=new Point(120,24);
			// Unchecking the box disables the button, which then shows ImageUnable whatever the
			// pointer does.
			enabled.CheckedChanged+=delegate { plain.Enabled=enabled.Checked; };

			// 每次按下切换 Checked
			PictureButton toggle=CreateButton(20,70);
			toggle.AutoChecked=true;
			Label label=new Label();
			label.Text="AutoChecked";
			label.Location=new Point(120,78);

			form.Controls.AddRange(new Control[]{plain,enabled,toggle,label});
			Application.Run(form);
		}
	}
}
